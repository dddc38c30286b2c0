/// <summary>
/// Request codes sent to the Android plug-in as ints and parsed back from its string callbacks, so each value is fixed.
/// </summary>
public enum PermissionRequestCode
{
    CAMERA_PERMISSION = 1
}
