/*
 * Checks the edge cases under the jobs: a small screen and an empty animatable slot at start-up,
 * back presses during a transition or with no panel, a denied or unsupported permission, which
 * tracking states count as visible, a reversed reveal, and the archive opening only once.
 * Host.SetField changes private fields so these branches can be reached.
 */
using System;
using System.IO;
using UnityEngine;
using Vuforia;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : AppTest
{
    [Fact]
    public void StartUpKeepsASmallScreenAndRefusesAnEmptyAnimatableSlot()
    {
        // A 720x1280 screen, smaller than AppTest's, must be kept by start-up.
        Screen.width = 720;
        Screen.height = 1280;
        var animatables = typeof(ARManager).GetField("animatables", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                                           .GetValue(scene.ARManager);
        // Emptying one slot of the private animatables holder makes start-up fail with the message
        // checked below.
        Host.SetField(animatables, "tusks", null);

        var error = Assert.Throws<NullReferenceException>(() => scene.Start());
        Assert.Equal("Null animatable, check ARManager inspector", error.Message);
        Assert.Equal((720, 1280), (Screen.width, Screen.height));
    }

    [Fact]
    public void BackKeyIsIgnoredDuringATransitionAndWithNoPanelShown()
    {
        var transition = StartWithTransition();
        var manager = MonoBehaviourSingleton<PanelManager>.Instance;
        manager.GetPanel<SollatecARPanel>().Show<TestTransition>();
        // Back must be ignored while the show transition runs; once it finishes, Back goes to the
        // menu.
        Back();
        Assert.Equal("SollatecARPanel", Shown);

        transition.Finish();
        Back();
        Assert.Equal("MenuPanel", Shown);
        manager.GetPanel<MenuPanel>().Hide();
        // With every panel hidden, Back must leave nothing shown.
        Back();
        Assert.Null(Shown);
    }

    [Fact]
    public void DeniedThenAllowedCameraAndAnUnsupportedRequest()
    {
        Scan();
        Answer(false);
        Assert.Equal("Camera permission is needed for augmented reality", scene.ErrorMessage.text);
        Assert.True(scene.ErrorPopup.activeSelf);
        Assert.False(scene.ARCamera.enabled);

        // Back returns to the information screen. Scanning again must hide the popup left by the
        // denial.
        Back();
        Tap("ScanButton");
        Assert.False(scene.ErrorPopup.activeSelf);
        Answer(true);
        Assert.True(scene.ARCamera.enabled);

        var log = new StringWriter();
        // Standard error is captured for the unsupported request code 99 and then restored, so the
        // logged text can be checked.
        Console.SetError(log);
        Assert.False(MonoBehaviourSingleton<PermissionManager>.Instance.GetPermission((PermissionRequestCode)99));
        Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
        Assert.Equal("Permission not supported", log.ToString().Trim());
    }

    [Fact]
    public void DetectedAndExtendedTrackingCountAsVisible()
    {
        Scan();
        Answer(true);
        foreach (var (status, visible) in new[] { (TrackableBehaviour.Status.DETECTED, true), (TrackableBehaviour.Status.NO_POSE, false),
                                                  (TrackableBehaviour.Status.EXTENDED_TRACKED, true) })
        {
            Track(status);
            Assert.Equal(visible ? 1 : 0, Time.timeScale);
            Assert.Equal(visible, scene.StaticCigarettes.GetComponent<Renderer>().enabled);
        }
    }

    [Fact]
    public void ReversedRevealCallbackBeforePositionAndHideKeepingItsObject()
    {
        var pusher = Live("Pusher");
        var animation = pusher.GetComponent<Animation>();
        // A reversed reveal at speed −1 starts at normalized time 1 and runs back to 0.5 after
        // half a second.
        Host.SetField(pusher, "_revealAnimationReverse", true);
        Host.SetField(pusher, "_revealAnimationSpeed", -1f);
        bool? positionPlayingAtCallback = null;

        // The callback runs when the reveal ends, before the position clip starts, so it records
        // false.
        pusher.Show(() => positionPlayingAtCallback = animation.IsPlaying("position"));
        Assert.Equal(1, animation["reveal"].normalizedTime);
        Run(0.5f);
        Assert.Equal(0.5f, animation["reveal"].normalizedTime, 2);
        Assert.Null(positionPlayingAtCallback);
        Run(0.6f);
        Assert.False(positionPlayingAtCallback);
        Assert.True(animation.IsPlaying("position"));

        // Hide(false) plays the hide clip but leaves the object active.
        pusher.Hide(false);
        Run(1.1f);
        Assert.False(pusher.IsPlaying);
        Assert.True(pusher.gameObject.activeSelf);
    }

    [Fact]
    public void ArchiveOpensOnlyOnce()
    {
        var archive = Live("Archive").GetComponent<Archive>();
        archive.Interact();
        Run(1.1f);
        // After the archive has opened, a second Interact must not spawn again until
        // ResetInteraction.
        archive.Interact();
        Assert.False(archive.GetComponent<Animation>().IsPlaying("spawn"));

        archive.ResetInteraction();
        archive.Interact();
        Assert.True(archive.GetComponent<Animation>().IsPlaying("spawn"));
    }
}
