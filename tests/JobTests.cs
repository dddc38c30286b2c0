using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vuforia;
using Xunit;
using static Vuforia.VuforiaUnity.InitError;

/// <summary>One test for each job of shared/JOBS.md, through the app as the example program runs it.</summary>
public class JobTests : AppTest
{
    [Fact]
    public void Job01_StartUp()
    {
        Start();

        // Start runs one frame after the scene's Start, so these are the values start-up has left
        // behind.
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        // AppTest set the screen to 1440x2560 before start-up, so start-up is expected to change
        // it to 1080x1920; RuleTests checks that 720x1280 is left as it is.
        Assert.Equal((1080, 1920), (Screen.width, Screen.height));
        // The camera permission has not been answered yet, so asking for it at start-up must
        // return false.
        Assert.False(MonoBehaviourSingleton<PermissionManager>.Instance.GetPermission(PermissionRequestCode.CAMERA_PERMISSION));
        Assert.NotNull(MonoBehaviourSingleton<PanelManager>.Instance.GetPanel<ScanPanel>());
        Assert.Equal("MenuPanel", Shown);
    }

    [Fact]
    public void Job02_MenuScreen()
    {
        // Scrolling the menu text to the bottom before Start shows that start-up scrolls it back
        // to the top (1).
        scene.MenuText.verticalNormalizedPosition = 0;
        Start();
        Assert.Equal(1, scene.MenuText.verticalNormalizedPosition);

        // Back on the menu screen must leave the menu shown.
        Back();
        Assert.Equal("MenuPanel", Shown);
        Tap("SollatecARButton");
        Assert.Equal("SollatecARPanel", Shown);
    }

    [Fact]
    public void Job03_InformationScreen()
    {
        Start();
        Tap("SollatecARButton");
        Assert.Equal(1, scene.SollatecARText.verticalNormalizedPosition);
        Tap("ReturnButton");
        Assert.Equal("MenuPanel", Shown);

        Tap("SollatecARButton");
        // Back from the information screen goes to the menu, like ReturnButton above.
        Back();
        Assert.Equal("MenuPanel", Shown);

        Tap("SollatecARButton");
        Tap("ScanButton");
        Assert.Equal("ScanPanel", Shown);
    }

    [Fact]
    public void Job04_ScanScreenAndCameraPermission()
    {
        Scan();
        // Scan asks for the camera, and the AR camera must stay off until the request is answered.
        Assert.False(scene.ARCamera.enabled);
        Answer(true);
        Assert.True(scene.ARCamera.enabled);

        // The popup is shown by hand here so the test can check that leaving the scan screen hides
        // it.
        scene.ErrorPopup.SetActive(true);
        Tap("ReturnButton");
        Assert.Equal("SollatecARPanel", Shown);
        Assert.False(scene.ErrorPopup.activeSelf);
        Assert.False(scene.ARCamera.enabled);

        // No second Answer is given, so the permission granted earlier must be enough to turn the
        // camera on again.
        Tap("ScanButton");
        Assert.True(scene.ARCamera.enabled);
    }

    [Fact]
    public void Job05_ARStartUpErrors()
    {
        Scan();
        var failed = "Failed to initialize Vuforia.";
        // Seven errors share the generic message; only the two network errors and the camera error
        // have their own text.
        var messages = new Dictionary<VuforiaUnity.InitError, string>
        {
            [INIT_EXTERNAL_DEVICE_NOT_DETECTED] = failed, [INIT_LICENSE_ERROR_PRODUCT_TYPE_MISMATCH] = failed,
            [INIT_LICENSE_ERROR_CANCELED_KEY] = failed, [INIT_LICENSE_ERROR_INVALID_KEY] = failed,
            [INIT_LICENSE_ERROR_MISSING_KEY] = failed, [INIT_DEVICE_NOT_SUPPORTED] = failed, [INIT_ERROR] = failed,
            [INIT_LICENSE_ERROR_NO_NETWORK_PERMANENT] = "No network available. Please make sure you are connected to the internet.",
            [INIT_LICENSE_ERROR_NO_NETWORK_TRANSIENT] = "Unable to contact server. Please try again later.",
            [INIT_NO_CAMERA_ACCESS] = "Camera permission is needed for augmented reality",
        };
        foreach (var (error, message) in messages)
        {
            // The popup and message are cleared before each report, so every assertion sees only
            // what that report produced.
            scene.ErrorPopup.SetActive(false);
            scene.ErrorMessage.SetText("");
            VuforiaRuntime.Instance.ReportInitError(error);
            Assert.True(scene.ErrorPopup.activeSelf);
            Assert.Equal(message, scene.ErrorMessage.text);
        }

        scene.ErrorPopup.SetActive(false);
        // A successful start-up must not raise the popup.
        VuforiaRuntime.Instance.ReportInitError(INIT_SUCCESS);
        Assert.False(scene.ErrorPopup.activeSelf);
    }

