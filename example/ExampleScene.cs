// The app's scene as Unity's loader would build it: GameObjects, components and their serialised fields, with blank
// placeholder clips and plain materials in place of the art. Start adds SollatecARCompositor last, which sets it going.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class ExampleScene
{
    public static readonly string[] AnimatableNames =
    {
        "Container", "Pusher", "Spider", "Boat", "Co1", "Co2", "Cocaine", "Eye", "Gun1", "Gun2",
        "Banana", "Peach", "Pear", "Pineapple", "Tetris", "Archive", "Tusks"
    };

    public readonly GameObject Root = new GameObject("Scene");
    public readonly List<Button> Buttons = new List<Button>();
    public readonly Dictionary<string, SollatecARAnimation> Animatables = new Dictionary<string, SollatecARAnimation>();
    public readonly GameObject MenuPanel, SollatecARPanel, ScanPanel, ErrorPopup, Marker, StaticCigarettes;
    public readonly TextMeshProUGUI ErrorMessage, FPSLabel;
    public readonly ScrollRect MenuText, SollatecARText;
    public readonly GraphicRaycaster Raycaster;
    public readonly VuforiaBehaviour ARCamera;
    public readonly RigidbodyRepositioner DynamicCigarettes, DynamicMoney;
    public readonly Material CigaretteMaterial, MoneyMaterial, WaterMaterial;
    public readonly Animation Propeller;
    public readonly ARManager ARManager;

    private readonly Material plain = new Material(Shader.Find("Regular"));

    public ExampleScene()
    {
        // Fields are set before anything wakes, as the loader does.
        Root.SetActive(false);

        var canvas = Child(Root, "Canvas");
        Raycaster = canvas.AddComponent<GraphicRaycaster>();
        MenuPanel = Child(canvas, "MenuPanel");
        MenuText = Child(MenuPanel, "TextScrollRect").AddComponent<ScrollRect>();
        var menu = Set(new MenuPanel.Components(), "transform", MenuPanel.transform,
                       "sollatecARButton", Button(MenuPanel, "SollatecARButton"), "textScrollRect", MenuText);
        SollatecARPanel = Child(canvas, "SollatecARPanel");
        SollatecARText = Child(SollatecARPanel, "TextScrollRect").AddComponent<ScrollRect>();
        var information = Set(new SollatecARPanel.Components(), "transform", SollatecARPanel.transform,
                              "returnButton", Button(SollatecARPanel, "ReturnButton"),
                              "scanButton", Button(SollatecARPanel, "ScanButton"), "textScrollRect", SollatecARText);
        ScanPanel = Child(canvas, "ScanPanel");
        ErrorPopup = Child(ScanPanel, "ErrorPopup");
        ErrorMessage = Child(ErrorPopup, "ErrorMessage").AddComponent<TextMeshProUGUI>();
        var scan = Set(new ScanPanel.Components(), "transform", ScanPanel.transform,
                       "returnButton", Button(ScanPanel, "ReturnButton"), "errorPopup", ErrorPopup, "errorMessage", ErrorMessage);
        var fps = Child(canvas, "FPS");
        FPSLabel = fps.AddComponent<TextMeshProUGUI>();
        Set(fps.AddComponent<FPSCounter>(), "label", FPSLabel, "interval", 0.5f);
        Set(Child(Root, "PanelManager").AddComponent<PanelManager>(), "components",
            Set(new PanelManager.Components(), "graphicRaycaster", Raycaster, "menuPanel", menu,
                "sollatecARPanel", information, "scanPanel", scan));

        var camera = Child(Root, "ARCamera");
        ARCamera = camera.AddComponent<VuforiaBehaviour>();
        ARCamera.enabled = false;
        Child(camera, "BackgroundPlane").AddComponent<BackgroundPlaneBehaviour>();

        Marker = Child(Root, "Marker");
        Marker.AddComponent<CylinderTargetBehaviour>();
        Marker.AddComponent<MeshFilter>();
        Marker.AddComponent<MeshRenderer>().sharedMaterial = plain;
        StaticCigarettes = Prop(Marker, "StaticCigarettes", plain);
        var staticMoney = Prop(Marker, "StaticMoney", plain);
        CigaretteMaterial = new Material(Shader.Find("Regular"));
        MoneyMaterial = new Material(Shader.Find("Regular"));
        DynamicCigarettes = Props(Marker, "DynamicCigarettes", CigaretteMaterial);
        DynamicMoney = Props(Marker, "DynamicMoney", MoneyMaterial);
        var animated = AnimatableNames.ToDictionary(name => name, name => Animated(Marker, name));
        var archive = animated["Archive"];
        Set(archive.AddComponent<Archive>(), "_spawn", Clip(archive, "spawn", 1), "_idle", Clip(archive, "idle", 2, WrapMode.Loop));
        Event(archive, "position", 0.5f, "Interact");
        Event(archive, "spawn", 1, "Idle");
        var eye = animated["Eye"];
        var eyeLocation = Child(eye, "oogLoc");
        Child(Child(eyeLocation, "oogScale"), "oogRot").transform.localRotation = Quaternion.Euler(new Vector3(0, 10, 0));
        Child(Child(Child(eyeLocation, "beam"), "beamScaleAndRot"), "beamPoint").transform.localPosition = new Vector3(0, 0, 1);
        Child(eye, "aimLoc");
        eye.AddComponent<Eye>();
        Event(eye, "position", 0.5f, "LaserOn");
        Event(eye, "position", 1.5f, "LaserOff");
        var spider = animated["Spider"];
        Set(spider.AddComponent<SpiderAnimationEventHandler>(), "_spiderAnimator", spider.AddComponent<Animator>());
        foreach (var clip in new[] { "reveal", "hide" })
        {
            Event(spider, clip, 0.1f, "Walk");
            Event(spider, clip, 0.9f, "Idle");
        }
        animated["Co1"].tag = animated["Co2"].tag = "FaceCamera";
        // Added after the eye's own script, so Eye.Start runs before the animation hides it.
        foreach (var name in AnimatableNames)
        {
            var animation = animated[name].GetComponent<Animation>();
            Animatables[name] = Set(animated[name].AddComponent<SollatecARAnimation>(), "_revealAnimationClip", animation.GetClip("reveal"),
                                    "_positionAnimationClip", animation.GetClip("position"), "_hideAnimationClip", animation.GetClip("hide"));
        }
        WaterMaterial = new Material(Shader.Find("Regular"));
        Set(Prop(Marker, "Water", WaterMaterial).AddComponent<UVScroller>(), "material", WaterMaterial, "scrollSpeed", new Vector2(0.3f, 0));
        var propeller = Prop(Marker, "Propeller", plain);
        Propeller = propeller.AddComponent<Animation>();
        Clip(propeller, "spin", 2, WrapMode.Loop);
        Set(propeller.AddComponent<OffsetAnimationTime>(), "_offset", 0.25f);
        // Added last, so the content's Start runs before the marker hides itself.
        var trackableEventHandler = Marker.AddComponent<TrackableEventHandler>();

        ARManager = Child(Root, "ARManager").AddComponent<ARManager>();
        Set(ARManager, "components", Set(new ARManager.Components(), "arCamera", ARCamera, "trackableEventHandler", trackableEventHandler,
            "staticCigarettes", StaticCigarettes, "staticMoney", staticMoney,
            "dynamicCigarettes", DynamicCigarettes, "dynamicMoney", DynamicMoney));
        Set(ARManager, "animatables", AnimatableNames.Aggregate(new ARManager.Animatables(),
            (animatables, name) => Set(animatables, char.ToLower(name[0]) + name.Substring(1), Animatables[name])));

        Root.SetActive(true);
        // The propeller's clip plays automatically, as Unity's Animation does.
        Propeller.Play("spin");
    }

    public void Start()
    {
        new GameObject("SollatecARCompositor").AddComponent<SollatecARCompositor>();
    }

    public Transform Camera => ARCamera.transform;

    private static T Set<T>(T target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            Host.SetField(target, (string)namesAndValues[i], namesAndValues[i + 1]);
        }
        return target;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent.transform);
        return child;
    }

    private Button Button(GameObject parent, string name)
    {
        var button = Child(parent, name).AddComponent<Button>();
        Buttons.Add(button);
        return button;
    }

    private static GameObject Prop(GameObject parent, string name, Material material)
    {
        var prop = Child(parent, name);
        prop.AddComponent<MeshRenderer>().sharedMaterial = material;
        return prop;
    }

    private static RigidbodyRepositioner Props(GameObject parent, string name, Material material)
    {
        var props = Child(parent, name);
        for (int i = 0; i < 3; i++)
        {
            var prop = Prop(props, name + i, material);
            prop.transform.localPosition = new Vector3(i, 0, 0);
            prop.AddComponent<Rigidbody>();
        }
        return props.AddComponent<RigidbodyRepositioner>();
    }

    private GameObject Animated(GameObject parent, string name)
    {
        var animated = Prop(parent, name, plain);
        animated.AddComponent<Animation>();
        Clip(animated, "reveal", 1);
        Clip(animated, "position", 2);
        Clip(animated, "hide", 1);
        return animated;
    }

    private static AnimationClip Clip(GameObject gameObject, string name, float length, WrapMode wrapMode = WrapMode.Default)
    {
        var clip = new AnimationClip { name = name, length = length, wrapMode = wrapMode };
        gameObject.GetComponent<Animation>().AddClip(clip, name);
        return clip;
    }

    private static void Event(GameObject gameObject, string clip, float time, string functionName) =>
        gameObject.GetComponent<Animation>().GetClip(clip).AddEvent(new AnimationEvent { time = time, functionName = functionName });
}
