/*
 * Turns Vuforia tracking status changes into a bool event that ARManager subscribes to.
 */
using System;
using UnityEngine;
using Vuforia;

[RequireComponent(typeof(TrackableBehaviour))]
public class TrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
    public event Action<bool> TrackableStateChanged;

    protected void Start()
    {
        // Registers itself with the TrackableBehaviour, then stays inactive until
        // ARManager.StartAR activates it.
        GetComponent<TrackableBehaviour>().RegisterTrackableEventHandler(this);

        gameObject.SetActive(false);
    }

    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        // Does nothing without subscribers; TRACKED, EXTENDED_TRACKED and DETECTED count as
        // tracked, and every other status reports false.
        if (TrackableStateChanged != null)
        {
            TrackableStateChanged(newStatus == TrackableBehaviour.Status.TRACKED ||
                                  newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED ||
                                  newStatus == TrackableBehaviour.Status.DETECTED);
        }
    }
}
