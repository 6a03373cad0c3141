/*
 * Routes a single bool input to one of two parameterless UnityEvents, so a bool-valued event can
 * drive listeners that take no argument.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
    public class BoolEventToValueEvent : MonoBehaviour
    {
        [Header("Events")]
        public UnityEvent onTrue = new UnityEvent();
        public UnityEvent onFalse = new UnityEvent();



        public void SetValue(bool value)
        {
            if (value) {
                onTrue.Invoke();
            } else {
                onFalse.Invoke();
            }
        }
    }
}
