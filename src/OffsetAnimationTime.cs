/*
 * Starts every legacy Animation state at the same fraction of its length, random or fixed, then
 * removes itself.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class OffsetAnimationTime : MonoBehaviour
{
    [SerializeField] private bool _random;
    [SerializeField] private float _offset;

    protected void Awake()
    {
        var normalized = _random ? Random.value : _offset;
        foreach (AnimationState state in GetComponent<Animation>())
        {
            // For example, an offset of 0.25 on a 2 s clip starts it at 0.5 s.
            state.time = state.length * normalized;
        }

        Destroy(this);
    }
}
