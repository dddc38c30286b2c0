/*
 * Base for screen panels that track whether they are shown and raise Showing, Shown, Hiding and
 * Hidden around activating or deactivating their RectTransform's GameObject. The plain Show and
 * Hide raise all hooks at once. The Transition overloads raise the first pair, start the
 * transition, and raise the second pair when it reports Stopped. While a transition runs, further
 * Show or Hide calls are ignored.
 */
using System;
using UnityEngine;

public abstract class Panel
{
    public event Action<Panel> Showing;
    public event Action<Panel> Shown;
    public event Action<Panel> Hiding;
    public event Action<Panel> Hidden;

    private bool isShown;
    private bool inTransition;

    public RectTransform Transform { get; private set; }

    public Panel(RectTransform transform)
    {
        Transform = transform;
        
        // Panels start inactive, which matches isShown starting false.
        transform.gameObject.SetActive(false);
    }
    
    public void Show()
    {
        if (isShown || inTransition)
        {
            return;
        }

        // Set before any hook runs, so a Show called from a handler returns early.
        isShown = true;
        
        Transform.gameObject.SetActive(true);

        OnShowing();
        Showing?.Invoke(this);
        OnShown();
        Shown?.Invoke(this);
    }

    public void Show(Transition transition)
    {
        if (isShown || inTransition)
        {
            return;
        }

        isShown = true;
        inTransition = true;
        
        Transform.gameObject.SetActive(true);
        
        OnShowing();
        Showing?.Invoke(this);
        // Subscribed before Start, so even a transition that stops inside Start completes the
        // show.
        transition.Stopped += OnShowTransitionStopped;
        transition.Start(this);
    }

    public void Show<T>() where T : Transition
    {
        Show(MonoBehaviourSingleton<PanelManager>.Instance.GetTransition<T>());
    }

    public void Hide()
    {
        if (isShown == false || inTransition)
        {
            return;
        }

        OnHiding();
        Hiding?.Invoke(this);
        OnHidden();
        Hidden?.Invoke(this);

        // Deactivated only after the Hidden handlers run, so they still see an active object.
        Transform.gameObject.SetActive(false);
        isShown = false;
    }

    public void Hide(Transition transition)
    {
        if (isShown == false || inTransition)
        {
            return;
        }
        
        // isShown stays true until the hide transition stops, so Show is still refused meanwhile.
        inTransition = true;
        
        OnHiding();
        Hiding?.Invoke(this);
        transition.Stopped += OnHideTransitionStopped;
        transition.Start(this);
    }
    
    public virtual void Initialize() {} 
    
    public virtual void Escape() {}

    protected virtual void OnShowing() {}

    protected virtual void OnShown() {}

    protected virtual void OnHiding() {}

    protected virtual void OnHidden() {}

    private void OnShowTransitionStopped(Transition transition)
    {
        // Unsubscribing makes this one-shot; transitions come from PanelManager as shared
        // instances that may be reused by other panels.
        transition.Stopped -= OnShowTransitionStopped;
        
        OnShown();
        Shown?.Invoke(this);
        
        inTransition = false;
    }

    private void OnHideTransitionStopped(Transition transition)
    {
        transition.Stopped -= OnHideTransitionStopped;
        
        OnHidden();
        Hidden?.Invoke(this);
        Transform.gameObject.SetActive(false);
        isShown = false;
        inTransition = false;
    }
}