    [Fact]
    public void Job06_BackKey()
    {
        Scan();
        // Back on the scan screen goes to the information screen, and ReturnButton then goes to
        // the menu.
        Back();
        Assert.Equal("SollatecARPanel", Shown);
        Tap("ReturnButton");

        // Shown directly from code, without the menu's button, Back must still lead to the menu.
        MonoBehaviourSingleton<PanelManager>.Instance.GetPanel<SollatecARPanel>().Show();
        Back();
        Assert.Equal("MenuPanel", Shown);
    }

    [Fact]
    public void Job07_PanelTransitions()
    {
        var transition = StartWithTransition();
        var panel = MonoBehaviourSingleton<PanelManager>.Instance.GetPanel<SollatecARPanel>();
        var events = new List<string>();
        panel.Showing += p => events.Add("showing");
        panel.Shown += p => events.Add("shown");
        panel.Hiding += p => events.Add("hiding");
        panel.Hidden += p => events.Add("hidden");

        // The panel is shown through the registered TestTransition. The raycaster is off while it
        // runs, so taps cannot reach the UI.
        panel.Show<TestTransition>();
        Assert.False(scene.Raycaster.enabled);
        // Start hands the panel to the transition, so Finish can stop it later.
        transition.Start(panel);
        // Both hides are made while the show transition is still running. The events after Finish
        // show that they were ignored.
        panel.Hide();
        panel.Hide(transition);
        transition.Finish();
        Assert.Equal(new[] { "showing", "shown" }, events);
        Assert.True(scene.Raycaster.enabled);

        // This time a hide is started, and a Show during it must be ignored. The panel stays
        // active until Finish completes the hide.
        panel.Hide(transition);
        panel.Show();
        Assert.True(scene.SollatecARPanel.activeSelf);
        Assert.False(scene.Raycaster.enabled);
        transition.Finish();
        Assert.Equal(new[] { "showing", "shown", "hiding", "hidden" }, events);
        Assert.False(scene.SollatecARPanel.activeSelf);
        Assert.True(scene.Raycaster.enabled);
    }

    [Fact]
    public void Job08_ARSessionAndTracking()
    {
        Scan();
        Answer(true);
        // With the permission given but no marker tracked, time is frozen. Time.time stays at the
        // one 1/60 s frame that Scan's Start ran, even after 60 more frames.
        Run(1);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1 / 60f, Time.time, 3);

        var renderer = scene.Animatables["Container"].GetComponent<Renderer>();
        // Tracking resumes time and shows the models; losing the pose freezes time again and hides
        // them.
        Track(TrackableBehaviour.Status.TRACKED);
        Assert.Equal(1, Time.timeScale);
        Assert.True(renderer.enabled);
        Track(TrackableBehaviour.Status.NO_POSE);
        Assert.Equal(0, Time.timeScale);
        Assert.False(renderer.enabled);

        Track(TrackableBehaviour.Status.TRACKED);
        // Thirty seconds of tracking lets the timeline run, so the later checks see what
        // ReturnButton does to a scene in progress.
        Run(30);
        var eye = scene.Animatables["Eye"].transform;
        eye.GetComponent<Eye>().LaserOn();
        var archive = scene.Animatables["Archive"].GetComponent<Animation>();
        scene.Animatables["Archive"].GetComponent<Archive>().Interact();
        Track(TrackableBehaviour.Status.NO_POSE);
        Tap("ReturnButton");

