/*
 * Startup entry point: from one Awake it initializes the settings, permissions, panels and then
 * ARManager, in that order.
 */
using UnityEngine;

public class SollatecARCompositor : MonoBehaviour
{
    protected void Awake()
    {
        ScriptableObjectSingleton<SollatecARSettings>.Instance.Initialize();
        MonoBehaviourSingleton<PermissionManager>.Instance.Initialize();
        MonoBehaviourSingleton<PanelManager>.Instance.Initialize();
        MonoBehaviourSingleton<ARManager>.Instance.Initialize();
    }
}
