/*
 * Runs a stored action the first time Dispose is called, then clears it, so any later Dispose call
 * does nothing.
 */
using System;
using UnityEngine;

public class ActionDisposable : IDisposable {

    private Action m_OnDispose;

    public ActionDisposable () {
    }

    public ActionDisposable (Action onDispose) { m_OnDispose = onDispose; }

    public ActionDisposable SetAction (Action onDispose) {
        m_OnDispose = onDispose;
        return this;
    }

    public void Dispose () {
        if (m_OnDispose != null) {
            m_OnDispose();
            m_OnDispose = null;
        }
    }
}
