/*
 * Interactable that plays a spawn clip to open. While open, Idle can switch it to an idle clip,
 * and ResetInteraction stops playback and poses the object on the spawn clip's first frame.
 */
using UnityEngine;

public class Archive : Interactable
{
    [SerializeField] private AnimationClip _spawn;
    [SerializeField] private AnimationClip _idle;

    private Animation _animation;
    private bool _open;

    protected void Awake()
    {
        _animation = GetComponent<Animation>();
    }

    public override void Interact()
    {
        // Acts only while closed and not already spawning, so it opens once until ResetInteraction
        // clears _open.
        if(!_open && !_animation.IsPlaying(_spawn.name))
        {
            _open = !_open;
            _animation[_spawn.name].speed = _open ? 1 : -1;
            _animation.Play(_spawn.name);
        }
    }

    public override void ResetInteraction()
    {
        _open = false;

        _animation.Stop();
        _animation.GetClip(_spawn.name).SampleAnimation(gameObject, 0);
    }
    
    public void Idle()
    {
        if(_open)
        {
            _animation.Play(_idle.name);
        }
    }
}
