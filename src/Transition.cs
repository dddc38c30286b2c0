/*
 * Base for panel animations. Start raises Starting and calls the subclass's OnStart, which must
 * later call Stop to raise Stopped. A Start while already playing, or a Stop while not playing, is
 * ignored.
 */
using System;

public abstract class Transition
{
    public event Action<Transition> Starting;
    public event Action<Transition> Stopped;

    private bool isPlaying;

    public void Start(Panel panel)
    {
        if (isPlaying)
        {
            return;
        }
        
        isPlaying = true;
        
        Starting?.Invoke(this);
        
        OnStart(panel);
    }
    
    public virtual void Initialize() {}
    
    protected abstract void OnStart(Panel panel);

    protected void Stop(Panel panel)
    {
        if (isPlaying == false)
        {
            return;
        }
        
        Stopped?.Invoke(this);
        
        // Cleared after the Stopped handlers run, so a Start called from one of them is ignored.
        isPlaying = false;
    }
}
