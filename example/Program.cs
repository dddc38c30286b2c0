// The host's part: loads the scene, runs its frames and takes a user's taps and keys as typed commands, one a line,
// printing what the screen shows after each. "Basics" or "Sequences" as an argument runs that DOTween sample instead.
using System;
using System.Globalization;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Vuforia;

public static class Program
{
    public static void Main(string[] args)
    {
        int screenArgument = Array.IndexOf(args, "--screen");
        var size = (screenArgument >= 0 && screenArgument + 1 < args.Length ? args[screenArgument + 1] : "1440x2560").Split('x');
        Screen.width = int.Parse(size[0]);
        Screen.height = int.Parse(size[1]);

        string sample = args.FirstOrDefault(a => a == nameof(Basics) || a == nameof(Sequences));
        ExampleScene scene = null;
        Transform[] sampleObjects = null;
        if (sample == null)
        {
            scene = new ExampleScene();
            scene.Start();
            Console.WriteLine($"screen {Screen.width}x{Screen.height}, target frame rate {Application.targetFrameRate}");
        }
        else
        {
            sampleObjects = Sample(sample);
        }
        Host.Frame(FrameTime());
        Show(scene, sampleObjects);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            string problem = scene == null && words[0] != "wait" ? "only wait runs a sample" : Run(scene, words);
            if (problem != null)
            {
                Console.WriteLine(problem + ", skipped");
                continue;
            }
            Show(scene, sampleObjects);
        }
    }

    private static float FrameTime() => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);

    /// <summary>Carries out one command and runs a frame; answers what was wrong with it, or null.</summary>
    private static string Run(ExampleScene scene, string[] words)
    {
        string argument = words.Length > 1 ? words[1] : null;
        if (argument == null && new[] { "tap", "track", "error", "camera", "wait" }.Contains(words[0]))
        {
            return "missing argument";
        }
        int frames = 1;
        switch (words[0])
        {
            case "tap":
                var button = scene.Buttons.FirstOrDefault(b => b.gameObject.name == argument && b.gameObject.activeInHierarchy);
                if (button == null)
                {
                    return "no button " + argument + " shows";
                }
                // A touch reaches the buttons only while the canvas takes input.
                if (scene.Raycaster.enabled)
                {
                    button.onClick.Invoke();
                }
                break;
            case "back":
                Host.ReleaseKey(KeyCode.Escape);
                break;
            case "allow":
            case "deny":
                nl.garlatro.plugin.Main.mContext.Answer(words[0] == "allow");
                break;
            case "track":
                if (!Enum.TryParse(argument, out TrackableBehaviour.Status status))
                {
                    return "unknown status " + argument;
                }
                scene.Marker.GetComponent<TrackableBehaviour>().SetStatus(status);
                break;
            case "error":
                if (!Enum.TryParse(argument, out VuforiaUnity.InitError error))
                {
                    return "unknown error " + argument;
                }
                VuforiaRuntime.Instance.ReportInitError(error);
                break;
            case "camera":
                var angles = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var a) ? a : float.NaN).ToArray();
                if (angles.Length != 3 || angles.Any(float.IsNaN))
                {
                    return "camera takes three angles";
                }
                scene.Camera.eulerAngles = new Vector3(angles[0], angles[1], angles[2]);
                break;
            case "pause":
            case "resume":
                Host.Pause(words[0] == "pause");
                break;
            case "wait":
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) || seconds < 0)
                {
                    return "wait takes seconds";
                }
                frames = (int)Math.Round(seconds / FrameTime());
                break;
            default:
                return "unknown command " + words[0];
        }
        // A wait prints the screen again whenever it changes.
        string shown = State(scene);
        for (int i = 0; i < frames; i++)
        {
            Host.Frame(FrameTime());
            string now = i < frames - 1 ? State(scene) : shown;
            if (now != shown)
            {
                shown = now;
                Console.WriteLine($"after {(i + 1) * FrameTime():F2} s\n{shown}");
            }
        }
        return null;
    }

    private static Transform[] Sample(string name)
    {
        var objects = (name == nameof(Basics) ? new[] { "CubeA", "CubeB" } : new[] { "Target" })
                      .Select((n, i) => new GameObject(n).transform).ToArray();
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].position = new Vector3(2 * i, 0, 0);
        }
        var host = new GameObject(name);
        if (name == nameof(Basics))
        {
            var basics = host.AddComponent<Basics>();
            basics.cubeA = objects[0];
            basics.cubeB = objects[1];
        }
        else
        {
            host.AddComponent<Sequences>().target = objects[0];
        }
        return objects;
    }

    private static void Show(ExampleScene scene, Transform[] sampleObjects)
    {
        if (scene == null)
        {
            foreach (var t in sampleObjects)
            {
                Console.WriteLine($"{t.gameObject.name}: position {t.position} rotation {t.eulerAngles} scale {t.localScale}");
            }
            return;
        }
        int alpha = Shader.PropertyToID("_Alpha");
        Console.WriteLine(State(scene));
        Console.WriteLine($"props' alpha: cigarettes {scene.CigaretteMaterial.GetFloat(alpha):F2}, money {scene.MoneyMaterial.GetFloat(alpha):F2}");
        Console.WriteLine("facing the camera: " + string.Join(", ", new[] { "Co1", "Co2" }.Select(n => n + " " + scene.Animatables[n].transform.eulerAngles)));
        Console.WriteLine($"texture offset: {scene.WaterMaterial.GetTextureOffset("_MainTex")} | fps: {scene.FPSLabel.text}");
    }

    /// <summary>What the screen shows, but for what changes every frame.</summary>
    private static string State(ExampleScene scene)
    {
        if (scene == null)
        {
            return null;
        }
        var panel = new[] { scene.MenuPanel, scene.SollatecARPanel, scene.ScanPanel }.FirstOrDefault(p => p.activeSelf);
        bool contentShown = scene.Marker.activeSelf && scene.StaticCigarettes.GetComponent<Renderer>().enabled;
        var animatables = scene.Animatables.Where(a => a.Value.gameObject.activeInHierarchy).Select(a => a.Key + "(" + Playing(a.Value) + ")");
        var archive = scene.Animatables["Archive"].GetComponent<Animation>();
        return $"panel: {(panel == null ? "none" : panel.name)}" + (scene.ErrorPopup.activeInHierarchy ? $" | popup: {scene.ErrorMessage.text}" : "") +
               $"\ntime scale: {Time.timeScale} | focus: {CameraDevice.Instance.Mode} | marker content: {(contentShown ? "visible" : "hidden")}" +
               "\nanimatables: " + string.Join(" ", animatables.DefaultIfEmpty("none")) +
               $"\neye laser: {(scene.Animatables["Eye"].transform.Find("oogLoc/beam").gameObject.activeSelf ? "on" : "off")}" +
               $" | archive: {(archive.IsPlaying("spawn") || archive.IsPlaying("idle") ? "open" : "closed")}" +
               $" | spider walking: {scene.Animatables["Spider"].GetComponent<Animator>().GetBool(Animator.StringToHash("Walk"))}" +
               $"\nprops: cigarettes {Props(scene.DynamicCigarettes, scene.CigaretteMaterial)}, money {Props(scene.DynamicMoney, scene.MoneyMaterial)}";
    }

    private static string Playing(SollatecARAnimation animatable)
    {
        var animation = animatable.GetComponent<Animation>();
        return animation.Cast<AnimationState>().FirstOrDefault(s => animation.IsPlaying(s.name))?.name ?? "-";
    }

    private static string Props(RigidbodyRepositioner props, Material material) =>
        (props.gameObject.activeSelf ? "shown " : "hidden ") + material.shader.name;
}