        // Leaving the scan screen must stop every animatable and hide every prop and the marker,
        // unfreeze time, and turn the camera off.
        Assert.All(scene.Animatables.Values, a => Assert.False(a.IsPlaying || a.gameObject.activeSelf));
        Assert.False(archive.IsPlaying("spawn"));
        Assert.False(eye.Find("oogLoc/beam").gameObject.activeSelf);
        Assert.All(new[] { scene.StaticCigarettes, scene.DynamicCigarettes.gameObject, scene.DynamicMoney.gameObject, scene.Marker },
                   g => Assert.False(g.activeSelf));
        Assert.False(scene.ARCamera.enabled);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Job09_ARTimeline()
    {
        Scan();
        Answer(true);
        Track(TrackableBehaviour.Status.TRACKED);
        var reveals = new List<string>();
        // 6000 frames of 1/60 s make 100 seconds of tracked play.
        for (int frame = 0; frame < 100 * 60; frame++)
        {
            Host.Frame(1 / 60f);
            // An animatable is logged once per reveal. Its reveal time is above 0 and at most one
            // frame, plus a small margin, only on the first frame after the reveal starts.
            reveals.AddRange(scene.Animatables.Where(a => a.Value.GetComponent<Animation>()["reveal"].time is > 0 and <= 1 / 60f + 1e-4f)
                                              .Select(a => $"{a.Key} {Time.time:F1}"));
        }

        // Each scene starts 3 s after the one before has ended; the first again at 95.4 s.
        Assert.Equal(new[]
        {
            "Container 3.5", "Pusher 3.6", "Spider 7.6",
            "Container 21.7", "Co2 24.7", "Cocaine 26.2", "Co1 27.7", "Boat 28.8",
            "Container 43.4", "Pusher 43.4", "Gun2 47.4", "Gun1 48.4", "Eye 50.4",
            "Container 57.5", "Tetris 58.5", "Pear 60.6", "Pineapple 61.6", "Peach 62.6", "Banana 63.6",
            "Container 78.8", "Tusks 82.8", "Archive 83.8",
            "Container 95.4", "Pusher 95.5", "Spider 99.4"
        }, reveals);
    }

    [Fact]
    public void Job10_FacingTheCamera()
    {
        var face = scene.Animatables["Co1"].transform;
        // The camera is turned before the scan. The face must stay unturned until the permission
        // lets AR run.
        scene.Camera.eulerAngles = new Vector3(10, 90, 20);
        Scan();
        Near(Vector3.zero, face.eulerAngles);

        Answer(true);
        Run(1 / 60f);
        // After one AR frame the face copies the camera's x and y angles but not its 20-degree z
        // roll.
        Near(new Vector3(10, 90, 0), face.eulerAngles);
    }

