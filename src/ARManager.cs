/*
 * Plays a looping AR show on a tracked target. Once started, one coroutine runs five scenes in
 * turn, and each scene shows and hides a set of SollatecARAnimation objects and props. Tracking
 * state pauses game time and hides the target's renderers while the target is lost. Initialize
 * must run first: it checks references, collects the camera-facing transforms and subscribes to
 * tracking and camera events. StartAR then starts the timeline and the camera, and StopAR stops
 * them and returns every animation and prop to its start state. All scenes share the Container
 * animation: each opens it first and closes it with Hide(false) before it ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vuforia;

public class ARManager : MonoBehaviourSingleton<ARManager>
{
    /// <summary>
    /// Scene references set in the inspector; the properties expose them read-only.
    /// </summary>
    [Serializable]
    public class Components
    {
        public VuforiaBehaviour ARCamera
        {
            get { return arCamera; }
        }
        public TrackableEventHandler TrackableEventHandler
        {
            get { return trackableEventHandler; }
        }
        public GameObject StaticCigarettes
        {
            get { return staticCigarettes; }
        }
        public GameObject StaticMoney
        {
            get { return staticMoney; }
        }
        public RigidbodyRepositioner DynamicCigarettes
        {
            get { return dynamicCigarettes; }
        }
        public RigidbodyRepositioner DynamicMoney
        {
            get { return dynamicMoney; }
        }

        [SerializeField] private VuforiaBehaviour arCamera;
        [SerializeField] private TrackableEventHandler trackableEventHandler;
        [Space]
        [SerializeField] private GameObject staticCigarettes;
        [SerializeField] private GameObject staticMoney;
        [SerializeField] private RigidbodyRepositioner dynamicCigarettes;
        [SerializeField] private RigidbodyRepositioner dynamicMoney;
    }

    /// <summary>
    /// Holds every animated element the timeline drives and enumerates them by reflection over its
    /// private instance fields, so a field added here is picked up by the null check in Initialize
    /// and the reset loop in StopAR with no further code.
    /// </summary>
    [Serializable]
    public class Animatables : IEnumerable<SollatecARAnimation>
    {
        public SollatecARAnimation Container
        {
            get { return container; }
        }
        public SollatecARAnimation Pusher
        {
            get { return pusher; }
        }
        public SollatecARAnimation Spider
        {
            get { return spider; }
        }
        public SollatecARAnimation Boat
        {
            get { return boat; }
        }
        public SollatecARAnimation Co1
        {
            get { return co1; }
        }
        public SollatecARAnimation Co2
        {
            get { return co2; }
        }
        public SollatecARAnimation Cocaine
        {
            get { return cocaine; }
        }
        public SollatecARAnimation Eye
        {
            get { return eye; }
        }
        public SollatecARAnimation Gun1
        {
            get { return gun1; }
        }
        public SollatecARAnimation Gun2
        {
            get { return gun2; }
        }
        public SollatecARAnimation Banana
        {
            get { return banana; }
        }
        public SollatecARAnimation Peach
        {
            get { return peach; }
        }
        public SollatecARAnimation Pear
        {
            get { return pear; }
        }
        public SollatecARAnimation Pineapple
        {
            get { return pineapple; }
        }
        public SollatecARAnimation Tetris
        {
            get { return tetris; }
        }
        public SollatecARAnimation Archive
        {
            get { return archive; }
        }
        public SollatecARAnimation Tusks
        {
            get { return tusks; }
        }

        [SerializeField] private SollatecARAnimation container;
        [SerializeField] private SollatecARAnimation pusher;
        [SerializeField] private SollatecARAnimation spider;
        [SerializeField] private SollatecARAnimation boat;
        [SerializeField] private SollatecARAnimation co1;
        [SerializeField] private SollatecARAnimation co2;
        [SerializeField] private SollatecARAnimation cocaine;
        [SerializeField] private SollatecARAnimation eye;
        [SerializeField] private SollatecARAnimation gun1;
        [SerializeField] private SollatecARAnimation gun2;
        [SerializeField] private SollatecARAnimation banana;
        [SerializeField] private SollatecARAnimation peach;
        [SerializeField] private SollatecARAnimation pear;
        [SerializeField] private SollatecARAnimation pineapple;
        [SerializeField] private SollatecARAnimation tetris;
        [SerializeField] private SollatecARAnimation archive;
        [SerializeField] private SollatecARAnimation tusks;

        /// <summary>
        /// Reads each private instance field and casts its value to SollatecARAnimation, so every
        /// such field must be of that type or enumeration throws; the order is whatever reflection
        /// returns, and no loop here depends on it.
        /// </summary>
        public IEnumerator<SollatecARAnimation> GetEnumerator()
        {
            return typeof(Animatables).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                                      .Select(fieldInfo => (SollatecARAnimation)fieldInfo.GetValue(this)).GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    [SerializeField] private Components components;
    [SerializeField] private Animatables animatables;

    /// <summary>
    /// Lazy projection over the array found in Initialize, so each enumeration reuses that same
    /// set; FindGameObjectsWithTag returns only active objects, so objects tagged or activated
    /// later are not included.
    /// </summary>
    private IEnumerable<Transform> lookAtTransforms;
    /// <summary>
    /// Renderers under the tracked target, switched on and off together with tracking state.
    /// </summary>
    private Renderer[] trackableRenderers;
    /// <summary>
    /// True between StartAR and StopAR; gates the camera-facing rotation in LateUpdate.
    /// </summary>
    private bool isActive;

    /// <summary>
    /// Must run before StartAR, since LateUpdate enumerates lookAtTransforms once isActive is set
    /// and tracking changes use trackableRenderers; SollatecARCompositor calls it from its Awake.
    /// </summary>
    public override void Initialize()
    {
        // Fails at startup on an unassigned animation rather than partway through the timeline.
        foreach (var animatable in animatables)
        {
            if (animatable == null)
            {
                throw new NullReferenceException("Null animatable, check ARManager inspector");
            }
        }
        
        lookAtTransforms = GameObject.FindGameObjectsWithTag("FaceCamera").Select(go => go.transform);

        // The handler object's own mesh is removed before renderers are collected, so it is
        // neither drawn nor toggled; DestroyImmediate takes effect before GetComponentsInChildren
        // runs, whereas Destroy would wait until the end of the frame.
        DestroyImmediate(components.TrackableEventHandler.GetComponent<MeshFilter>());
        DestroyImmediate(components.TrackableEventHandler.GetComponent<MeshRenderer>());
        // Inactive children are included (true), so renderers on objects activated later still
        // follow tracking state.
        trackableRenderers = components.TrackableEventHandler.GetComponentsInChildren<Renderer>(true);
        // Static props start hidden; the cigarette and money scenes switch them on and off.
        components.StaticCigarettes.SetActive(false);
        components.StaticMoney.SetActive(false);

        components.TrackableEventHandler.TrackableStateChanged += OnTrackableStateChanged;
        // Continuous autofocus is applied at every point the camera can start: enable, start,
        // resume from pause and Vuforia startup.
        components.ARCamera.OnEnableEvent += SetAutoFocusMode;
        components.ARCamera.StartEvent += SetAutoFocusMode;
        components.ARCamera.OnApplicationPauseEvent += isPaused =>
        {
            // Only resuming (isPaused false) reapplies focus; pausing does nothing.
            if (!isPaused)
            {
                SetAutoFocusMode();
            }
        };
        VuforiaARController.Instance.RegisterVuforiaStartedCallback(SetAutoFocusMode);
    }

    protected void LateUpdate()
    {
        if (isActive)
        {
            // Every FaceCamera-tagged transform gets the same rotation: its forward matches the
            // camera's view direction and its up stays world up, so tagged elements stay parallel
            // to the view and upright.
            var uprightRotation = Quaternion.LookRotation(components.ARCamera.transform.forward, Vector3.up);
            foreach (var t in lookAtTransforms)
            {
                t.rotation = uprightRotation;
            }
        }
    }

    /// <summary>
    /// Sets timeScale to 0 at once, so time-scaled waits and animations in the timeline started
    /// here stay frozen until OnTrackableStateChanged reports the target as tracked and sets
    /// timeScale to 1.
    /// </summary>
    public void StartAR()
    {
        isActive = true;
        Time.timeScale = 0;

        StartCoroutine(TimelineRoutine());

        // Vuforia is initialized only once; later calls go straight to enabling the camera and the
        // handler object.
        if (!VuforiaRuntime.Instance.HasInitialized)
        {
            VuforiaRuntime.Instance.InitVuforia();
        }
        components.ARCamera.enabled = true;
        // TrackableEventHandler deactivates its own object in Start, so it is switched on here.
        components.TrackableEventHandler.gameObject.SetActive(true);
    }

    /// <summary>
    /// Undoes StartAR and rewinds the scene, so the next StartAR begins again at the first scene
    /// with every element in its initial state.
    /// </summary>
    public void StopAR()
    {
        isActive = false;
        // The scene subroutines are nested iterators yielded inside the single timeline coroutine,
        // so stopping it also stops the current scene.
        StopAllCoroutines();

        // Archive and Eye keep interaction state outside their SollatecARAnimation, so they are
        // reset separately.
        animatables.Archive.GetComponent<Archive>().ResetInteraction();
        animatables.Eye.GetComponent<Eye>().ResetEye();
        // Each animation's own coroutines (queued clip, pending deactivation) are stopped before
        // Initialize rewinds it, so none can act afterwards; the object is then shown or hidden
        // according to HideOnStart.
        foreach (var animatable in animatables)
        {
            animatable.StopAllCoroutines();
            animatable.Initialize();
            animatable.gameObject.SetActive(!animatable.HideOnStart);
        }
        components.StaticCigarettes.SetActive(false);
        components.StaticMoney.SetActive(false);
        components.DynamicCigarettes.gameObject.SetActive(false);
        components.DynamicMoney.gameObject.SetActive(false);
        components.TrackableEventHandler.gameObject.SetActive(false);
        
        components.ARCamera.enabled = false;
        // Restores normal time, which StartAR and a lost target set to 0.
        Time.timeScale = 1;
    }

    /// <summary>
    /// True means TRACKED, EXTENDED_TRACKED or DETECTED; losing the target pauses time and hides
    /// its renderers, and regaining it resumes both.
    /// </summary>
    private void OnTrackableStateChanged(bool isTracked)
    {
        Time.timeScale = isTracked ? 1 : 0;
        foreach (var renderer in trackableRenderers)
        {
            renderer.enabled = isTracked;
        }
    }

    private void SetAutoFocusMode()
    {
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }

    /// <summary>
    /// Plays the five scenes in a fixed order with a 3 s wait before each, repeating until StopAR;
    /// each scene is yielded directly, so the next wait starts only when that scene has finished.
    /// </summary>
    private IEnumerator TimelineRoutine()
    {
        while (true)
        {
            yield return YieldOperations.WaitForSeconds(3);

            yield return CigarettesSpiderSubroutine();
            
            yield return YieldOperations.WaitForSeconds(3);

            yield return CocaineBoatSubroutine();
            
            yield return YieldOperations.WaitForSeconds(3);

            yield return MoneyWeaponEyeSubroutine();

            yield return YieldOperations.WaitForSeconds(3);
            
            yield return FruitTetrisSubroutine();
            
            yield return YieldOperations.WaitForSeconds(3);

            yield return ArchiveTusksSubroutine();
        }
    }

    /// <summary>
    /// Cigarette scene. The cigarette props appear, the Container opens with the Pusher 0.075 s
    /// behind it, and the Spider reveals and then hides. Finally the dynamic cigarettes fade over 3
    /// s while the Container closes.
    /// </summary>
    private IEnumerator CigarettesSpiderSubroutine()
    {
        components.StaticCigarettes.SetActive(true);
        components.DynamicCigarettes.Reposition();
        yield return YieldOperations.WaitForSeconds(0.5f);
        animatables.Container.Show();
        animatables.Spider.gameObject.SetActive(true);

        // Scheduled separately so this coroutine can go straight on to waiting for the Container.
        this.InvokeAfter(0.075f, () => animatables.Pusher.Show());
        yield return new WaitUntil(() => !animatables.Container.IsPlaying);

        yield return YieldOperations.WaitForSeconds(3);
        animatables.Spider.Show();
        yield return new WaitUntil(() => !animatables.Spider.IsPlaying);

        yield return YieldOperations.WaitForSeconds(3);
        animatables.Spider.Hide();
        yield return new WaitUntil(() => !animatables.Spider.IsPlaying);

        yield return YieldOperations.WaitForSeconds(3);
        components.DynamicCigarettes.FadeOut(3);
        // Hide(false) leaves the Container active, because the next scene shows it again.
        animatables.Container.Hide(false);

        // Waits at least the 3 s of the fade, then also for the Container's hide clip if that runs
        // longer.
        yield return YieldOperations.WaitForSeconds(3);
        yield return new WaitUntil(() => !animatables.Container.IsPlaying);

        // The Pusher is not hidden but rewound to its first reveal frame, ready for the money
        // scene.
        animatables.Pusher.Initialize();
        components.StaticCigarettes.SetActive(false);
    }

    /// <summary>
    /// Cocaine scene. After the Container opens, Co2, Cocaine and Co1 reveal at 2, 3.5 and 5 s.
    /// Once Co1 finishes, the Container closes while the Boat plays, and the three are hidden in
    /// the same order 9, 10 and 11 s after the Boat starts.
    /// </summary>
    private IEnumerator CocaineBoatSubroutine()
    {
        animatables.Container.Show();
        yield return new WaitUntil(() => !animatables.Container.IsPlaying);

        yield return YieldOperations.WaitForSeconds(2);
        animatables.Co2.Show();
        yield return YieldOperations.WaitForSeconds(1.5f);
        animatables.Cocaine.Show();
        yield return YieldOperations.WaitForSeconds(1.5f);
        animatables.Co1.Show();
        yield return new WaitUntil(() => !animatables.Co1.IsPlaying);

        animatables.Container.Hide(false);
        animatables.Boat.Show();

        yield return YieldOperations.WaitForSeconds(9);
        animatables.Co2.Hide();
        yield return YieldOperations.WaitForSeconds(1);
        animatables.Cocaine.Hide();
        yield return YieldOperations.WaitForSeconds(1);
        animatables.Co1.Hide();
        // Only the Boat is awaited, so the hide clips of Co2, Cocaine and Co1 may still be running
        // when the scene ends.
        yield return new WaitUntil(() => !animatables.Boat.IsPlaying);
    }

    /// <summary>
    /// Money scene, built like the cigarette scene. Gun2 reveals, Gun1 follows 1 s later, and both
    /// are awaited before the Eye plays. Then the dynamic money fades while the Container and both
    /// guns hide.
    /// </summary>
    private IEnumerator MoneyWeaponEyeSubroutine()
    {
        components.StaticMoney.SetActive(true);
        components.DynamicMoney.Reposition();
        yield return YieldOperations.WaitForSeconds(0.5f);
        animatables.Container.Show();
        this.InvokeAfter(0.075f, () => animatables.Pusher.Show());
        yield return new WaitUntil(() => !animatables.Container.IsPlaying);

        yield return YieldOperations.WaitForSeconds(3);
        animatables.Gun2.Show();
        yield return YieldOperations.WaitForSeconds(1);
        animatables.Gun1.Show();
        yield return new WaitUntil(() => !animatables.Gun1.IsPlaying);
        // Awaiting each gun in turn completes only once both have stopped, so the Eye starts after
        // the longer clip ends.
        yield return new WaitUntil(() => !animatables.Gun2.IsPlaying);

        animatables.Eye.Show();
        yield return new WaitUntil(() => !animatables.Eye.IsPlaying);

        components.DynamicMoney.FadeOut(3);
        animatables.Container.Hide(false);
        animatables.Gun1.Hide();
        animatables.Gun2.Hide();

        // Waits at least 3 s for the fade, then for each hide clip in turn.
        yield return YieldOperations.WaitForSeconds(3);
        yield return new WaitUntil(() => !animatables.Container.IsPlaying);
        yield return new WaitUntil(() => !animatables.Gun1.IsPlaying);
        yield return new WaitUntil(() => !animatables.Gun2.IsPlaying);

        animatables.Pusher.Initialize();
        components.StaticMoney.SetActive(false);
    }
    
    /// <summary>
    /// Fruit scene. Tetris reveals, then Pear, Pineapple, Peach and Banana start at 2, 3, 4 and 5
    /// s. After all fruits finish, the Container closes; Tetris hides 3 s after its clip and the
    /// Container stop, and the fruits hide 5 s after that.
    /// </summary>
    private IEnumerator FruitTetrisSubroutine()
    {
        animatables.Container.Show();
        yield return new WaitUntil(() => !animatables.Container.IsPlaying);
        
        animatables.Tetris.Show();
        yield return YieldOperations.WaitForSeconds(2);
        animatables.Pear.Show();
        yield return YieldOperations.WaitForSeconds(1);
        animatables.Pineapple.Show();
        yield return YieldOperations.WaitForSeconds(1);
        animatables.Peach.Show();
        yield return YieldOperations.WaitForSeconds(1);
        animatables.Banana.Show();
        // Awaiting each fruit in turn completes only once all four have stopped, whatever their
        // lengths.
        yield return new WaitUntil(() => !animatables.Banana.IsPlaying);
        yield return new WaitUntil(() => !animatables.Peach.IsPlaying);
        yield return new WaitUntil(() => !animatables.Pear.IsPlaying);
        yield return new WaitUntil(() => !animatables.Pineapple.IsPlaying);

        animatables.Container.Hide(false);
        yield return new WaitUntil(() => !animatables.Container.IsPlaying);
        yield return new WaitUntil(() => !animatables.Tetris.IsPlaying);

        yield return YieldOperations.WaitForSeconds(3);
        animatables.Tetris.Hide();

        yield return YieldOperations.WaitForSeconds(5);
        animatables.Pear.Hide();
        animatables.Pineapple.Hide();
        animatables.Peach.Hide();
        animatables.Banana.Hide();
        yield return new WaitUntil(() => !animatables.Banana.IsPlaying);
        yield return new WaitUntil(() => !animatables.Peach.IsPlaying);
        yield return new WaitUntil(() => !animatables.Pear.IsPlaying);
        yield return new WaitUntil(() => !animatables.Pineapple.IsPlaying);
        yield return new WaitUntil(() => !animatables.Tetris.IsPlaying);
    }

    /// <summary>
    /// Archive scene. The Tusks reveal 3 s after the Container opens, then the Archive shows and
    /// the scene waits for its callback. SollatecARAnimation invokes that callback only from a
    /// queued position clip, so the Archive needs a position clip assigned for this wait to end.
    /// </summary>
    private IEnumerator ArchiveTusksSubroutine()
    {
        animatables.Container.Show();
        yield return new WaitUntil(() => !animatables.Container.IsPlaying);

        yield return YieldOperations.WaitForSeconds(3);
        animatables.Tusks.Show();
        yield return new WaitUntil(() => !animatables.Tusks.IsPlaying);

        bool archiveRevealed = false;
        // The lambda captures the local flag and sets it when the Archive's reveal has stopped and
        // its position clip is about to play.
        animatables.Archive.Show(() => archiveRevealed = true);
        yield return new WaitUntil(() => archiveRevealed);

        yield return YieldOperations.WaitForSeconds(5);
        animatables.Tusks.Hide();
        yield return new WaitUntil(() => !animatables.Tusks.IsPlaying);

        animatables.Container.Hide(false);
        // Both stay active after Hide(false); a later Show, or Initialize in StopAR, resets them.
        animatables.Archive.Hide(false);
        yield return new WaitUntil(() => !animatables.Container.IsPlaying);
        yield return new WaitUntil(() => !animatables.Archive.IsPlaying);
    }
}
