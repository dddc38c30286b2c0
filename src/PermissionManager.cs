/*
 * Checks Android permissions through a Java plugin object and relays the plugin's results as a
 * camera-permission event. Initialize must run before GetPermission, because it reads the activity
 * object from the plugin class's static field. The result handlers receive the request code as a
 * decimal string and parse it back into the enum.
 */
using UnityEngine;

public class PermissionManager : MonoBehaviourSingleton<PermissionManager>
{
    public delegate void PermissionEvent(bool granted);
    public event PermissionEvent OnCameraPermission;

    private AndroidJavaObject activity;

    #region Initializers

    public override void Initialize()
    {
        using (AndroidJavaClass mainClass = new AndroidJavaClass("nl.garlatro.plugin.Main"))
        {
            activity = mainClass.GetStatic<AndroidJavaObject>("mContext");
        }
    }

    #endregion

    public bool GetPermission(PermissionRequestCode requestCode)
    {
        string permission = "";

        switch (requestCode)
        {
            case PermissionRequestCode.CAMERA_PERMISSION:
                permission = "android.permission.CAMERA";
                break;
            default:
                Debug.LogError("Permission not supported");
                // Unsupported codes return false without calling the plugin.
                return false;
        }

        // Returns the plugin's boolean and passes the enum's integer value, which is the form the
        // handlers below parse back.
        return activity.Call<bool>("checkPermission", permission, (int) requestCode);
    }

    private void PermissionGranted(string requestCode)
    {
        Debug.Log("Permission granted: " + requestCode);

        // int.Parse throws FormatException on non-numeric text, and a code that matches no case
        // raises no event.
        PermissionRequestCode code = (PermissionRequestCode) int.Parse(requestCode);

        switch(code)
        {
            case PermissionRequestCode.CAMERA_PERMISSION:
                if (OnCameraPermission != null)
                    OnCameraPermission.Invoke(true);
                break;
        }
    }

    private void PermissionDenied(string requestCode)
    {
        Debug.Log("Permission denied: " + requestCode);

        // Same parsing as PermissionGranted, with false sent to subscribers.
        PermissionRequestCode code = (PermissionRequestCode) int.Parse(requestCode);

        switch(code)
        {
            case PermissionRequestCode.CAMERA_PERMISSION:
                if (OnCameraPermission != null)
                    OnCameraPermission.Invoke(false);
                break;
        }
    }

}
