/*
 * Drives an eye's laser beam and crosshair from child transforms that Start finds by path and then
 * hides. Each frame the beam rotator takes the eye's rotation tripled, and the crosshair follows
 * the beam tip at a fixed local height. LaserOn shows the beam and crosshair, and LaserOff and
 * ResetEye both hide them.
 */
using UnityEngine;

public class Eye : MonoBehaviour
{
    private Transform _eyeRotator;
    private Transform _beam;
    private Transform _beamRotator;
    private Transform _beamPoint;
    private Transform _crosshair;

    protected void Start()
    {
        _eyeRotator = transform.Find("oogLoc/oogScale/oogRot");
        _beam = transform.Find("oogLoc/beam");
        _beamRotator = _beam.Find("beamScaleAndRot");
        _beamPoint = _beamRotator.Find("beamPoint");
        _crosshair = transform.Find("aimLoc");

        _beam.gameObject.SetActive(false);
        _crosshair.gameObject.SetActive(false);
    }

    protected void Update()
    {
        // Euler angles are scaled per component, so an eye at (10, 20, 0) gives a beam at (30, 60,
        // 0) and small eye turns sweep the beam further.
        _beamRotator.eulerAngles = _eyeRotator.eulerAngles * 3f;

        _crosshair.position = _beamPoint.position;
        // Only local Y is overwritten, so X and Z still come from the beam point set on the line
        // above.
        _crosshair.localPosition = new Vector3(_crosshair.localPosition.x, 2.82f, _crosshair.localPosition.z);
    }

    public void LaserOn()
    {
        _beam.gameObject.SetActive(true);
        _crosshair.gameObject.SetActive(true);
    }

    public void LaserOff()
    {
        _beam.gameObject.SetActive(false);
        _crosshair.gameObject.SetActive(false);
    }

    public void ResetEye()
    {
        _beam.gameObject.SetActive(false);
        _crosshair.gameObject.SetActive(false);
    }
}
