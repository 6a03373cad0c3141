/*
 * Exposes an inspector-assigned Animator to logics that expect an IMappingAnimator.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra
{
	public class MappingAnimator : MappingBase, IMappingAnimator
	{
		[Header("IMappingAnimator")]
		
		[SerializeField]
		private Animator m_Animator;
		
		#region IMappingAnimator implementation
		public Animator Animator
		{
			get { return m_Animator; }
		}
		#endregion
	}
}
