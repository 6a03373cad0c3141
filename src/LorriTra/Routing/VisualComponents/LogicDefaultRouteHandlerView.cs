/*
 * Gives a routed view animator triggers. The MonoBehaviour copies its inspector values into its
 * logic object after deserialization and exposes that logic as the route view, which fires one
 * trigger on start and another on destroy. DefaultRouteHandler calls OnDestroy before its delayed
 * factory Destroy, so the exit animation gets that delay to play.
 */
using UnityEngine;
using LorriTra.Context;

namespace LorriTra.Routing.VisualComponents
{
	public class LogicDefaultRouteHandlerViewView : LogicViewBase<LogicDefaultRouteHandlerView>, ISerializationCallbackReceiver, Routing.Unity.IHasRouteHandlerView
    {
		[Header("Properties")]
		[SerializeField] string m_OnStartAnimatorTrigger = null;
		[SerializeField] string m_OnDestroyAnimatorTrigger = null;

		[Header("Mapping")]
		[SerializeField] private MappingBase m_MappingAnimator = null;

		public Routing.IRouteHandlerView Instance
		{
			get { return Logic;}
		}

		public void OnAfterDeserialize()
		{
			Logic.OnStartAnimatorTrigger = m_OnStartAnimatorTrigger;
			Logic.OnDestroyAnimatorTrigger = m_OnDestroyAnimatorTrigger;
			// Throws InvalidCastException if the assigned component does not implement
			// IMappingAnimator; null passes through.
			Logic.MappingAnimator = (IMappingAnimator)m_MappingAnimator;
		}

		public void OnBeforeSerialize()
		{

		}
	}


	public class LogicDefaultRouteHandlerView : ILogicDefaultRouteHandlerView
    {
		public string OnStartAnimatorTrigger { get; set; }
		public string OnDestroyAnimatorTrigger { get; set; }

		public IMappingAnimator MappingAnimator { get; set; }

        public void OnStart()
        {
			// Nothing fires unless the mapping, its Animator and the trigger name are all set.
			if (this.MappingAnimator != null && this.MappingAnimator.Animator != null && !string.IsNullOrEmpty(this.OnStartAnimatorTrigger)) {
				this.MappingAnimator.Animator.SetTrigger (this.OnStartAnimatorTrigger);
			}
        }

		public void OnDestroy()
		{
			if (this.MappingAnimator != null && this.MappingAnimator.Animator != null && !string.IsNullOrEmpty(this.OnDestroyAnimatorTrigger)) {
				this.MappingAnimator.Animator.SetTrigger (this.OnDestroyAnimatorTrigger);
			}
		}

		public object Owner { get; set; }

		public void OnRequest(Routing.RouteRequest request)
        {

        }

        public void Initialize()
        {
            
        }

        public void Dispose()
        {
            
        }
    }
}
