// Stand-in for Unity's Avatar: an asset handed to an Animator; it carries nothing used here.
namespace UnityEngine
{
    public class Avatar : Object
    {
    }
}
