using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SmokeTests : TestWorld
    {
        [Fact]
        public void FramesStep()
        {
            Host.Step(3);
            Assert.Equal(3, Time.frameCount);
        }
    }
}
