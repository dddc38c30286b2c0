/*
 * Middle panel between the menu and scanning. Return and Escape hide it and show MenuPanel, Scan
 * hides it and shows ScanPanel, and its text scrolls to the top each time it is shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SollatecARPanel : Panel
{
    private Components components;

    public SollatecARPanel(Components components) : base(components.Transform)
    {
        this.components = components;

        components.ReturnButton.onClick.AddListener(Escape);
        components.ScanButton.onClick.AddListener(OnScanButtonClicked);
    }

    public override void Escape()
    {
        // Hide comes before Show so PanelManager pops this panel before pushing the next; in the
        // reverse order the pop would remove the new panel.
        Hide();
        MonoBehaviourSingleton<PanelManager>.Instance.GetPanel<MenuPanel>().Show();
    }

    protected override void OnShowing()
    {
        components.TextScrollRect.verticalNormalizedPosition = 1f;
    }

    private void OnScanButtonClicked()
    {
        // Same hide-then-show order as Escape, which keeps PanelManager's panel stack correct.
        Hide();
        MonoBehaviourSingleton<PanelManager>.Instance.GetPanel<ScanPanel>().Show();
    }

    [Serializable]
    public class Components
    {
        [SerializeField] RectTransform transform;
        [SerializeField] Button returnButton;
        [SerializeField] Button scanButton;
        [SerializeField] ScrollRect textScrollRect;

        public RectTransform Transform => transform;
        public Button ReturnButton => returnButton;
        public Button ScanButton => scanButton;
        public ScrollRect TextScrollRect => textScrollRect;
    }
}
