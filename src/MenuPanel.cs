/*
 * First panel of the menu flow. Initialize shows it, and each show scrolls its text to the top.
 * Its button hides it and shows the SollatecARPanel through the PanelManager singleton.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuPanel : Panel
{
    private Components components;

    public MenuPanel(Components components) : base(components.Transform)
    {
        this.components = components;

        components.SollatecARButton.onClick.AddListener(OnSollatecARButtonClicked);
    }
    
    public override void Initialize()
    {
        Show();
    }
    
    /// <summary>
    /// Left empty, so pressing back while the menu is on top of the stack does nothing.
    /// </summary>
    public override void Escape()
    {
    }

    protected override void OnShowing()
    {
        // In ScrollRect's normalized vertical position, 1 is the top.
        components.TextScrollRect.verticalNormalizedPosition = 1f;
    }

    private void OnSollatecARButtonClicked()
    {
        Hide();
        MonoBehaviourSingleton<PanelManager>.Instance.GetPanel<SollatecARPanel>().Show();
    }

    [Serializable]
    public class Components
    {
        [SerializeField] RectTransform transform;
        [SerializeField] Button sollatecARButton;
        [SerializeField] ScrollRect textScrollRect;
        
        public RectTransform Transform => transform;
        public Button SollatecARButton => sollatecARButton;
        public ScrollRect TextScrollRect => textScrollRect;
    }
}
