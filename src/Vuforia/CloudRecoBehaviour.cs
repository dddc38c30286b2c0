using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A MonoBehaviour responsible for updating the native CloudReco service
    /// and launching the corresponding scene callbacks. This behavior has to be
    /// attached to the scene element in charge of managing Cloud Reco functionality.
    /// </summary>
    public class CloudRecoBehaviour : CloudRecoAbstractBehaviour
    {
    }
}
