/*
 * Runs an action after a delay as a coroutine on the given behaviour, and returns the Coroutine so
 * the caller can stop it.
 */
using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensions
{
    public static Coroutine InvokeAfter(this MonoBehaviour monoBehaviour, float seconds, Action action)
    {
        return monoBehaviour.StartCoroutine(InvokeAfterRoutine(seconds, action));
    }

    private static IEnumerator InvokeAfterRoutine(float seconds, Action action)
    {
        yield return YieldOperations.WaitForSeconds(seconds);

        // A null action is allowed; the wait still runs and nothing is invoked.
        action?.Invoke();
    }
}
