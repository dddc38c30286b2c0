/*
 * Shows frames per second on a label, refreshed at most once per interval from the latest frame's
 * delta time.
 */
using UnityEngine;
using TMPro;

public class FPSCounter : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI label;
    [SerializeField] float interval;

    private float nextUpdate;
        
    protected void Update()
    {
        if (Time.time >= nextUpdate)
        {
            nextUpdate = Time.time + interval;

            label.text = (1f / Time.deltaTime).ToString("F0");
        }
    }
}
