/*
 * Scrolls a material's texture offset at constant speed from total elapsed time, wrapped by modulo
 * 1; for example, speed (0.5, 0) at 3 seconds gives an x offset of 0.5.
 */
using UnityEngine;

public class UVScroller : MonoBehaviour
{
    [SerializeField] Material material = default;
    [SerializeField] Vector2 scrollSpeed = default;
    [SerializeField] string textureProperty = "_MainTex";
    
    protected void Update()
    {
        Vector2 scroll = scrollSpeed * Time.time;
        material.SetTextureOffset(textureProperty, new Vector2(scroll.x % 1f, scroll.y % 1f));
    }

    protected void OnApplicationQuit()
    { }
}
