/*
 * Singleton settings asset. Initialize applies the normal target frame rate, keeps the screen
 * awake and caps the render height. Shaders and the AR frame rate are exposed for other code to
 * read.
 */
using UnityEngine;

[CreateAssetMenu]
public class SollatecARSettings : ScriptableObjectSingleton<SollatecARSettings>
{
    public int TargetFrameRate
    {
        get { return targetFrameRate; }
    }
    public int ARTargetFrameRate
    {
        get { return arTargetFrameRate; }
    }
    public Shader RegularShader
    {
        get { return regularShader; }
    }
    public Shader TransparentShader
    {
        get { return transparentShader; }
    }

    [Space]
    [SerializeField] private Shader regularShader;
    [SerializeField] private Shader transparentShader;
    [SerializeField] private int targetFrameRate = 60;
    [SerializeField] private int arTargetFrameRate = 30;
    [SerializeField] private int maxScreenHeight = 1920;

    public override void Initialize()
    {
        Application.targetFrameRate = targetFrameRate;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        var screenHeight = Screen.height;
        var screenWidth = Screen.width;

        // Scales the width to keep the aspect ratio; for example, 1440x2960 with a 1920 cap gives
        // 1440/2960*1920 = 934.05, truncated to 934x1920, fullscreen.
        if (screenHeight > maxScreenHeight)
        {
            var height = maxScreenHeight;
            var width = (int)(screenWidth / (float)screenHeight * maxScreenHeight);

            Screen.SetResolution(width, height, true);
        }
    }
}