    [Fact]
    public void Job11_CameraFocus()
    {
        Scan();
        Answer(true);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.Mode);
        // One frame later the focus mode must be set back to continuous autofocus.
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
        Run(1 / 60f);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.Mode);

        // Pausing the app must drop to normal focus, and resuming must restore continuous
        // autofocus.
        Host.Pause(true);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, CameraDevice.Instance.Mode);
        Host.Pause(false);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.Mode);
    }

    [Fact]
    public void Job12_Animations()
    {
        // One frame of start-up hides every animatable. The marker is then shown by hand so Show
        // can play.
        Run(1 / 60f);
        var container = scene.Animatables["Container"];
        var animation = container.GetComponent<Animation>();
        Assert.False(container.gameObject.activeSelf);

        scene.Marker.SetActive(true);
        container.Show();
        Assert.True(animation.IsPlaying("reveal"));
        // 66 frames run past the reveal, into the position clip; two more seconds end all playing.
        Run(1.1f);
        Assert.True(animation.IsPlaying("position"));
        Run(2);
        Assert.False(container.IsPlaying);

        container.Hide();
        Assert.True(animation.IsPlaying("hide"));
        // When the hide clip has run, the object is deactivated.
        Run(1.1f);
        Assert.False(container.gameObject.activeSelf);

        container.Show();
        Run(0.5f);
        // Initialize half-way through a reveal must stop everything and rewind the reveal to 0.
        container.Initialize();
        Assert.False(container.IsPlaying);
        Assert.Equal(0, animation["reveal"].time);
    }

    [Fact]
    public void Job13_Archive()
    {
        var archive = Live("Archive").GetComponent<Archive>();
        var animation = archive.GetComponent<Animation>();
        // Idle alone plays nothing. Only Interact starts the spawn clip, which then gives way to a
        // looping idle.
        archive.Idle();
        Assert.False(animation.isPlaying);

        archive.Interact();
        Assert.True(animation.IsPlaying("spawn"));
        Run(1.1f);
        Assert.True(animation.IsPlaying("idle"));
        // Idle is still playing three seconds later.
        Run(3);
        Assert.True(animation.IsPlaying("idle"));

        archive.ResetInteraction();
        Assert.False(animation.isPlaying);
    }

    [Fact]
    public void Job14_Eye()
    {
        var eye = Live("Eye").transform;
        // One frame on the live eye is enough to aim the beam and place the crosshair.
        Run(1 / 60f);
        Near(new Vector3(0, 30, 0), eye.Find("oogLoc/beam/beamScaleAndRot").eulerAngles);
        Near(new Vector3(0.5f, 2.82f, 0.866f), eye.Find("aimLoc").localPosition);

        var beam = eye.Find("oogLoc/beam").gameObject;
        var crosshair = eye.Find("aimLoc").gameObject;
        eye.GetComponent<Eye>().LaserOn();
        Assert.True(beam.activeSelf && crosshair.activeSelf);
        eye.GetComponent<Eye>().LaserOff();
        Assert.False(beam.activeSelf || crosshair.activeSelf);
        // ResetEye must turn a laser that is on back off, like LaserOff.
        eye.GetComponent<Eye>().LaserOn();
        eye.GetComponent<Eye>().ResetEye();
        Assert.False(beam.activeSelf || crosshair.activeSelf);
    }

    [Fact]
    public void Job15_Spider()
    {
        var spider = Live("Spider");
        var walk = Animator.StringToHash("Walk");
        spider.Show();
        // The Walk flag is set half a second after Show and cleared half a second later.
        Run(0.5f);
        Assert.True(spider.GetComponent<Animator>().GetBool(walk));
        Run(0.5f);
        Assert.False(spider.GetComponent<Animator>().GetBool(walk));
    }

    [Fact]
    public void Job16_PhysicsProps()
    {
        var props = scene.DynamicCigarettes;
        // The physics props start hidden; Reposition must show them.
        Assert.False(props.gameObject.activeSelf);
        // Index 1 is the second rigidbody, including inactive children.
        var prop = props.GetComponentsInChildren<Rigidbody>(true)[1];
        prop.transform.position = new Vector3(5, 5, 5);
        prop.velocity = Vector3.one;
        int alpha = Shader.PropertyToID("_Alpha");

        props.Reposition();
        // Reposition moves the prop from (5,5,5) and clears its velocity. The material is set back
        // to full alpha and the regular shader.
        Near(new Vector3(1, 0, 0), prop.transform.position);
        Near(Vector3.zero, prop.velocity);
        Assert.Equal(1, scene.CigaretteMaterial.GetFloat(alpha));
        Assert.Equal("Regular", scene.CigaretteMaterial.shader.name);
        Assert.True(props.gameObject.activeSelf);

        // Fading switches the material to the transparent shader at once. Alpha then falls
        // linearly: 0.5 after 1 of the 2 seconds, and 0 soon after 2.
        props.FadeOut(2);
        Assert.Equal("Transparent", scene.CigaretteMaterial.shader.name);
        Run(1);
        Assert.Equal(0.5f, scene.CigaretteMaterial.GetFloat(alpha), 2);
        Run(1.1f);
        Assert.Equal(0, scene.CigaretteMaterial.GetFloat(alpha));
    }

    [Fact]
    public void Job17_ScrollingTexture()
    {
        Live("Tusks");
        // 5 − 1/60 seconds rounds to 299 frames.
        Run(5 - 1 / 60f);
        Assert.Equal(0.5f, scene.WaterMaterial.GetTextureOffset("_MainTex").x, 2);
    }

    [Fact]
    public void Job18_FrameRateLabel()
    {
        // Each Host.Frame passes one frame of the given length, so the label reads 1 / 0.5 = 2
        // only after the 0.5 s frame; after the 0.1 s frame it must still read 60.
        Host.Frame(1 / 60f);
        Assert.Equal("60", scene.FPSLabel.text);
        Host.Frame(0.1f);
        Assert.Equal("60", scene.FPSLabel.text);
        Host.Frame(0.5f);
        Assert.Equal("2", scene.FPSLabel.text);
    }

    [Fact]
    public void Job19_AnimationOffset()
    {
        // No Start or frame has run, yet the propeller's spin time must already be offset and the
        // offsetting component gone.
        Assert.Equal(0.5f, scene.Propeller["spin"].time);
        Assert.Null(scene.Propeller.GetComponent<OffsetAnimationTime>());
    }

    [Fact]
    public void Job20_TweenSamples()
    {
        var cubeA = new GameObject("CubeA").transform;
        var cubeB = new GameObject("CubeB").transform;
        cubeA.position = new Vector3(1, 0, 0);
        cubeB.position = new Vector3(2, 0, 0);
        var basics = new GameObject("Basics").AddComponent<Basics>();
        basics.cubeA = cubeA;
        basics.cubeB = cubeB;
        var target = new GameObject("Target").transform;
        new GameObject("Sequences").AddComponent<Sequences>().target = target;
        // The first frame lets both samples start their tweens. The checkpoints below count from
        // there.
        Run(1 / 60f);

        Run(1);
        Near(new Vector3(-1, 2, 0), cubeA.position);
        Near(new Vector3(0, 2, 0), cubeB.position);
        Near(new Vector3(2, 2, 0), target.position);
        Near(new Vector3(0, 135, 0), target.eulerAngles);
        Run(1);
        // After two seconds both cubes are back at their starting positions.
        Near(new Vector3(1, 0, 0), cubeA.position);
        Near(new Vector3(2, 0, 0), cubeB.position);
        Near(new Vector3(4, 2, 0), target.position);
        Near(new Vector3(1, 0.2f, 1), target.localScale);
        Run(2);
        Near(Vector3.zero, target.position);
        Near(Vector3.one, target.localScale);
    }

    [Fact]
    public void Job21_Singletons()
    {
        Assert.Same(scene.ARManager, MonoBehaviourSingleton<ARManager>.Instance);
        var permissionManager = MonoBehaviourSingleton<PermissionManager>.Instance;
        Assert.Same(permissionManager, MonoBehaviourSingleton<PermissionManager>.Instance);
        Assert.Equal("PermissionManager", permissionManager.gameObject.name);
        Assert.Equal(HideFlags.DontSave, permissionManager.gameObject.hideFlags);
        // The "!=" comparison is used because UnityEngine.Object overloads it to treat destroyed
        // objects as null. After the destroy, Instance must still give a live manager.
        UnityEngine.Object.Destroy(permissionManager);
        Assert.True(MonoBehaviourSingleton<PermissionManager>.Instance != null);
        Assert.Equal("Transparent", ScriptableObjectSingleton<SollatecARSettings>.Instance.TransparentShader.name);
        Assert.Same(Singleton<List<int>>.Instance, Singleton<List<int>>.Instance);
    }

    [Fact]
    public void Job22_WaitsAndDelayedCalls()
    {
        // Waits are cached by duration: the same length gives the same object, and different
        // lengths give different objects.
        Assert.Same(YieldOperations.WaitForSeconds(2), YieldOperations.WaitForSeconds(2));
        Assert.NotSame(YieldOperations.WaitForSeconds(2), YieldOperations.WaitForSeconds(3));

        int calls = 0;
        var owner = scene.ARManager;
        // A null action must be accepted without error.
        owner.InvokeAfter(1, null);
        owner.InvokeAfter(1, () => calls++);
        // While time scale is 0 the delay does not advance. The call comes only after 0.9 + 0.2 s
        // of scaled time, which is past the one-second delay.
        Time.timeScale = 0;
        Run(2);
        Time.timeScale = 1;
        Run(0.9f);
        Assert.Equal(0, calls);
        Run(0.2f);
        Assert.Equal(1, calls);

        owner.InvokeAfter(1, () => calls++);
        // Turning the owner off and on must drop the pending call, so the count stays at 1.
        owner.gameObject.SetActive(false);
        owner.gameObject.SetActive(true);
        Run(1.1f);
        Assert.Equal(1, calls);
    }
}

/// <summary>
/// Holds a panel transition open until the test ends it. OnStart only records the panel, and Finish
/// stops the transition on that panel.
/// </summary>
public class TestTransition : Transition
{
    private Panel panel;

    protected override void OnStart(Panel panel) => this.panel = panel;

    public void Finish() => Stop(panel);
}
