/*
 * DOTween sequence demo: the target rises and turns together, then flattens, while a sideways move
 * spans both steps; the whole sequence plays four loops, yoyo.
 */
using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour
{
    public Transform target;

    private void Start()
    {
        Sequence sequence = DOTween.Sequence();

        // Duration(true) is evaluated after the two 1 s appends, so the X move inserted at time 0
        // lasts 2 s and spans both steps.
        sequence.Append(target.DOMoveY(2, 1, false))
                .Join(target.DORotate(new Vector3(0, 135, 0), 1))
                .Append(target.DOScaleY(0.2f, 1))
                .Insert(0, target.DOMoveX(4, sequence.Duration(true), false).SetRelative())
                .SetLoops(4, LoopType.Yoyo);
    }
}
