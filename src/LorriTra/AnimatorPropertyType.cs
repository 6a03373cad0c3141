/*
 * Lists four kinds of animator parameter: int, float, bool and trigger.
 */
namespace LorriTra
{
	public enum AnimatorPropertyType
    {
        Int,
        Float,
        Bool,
        Trigger
    }
}
