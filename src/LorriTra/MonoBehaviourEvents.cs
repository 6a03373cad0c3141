/*
 * Re-exposes Unity lifecycle callbacks as inspector-assignable UnityEvents.
 */
using UnityEngine;
using UnityEngine.Events;


namespace LorriTra
{
  public class MonoBehaviourEvents : MonoBehaviour
  {
    public UnityEvent onAwake = new UnityEvent();
    public UnityEvent onEnable = new UnityEvent();
    public UnityEvent onStart = new UnityEvent();
    public UnityEvent onLevelWasLoaded = new UnityEvent();
    public UnityEvent onUpdate = new UnityEvent();
    public UnityEvent onDestroy = new UnityEvent();


    // Mono
    private void Awake()
    {
      // Awake and OnEnable run before most other code, so in practice these events only reach
      // listeners serialized on the component.
      onAwake.Invoke();
    }

    private void OnEnable()
    {
      onEnable.Invoke();
    }

    private void Start()
    {
      onStart.Invoke();
    }

    private void OnLevelWasLoaded()
    {
      onLevelWasLoaded.Invoke();
    }

    private void Update()
    {
      onUpdate.Invoke();
    }

    private void OnDestroy()
    {
      onDestroy.Invoke();
    }
  }
}
