/*
 * Singleton that owns the panels and transitions, keyed by exact type. It keeps a stack of shown
 * panels and a count of running transitions. Initialize registers the panels and then initializes
 * them. Each panel's Showing pushes it and Hidden pops the top, so Escape goes to the most
 * recently shown panel. While any registered transition runs, UI raycasting is off and Escape is
 * ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelManager : MonoBehaviourSingleton<PanelManager>
{
    private Dictionary<Type, Panel> panelByType = new Dictionary<Type, Panel>();
    private Dictionary<Type, Transition> transitionByType = new Dictionary<Type, Transition>();
    private List<Panel> activePanels = new List<Panel>();

    private int activeTransitionCount;

    [SerializeField] Components components;

    #region Initializers

    public override void Initialize()
    {
        // T is inferred from the constructed type, so each panel is keyed by its concrete class.
        RegisterPanel(new MenuPanel(components.MenuPanel));
        RegisterPanel(new SollatecARPanel(components.SollatecARPanel));
        RegisterPanel(new ScanPanel(components.ScanPanel));

        foreach (Panel panel in panelByType.Values)
        {
            panel.Initialize();
        }
        
        foreach (Transition transition in transitionByType.Values)
        {
            transition.Initialize();
        }
    }

    #endregion

    protected void Update()
    {
        // Escape is ignored during transitions and when no panel is shown.
        if (Input.GetKeyUp(KeyCode.Escape) && activeTransitionCount == 0 && activePanels.Count > 0)
        {
            activePanels[activePanels.Count - 1].Escape();
        }
    }

    public T GetPanel<T>() where T : Panel
    {
        // Throws KeyNotFoundException if T was never registered; a base type does not match a
        // registered subclass.
        return (T) panelByType[typeof(T)];
    }

    public T GetTransition<T>() where T : Transition
    {
        return (T) transitionByType[typeof(T)];
    }
    
    public void RegisterPanel<T>(T panel) where T : Panel
    {
        // Dictionary.Add throws if the same type is registered twice.
        panelByType.Add(typeof(T), panel);
        panel.Showing += OnPanelShowing;
        panel.Hidden += OnPanelHidden;
    }
    
    public void RegisterTransition<T>(T transition) where T : Transition
    {
        transitionByType.Add(typeof(T), transition);
        transition.Starting += OnTransitionStarting;
        transition.Stopped += OnTransitionStopped;
    }

    private void OnPanelShowing(Panel panel)
    {
        activePanels.Add(panel);
    }
    
    private void OnPanelHidden(Panel panel)
    {
        // Pops the last entry whichever panel was hidden, so the stack relies on panels being
        // hidden in reverse order of showing; this is why panels hide themselves before showing
        // the next.
        activePanels.RemoveAt(activePanels.Count - 1);
    }

    private void OnTransitionStarting(Transition transition)
    {
        activeTransitionCount++;
        components.GraphicRaycaster.enabled = false;
    }
    
    private void OnTransitionStopped(Transition transition)
    {
        activeTransitionCount--;
        // With two overlapping transitions the count goes 2 to 1, which keeps raycasting off, then
        // 1 to 0, which turns it back on.
        components.GraphicRaycaster.enabled = activeTransitionCount == 0;
    }

    [Serializable]
    public class Components
    {
        [SerializeField] GraphicRaycaster graphicRaycaster;
        
        [Header("Panels"), SerializeField] MenuPanel.Components menuPanel;
        [SerializeField] SollatecARPanel.Components sollatecARPanel;
        [SerializeField] ScanPanel.Components scanPanel;

        public GraphicRaycaster GraphicRaycaster => graphicRaycaster;
        public MenuPanel.Components MenuPanel => menuPanel;
        public ScanPanel.Components ScanPanel => scanPanel;
        public SollatecARPanel.Components SollatecARPanel => sollatecARPanel;
    }
}
