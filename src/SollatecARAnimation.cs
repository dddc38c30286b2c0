/*
 * Wraps a legacy Animation with three configurable clips: reveal on Show, an optional position
 * clip queued to follow it, and hide on Hide. Each clip has its own speed and start-from-end flag.
 * Awake rewinds the object to the reveal clip's first frame, and Start hides it if configured. The
 * queued clip and deactivation run as coroutines that poll until the Animation stops playing.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class SollatecARAnimation : MonoBehaviour
{
    /// <summary>
    /// True while any clip plays, including the queued position clip once it starts.
    /// </summary>
    public bool IsPlaying
    {
        get { return _animation.isPlaying; }
    }
    public bool HideOnStart
    {
        get { return _hideOnStart; }
    }

    [SerializeField] private bool _hideOnStart = true;

    [SerializeField, HideInInspector] private AnimationClip _revealAnimationClip;
    [SerializeField, HideInInspector] private AnimationClip _positionAnimationClip;
    [SerializeField, HideInInspector] private AnimationClip _hideAnimationClip;
    
    [SerializeField, HideInInspector] private float _revealAnimationSpeed = 1;
    [SerializeField, HideInInspector] private float _positionAnimationSpeed = 1;
    [SerializeField, HideInInspector] private float _hideAnimationSpeed = 1;

    [SerializeField, HideInInspector] private bool _revealAnimationReverse;
    [SerializeField, HideInInspector] private bool _positionAnimationReverse;
    [SerializeField, HideInInspector] private bool _hideAnimationReverse;

    private Animation _animation;
    private Coroutine _queueAnimationCoroutine;

    protected void Awake()
    {
        _animation = GetComponent<Animation>();
        Initialize();
    }

    protected void Start()
    {
        // Skipped if Show already started a clip before Start, so an object shown that early stays
        // active.
        if (_hideOnStart && !_animation.isPlaying)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stops and rewinds all clips and poses the object on the reveal clip's first frame; ARManager
    /// also calls it to reset between runs.
    /// </summary>
    public void Initialize()
    {
        _animation.Stop();
        _animation.Rewind();
        _revealAnimationClip.SampleAnimation(gameObject, 0);
    }

    public void Show(Action action = null)
    {
        gameObject.SetActive(true);

        // The reverse flag starts the clip at its end (normalizedTime 1) instead of its start;
        // speed is set separately.
        _animation[_revealAnimationClip.name].normalizedTime = _revealAnimationReverse ? 1 : 0;
        _animation[_revealAnimationClip.name].speed = _revealAnimationSpeed;
        _animation.Play(_revealAnimationClip.name);
        // The action is invoked only from the queued position clip, so without a position clip it
        // never runs.
        if (_positionAnimationClip != null)
        {
            QueueAnimation(_positionAnimationClip, _positionAnimationSpeed, _positionAnimationReverse, action);
        }
    }

    public void Hide(bool deactivate = true)
    {
        _animation[_hideAnimationClip.name].normalizedTime = _hideAnimationReverse ? 1 : 0;
        _animation[_hideAnimationClip.name].speed = _hideAnimationSpeed;
        _animation.Play(_hideAnimationClip.name);

        // With deactivate false the object stays active after the hide clip.
        if (deactivate)
        {
            StartCoroutine(WaitForAnimationFinishRoutine(() => gameObject.SetActive(false)));
        }
    }

    private void QueueAnimation(AnimationClip clip, float speed, bool reverse, Action action)
    {
        // Only one queued clip is pending at a time; a later Show replaces the previous clip and
        // its action.
        if (_queueAnimationCoroutine != null)
        {
            StopCoroutine(_queueAnimationCoroutine);
        }
        _queueAnimationCoroutine = StartCoroutine(QueueAnimationRoutine(clip, speed, reverse, action));
    }

    private IEnumerator QueueAnimationRoutine(AnimationClip clip, float speed, bool reverse, Action action)
    {
        // Polls each frame until nothing plays, so the queued clip starts in the frame the reveal
        // stops.
        while (_animation.isPlaying)
        {
            yield return null;
        }
        if (action != null)
        {
            action();
        }
        _animation[clip.name].normalizedTime = reverse ? 1 : 0;
        _animation[clip.name].speed = speed;
        _animation.Play(clip.name);
    }

    private IEnumerator WaitForAnimationFinishRoutine(Action action)
    {
        while (_animation.isPlaying)
        {
            yield return null;
        }

        if (action != null)
        {
            action();
        }
    }
}
