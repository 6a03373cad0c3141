/*
 * Tag value generator whose situation data override always returns null.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace LorriTra
{
	public class RandomTagGenerator : TagValueGeneratorBase
	{
        protected override object GenerateSituationData()
        {
            return null;
        }
    }
}
