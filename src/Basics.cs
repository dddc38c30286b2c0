/*
 * DOTween demo that moves two cubes by the same relative offset, one with the transform shortcut
 * and one through a generic getter/setter tween, both yoyoing forever.
 */
using DG.Tweening;
using UnityEngine;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    private void Start()
    {
        DOTween.Init(recycleAllByDefault:false, useSafeMode:true, logBehaviour:LogBehaviour.ErrorsOnly);

        // Moves by (-2, 2, 0) relative to the start over 1 s; a loop count of -1 repeats forever,
        // and yoyo returns to the start on alternate loops.
        cubeA.DOMove(new Vector3(-2, 2, 0), 1, false)
             .SetRelative()
             .SetLoops(-1, LoopType.Yoyo);

        // custom property example
        DOTween.To(() => cubeB.position,
                   x => cubeB.position = x,
                   new Vector3(-2, 2, 0), 1)
               .SetRelative()
               .SetLoops(-1, LoopType.Yoyo);
    }
}
