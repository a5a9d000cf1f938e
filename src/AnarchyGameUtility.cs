using System;
using System.Collections;
using UnityEngine;

public static class AnarchyGameUtility
{
    /// <summary>
    /// Waits until the controller has been unpaused for the given seconds, then calls the action.
    /// Once the controller cancels, it gives up without acting.
    /// </summary>
    public static IEnumerator DelayActionForSecondsPausable(float seconds, Action action, IPausableActionController controller)
    {
        float elapsed = 0f;
        while (elapsed < seconds || controller.Paused)
        {
            yield return null;
            if (controller.Cancel)
                yield break;
            if (!controller.Paused)
                elapsed += Time.deltaTime;
        }
        action();
    }
    public static GameObject CreateUtilityObject(string name, bool dontDestroyOnLoad)
    {
        var gameObject = new GameObject(name);
        if (dontDestroyOnLoad)
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
        return gameObject;
    }
    /// <summary>
    /// Reparents the child, keeping its local position, rotation and scale.
    /// </summary>
    public static void SetParentKeepLocalTransform(Transform child, Transform parent)
    {
        var localPosition = child.localPosition;
        var localRotation = child.localRotation;
        var localScale = child.localScale;
        child.parent = parent;
        child.localPosition = localPosition;
        child.localRotation = localRotation;
        child.localScale = localScale;
    }
}
