namespace LorriTra
{
	using UnityEngine;

    /// <summary>
    /// Contract that exposes a Unity Animator.
    /// </summary>
    public interface IMappingAnimator
    {
		Animator Animator { get; }
    }
}
