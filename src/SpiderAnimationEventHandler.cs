/*
 * Walk and Idle turn the spider Animator's Walk bool on and off, using a parameter id hashed once
 * in Awake.
 */
using UnityEngine;

public class SpiderAnimationEventHandler : MonoBehaviour
{
    private const string WalkParameterName = "Walk";

    [SerializeField] private Animator _spiderAnimator;

    private int _walkHash;

    protected void Awake()
    {
        _walkHash = Animator.StringToHash(WalkParameterName);
    }

    public void Walk()
    {
        _spiderAnimator.SetBool(_walkHash, true);
    }

    public void Idle()
    {
        _spiderAnimator.SetBool(_walkHash, false);
    }
}
