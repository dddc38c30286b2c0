using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Vuforia;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a new app start: the stand-in's scene, time and tweens cleared, the settings asset's cached
/// instance dropped (the managers' are destroyed with the scene), and the example's scene built on a 1440x2560 screen.
/// </summary>
public abstract class AppTest
{
    protected readonly ExampleScene scene;

    protected AppTest()
    {
        Host.Reset();
        typeof(ScriptableObjectSingleton<SollatecARSettings>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Screen.width = 1440;
        Screen.height = 2560;
        scene = new ExampleScene();
    }

    protected string Shown => new[] { scene.MenuPanel, scene.SollatecARPanel, scene.ScanPanel }.SingleOrDefault(p => p.activeSelf)?.name;

    protected void Start()
    {
        scene.Start();
        Run(1 / 60f);
    }

    /// <summary>Starts the app and goes to the scan screen, which asks for the camera.</summary>
    protected void Scan()
    {
        Start();
        Tap("SollatecARButton");
        Tap("ScanButton");
    }

    /// <summary>Starts the app, registers a transition that the test ends, and hides the menu.</summary>
    protected TestTransition StartWithTransition()
    {
        Start();
        var transition = new TestTransition();
        MonoBehaviourSingleton<PanelManager>.Instance.RegisterTransition(transition);
        MonoBehaviourSingleton<PanelManager>.Instance.GetPanel<MenuPanel>().Hide();
        return transition;
    }

    protected static void Answer(bool allow) => nl.garlatro.plugin.Main.mContext.Answer(allow);

    protected void Track(TrackableBehaviour.Status status) => scene.Marker.GetComponent<TrackableBehaviour>().SetStatus(status);

    protected static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Host.Frame(1 / 60f);
        }
    }

    protected void Tap(string name) =>
        scene.Buttons.Single(b => b.gameObject.name == name && b.gameObject.activeInHierarchy).onClick.Invoke();

    protected static void Back()
    {
        Host.ReleaseKey(KeyCode.Escape);
        Host.Frame(1 / 60f);
    }

    /// <summary>An animatable on the shown marker, once start-up has hidden it.</summary>
    protected SollatecARAnimation Live(string name)
    {
        Run(1 / 60f);
        scene.Marker.SetActive(true);
        scene.Animatables[name].gameObject.SetActive(true);
        return scene.Animatables[name];
    }

    /// <summary>Compares positions or angles, within a hundredth (angles modulo 360).</summary>
    protected static void Near(Vector3 expected, Vector3 actual)
    {
        foreach (var (e, a) in new[] { (expected.x, actual.x), (expected.y, actual.y), (expected.z, actual.z) })
        {
            Assert.True(Math.Abs(((a - e) % 360 + 540) % 360 - 180) < 0.01, $"expected {expected}, got {actual}");
        }
    }
}
