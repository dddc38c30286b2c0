using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A MonoBehaviour that inserts the camera images into the scene.
    /// </summary>
    public class BackgroundPlaneBehaviour : BackgroundPlaneAbstractBehaviour
    {
    }
}
