/*
 * Panel that starts AR when shown and stops it when hidden, and waits for camera permission before
 * starting. OnShowing subscribes to the permission event and then checks permission. If permission
 * is already granted, AR starts at once. Otherwise the callback decides, and a denial is shown as
 * a camera-access error. Vuforia init errors and denials both fill an error popup, which is
 * cleared on hide. Return and Escape go back to SollatecARPanel.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class ScanPanel : Panel
{
    private Components components;

    public ScanPanel(Components components) : base(components.Transform)
    {
        this.components = components;

        components.ReturnButton.onClick.AddListener(Escape);
        // The popup starts hidden so it appears only after an error.
        components.ErrorPopup.SetActive(false);
    }
    
    public override void Initialize()
    {
        // Registered once here rather than per show, so the handler stays registered across shows.
        VuforiaRuntime.Instance.RegisterVuforiaInitErrorCallback(OnVuforiaInitializationError);
    }
    
    public override void Escape()
    {
        Hide();
        MonoBehaviourSingleton<PanelManager>.Instance.GetPanel<SollatecARPanel>().Show();
    }

    protected override void OnShowing()
    {
        // Subscribed before the check, so a permission result the plugin sends afterwards reaches
        // HandleCameraPermission.
        MonoBehaviourSingleton<PermissionManager>.Instance.OnCameraPermission += HandleCameraPermission;
        
        bool isPermissionGranted = MonoBehaviourSingleton<PermissionManager>.Instance.GetPermission(
            PermissionRequestCode.CAMERA_PERMISSION);

        // When this is false, AR is not started here; only a granted callback starts it.
        if (isPermissionGranted)
        {
            MonoBehaviourSingleton<ARManager>.Instance.StartAR();
        }
    }

    protected override void OnHidden()
    {
        // Pairs with the subscription in OnShowing so repeated shows do not stack handlers.
        MonoBehaviourSingleton<PermissionManager>.Instance.OnCameraPermission -= HandleCameraPermission;

        components.ErrorPopup.SetActive(false);
        
        MonoBehaviourSingleton<ARManager>.Instance.StopAR();
    }
    
    private void HandleCameraPermission(bool granted)
    {
        if (granted)
        {
            MonoBehaviourSingleton<ARManager>.Instance.StartAR();
        }
        else
        {
            // A denial goes through the Vuforia error path with the no-camera code, which shows
            // the camera permission message.
            OnVuforiaInitializationError(VuforiaUnity.InitError.INIT_NO_CAMERA_ACCESS);
        }
    }

    private void OnVuforiaInitializationError(VuforiaUnity.InitError initError)
    {
        // INIT_SUCCESS leaves the popup untouched; a failure code not listed below shows the popup
        // with whatever text it last had.
        if (initError != VuforiaUnity.InitError.INIT_SUCCESS)
        {
            components.ErrorPopup.SetActive(true);
            switch (initError)
            {
                // These codes share one generic failure message.
                case VuforiaUnity.InitError.INIT_EXTERNAL_DEVICE_NOT_DETECTED:
                case VuforiaUnity.InitError.INIT_LICENSE_ERROR_PRODUCT_TYPE_MISMATCH:
                case VuforiaUnity.InitError.INIT_LICENSE_ERROR_CANCELED_KEY:
                case VuforiaUnity.InitError.INIT_LICENSE_ERROR_INVALID_KEY:
                case VuforiaUnity.InitError.INIT_LICENSE_ERROR_MISSING_KEY:
                case VuforiaUnity.InitError.INIT_DEVICE_NOT_SUPPORTED:
                case VuforiaUnity.InitError.INIT_ERROR:
                    components.ErrorMessage.SetText("Failed to initialize Vuforia.");
                    break;
                case VuforiaUnity.InitError.INIT_LICENSE_ERROR_NO_NETWORK_PERMANENT:
                    components.ErrorMessage.SetText("No network available. Please make sure you are connected to the internet.");
                    break;
                case VuforiaUnity.InitError.INIT_LICENSE_ERROR_NO_NETWORK_TRANSIENT:
                    components.ErrorMessage.SetText("Unable to contact server. Please try again later.");
                    break;
                case VuforiaUnity.InitError.INIT_NO_CAMERA_ACCESS:
                    components.ErrorMessage.SetText("Camera permission is needed for augmented reality");
                    break;
            }
        }
    }

    [Serializable]
    public class Components
    {
        [SerializeField] RectTransform transform;
        [SerializeField] Button returnButton;
        [SerializeField] GameObject errorPopup;
        [SerializeField] TextMeshProUGUI errorMessage;

        public RectTransform Transform => transform;
        public Button ReturnButton => returnButton;
        public GameObject ErrorPopup => errorPopup;
        public TextMeshProUGUI ErrorMessage => errorMessage;
    }
}
