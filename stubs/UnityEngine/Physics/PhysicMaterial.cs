// Stand-in for Unity's PhysicMaterial: the bounciness and friction used by the contact response and by callers.
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float bounciness = 0f;
        public float dynamicFriction = 0.6f;
    }
}
