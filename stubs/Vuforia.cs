// Stand-in for the Vuforia AR SDK and the phone's camera: no tracking, camera or licence logic of its own. The host
// reports init errors (VuforiaRuntime.ReportInitError) and the marker's status (TrackableBehaviour.SetStatus).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public class VuforiaUnity
    {
        public enum InitError
        {
            INIT_SUCCESS,
            INIT_ERROR,
            INIT_DEVICE_NOT_SUPPORTED,
            INIT_NO_CAMERA_ACCESS,
            INIT_LICENSE_ERROR_MISSING_KEY,
            INIT_LICENSE_ERROR_INVALID_KEY,
            INIT_LICENSE_ERROR_NO_NETWORK_PERMANENT,
            INIT_LICENSE_ERROR_NO_NETWORK_TRANSIENT,
            INIT_LICENSE_ERROR_CANCELED_KEY,
            INIT_LICENSE_ERROR_PRODUCT_TYPE_MISMATCH,
            INIT_EXTERNAL_DEVICE_NOT_DETECTED
        }
    }

    public class VuforiaRuntime
    {
        private event Action<VuforiaUnity.InitError> initErrorCallbacks;

        public static VuforiaRuntime Instance { get; internal set; } = new VuforiaRuntime();
        public bool HasInitialized { get; private set; }

        /// <summary>
        /// Unlike the real SDK, which starts the engine and camera, this only sets the flag: it
        /// never raises an init error, and started callbacks fire only when a VuforiaBehaviour is
        /// next enabled.
        /// </summary>
        public void InitVuforia() => HasInitialized = true;

        public void RegisterVuforiaInitErrorCallback(Action<VuforiaUnity.InitError> callback) => initErrorCallbacks += callback;

        /// <summary>The host: Vuforia failed to start with this error.</summary>
        public void ReportInitError(VuforiaUnity.InitError error) => initErrorCallbacks?.Invoke(error);
    }

    public class VuforiaARController
    {
        private event Action startedCallbacks;

        public static VuforiaARController Instance { get; internal set; } = new VuforiaARController();

        public void RegisterVuforiaStartedCallback(Action callback) => startedCallbacks += callback;

        internal void Started() => startedCallbacks?.Invoke();
    }

    /// <summary>Keeps the focus mode set, which the device drops when the app pauses or the camera is disabled.</summary>
    public class CameraDevice
    {
        public enum FocusMode
        {
            FOCUS_MODE_NORMAL,
            FOCUS_MODE_CONTINUOUSAUTO
        }

        public static CameraDevice Instance { get; internal set; } = new CameraDevice();
        public FocusMode Mode { get; internal set; }

        /// <summary>
        /// Always stores the mode and returns true, whereas the real SDK returns false when the
        /// device does not support the requested focus mode.
        /// </summary>
        public bool SetFocusMode(FocusMode mode)
        {
            Mode = mode;
            return true;
        }
    }

    public class VuforiaBehaviour : MonoBehaviour
    {
        public event Action OnEnableEvent;
        public event Action StartEvent;
        public event Action<bool> OnApplicationPauseEvent;

        private void OnEnable()
        {
            OnEnableEvent?.Invoke();
            if (VuforiaRuntime.Instance.HasInitialized)
            {
                VuforiaARController.Instance.Started();
            }
        }

        private void OnDisable() => CameraDevice.Instance.Mode = CameraDevice.FocusMode.FOCUS_MODE_NORMAL;

        private void Start() => StartEvent?.Invoke();

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                CameraDevice.Instance.Mode = CameraDevice.FocusMode.FOCUS_MODE_NORMAL;
            }
            OnApplicationPauseEvent?.Invoke(paused);
        }
    }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status
        {
            NO_POSE,
            DETECTED,
            TRACKED,
            EXTENDED_TRACKED
        }

        private readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public Status CurrentStatus { get; private set; }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Add(handler);

        /// <summary>The host: the camera now sees the marker with this status.</summary>
        public void SetStatus(Status status)
        {
            var previous = CurrentStatus;
            CurrentStatus = status;
            handlers.ToList().ForEach(h => h.OnTrackableStateChanged(previous, status));
        }
    }

    public abstract class CylinderTargetAbstractBehaviour : TrackableBehaviour
    {
    }

    public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour
    {
    }

    public abstract class CloudRecoAbstractBehaviour : MonoBehaviour
    {
    }
}
