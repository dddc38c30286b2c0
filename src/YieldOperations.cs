/*
 * Shares yield instructions so coroutines reuse them instead of allocating one per wait.
 * WaitForSeconds objects are cached per duration.
 */
using System.Collections.Generic;
using UnityEngine;

public static class YieldOperations
{
    public static readonly WaitForEndOfFrame WaitForEndOfFrame = new WaitForEndOfFrame();
    public static readonly WaitForFixedUpdate WaitForFixedUpdate = new WaitForFixedUpdate();

    private static Dictionary<float, WaitForSeconds> waitForSecondsByDuration = new Dictionary<float, WaitForSeconds>();

    public static WaitForSeconds WaitForSeconds(float seconds)
    {
        // Keys must match exactly, so 0.5f and 0.50001f get separate entries, and the cache never
        // removes entries.
        if (!waitForSecondsByDuration.TryGetValue(seconds, out WaitForSeconds waitForSeconds))
        {
            waitForSeconds = new WaitForSeconds(seconds);
            waitForSecondsByDuration.Add(seconds, waitForSeconds);
        }

        return waitForSeconds;
    }
}
