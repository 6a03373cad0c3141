/*
 * Adds a GameObject extension that sets the active flag of each direct child, leaving the object
 * itself untouched.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static void SetActiveChildren(this GameObject gameObject, bool active)
    {
        foreach (Transform child in gameObject.transform)
        {
            child.gameObject.SetActive(active);
        }
    }
}
