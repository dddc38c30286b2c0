/*
 * Records the starting pose of each child rigidbody, restores it on demand, and fades the
 * children's shared materials. Awake gathers renderers, rigidbodies and distinct shared materials,
 * saves the poses and deactivates the object. Reposition restores full alpha and the regular
 * shader, resets poses and velocities, and reactivates the object. FadeOut switches to the
 * transparent shader and tweens alpha from 1 to 0. Shared materials are edited, so any other
 * renderer that uses them changes too.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class RigidbodyRepositioner : MonoBehaviour
{
    private List<Material> _childSharedMaterials = new List<Material>();
    
    private Renderer[] _childRenderers;
    private Rigidbody[] _childRigidbodies;

    private Vector3[] _childPositions;
    private Quaternion[] _childRotations;
    
    private int _alphaPropertyID;
    
    private const string AlphaPropertyName = "_Alpha";

    protected void Awake()
    {
        _alphaPropertyID = Shader.PropertyToID(AlphaPropertyName);
        
        _childRenderers = GetComponentsInChildren<Renderer>();
        _childRigidbodies = GetComponentsInChildren<Rigidbody>();
        
        foreach (Renderer childRenderer in _childRenderers)
        {
            // Duplicates are skipped so each material gets only one shader switch and one tween.
            if (_childSharedMaterials.Contains(childRenderer.sharedMaterial) == false)
            {
                _childSharedMaterials.Add(childRenderer.sharedMaterial);
            }
        }
        
        SetPositions();
    }

    public void SetPositions()
    {
        _childPositions = new Vector3[_childRigidbodies.Length];
        _childRotations = new Quaternion[_childRigidbodies.Length];
        
        for (int i = 0; i < _childRigidbodies.Length; i++)
        {
            _childPositions[i] = _childRigidbodies[i].transform.position;
            _childRotations[i] = _childRigidbodies[i].transform.rotation;
        }
        
        // Calling SetPositions later also hides the object until Reposition runs.
        gameObject.SetActive(false);
    }
    
    public void Reposition()
    {
        foreach (Material material in _childSharedMaterials)
        {
            material.SetFloat(_alphaPropertyID, 1f);
            material.shader = ScriptableObjectSingleton<SollatecARSettings>.Instance.RegularShader;
        }
        
        for (int i = 0; i < _childRigidbodies.Length; i++)
        {
            _childRigidbodies[i].transform.position = _childPositions[i];
            _childRigidbodies[i].transform.rotation = _childRotations[i];
            // Velocities are cleared so the restored bodies do not carry over earlier motion.
            _childRigidbodies[i].velocity = Vector3.zero;
            _childRigidbodies[i].angularVelocity = Vector3.zero;
        }
        
        gameObject.SetActive(true);
    }

    public void FadeOut(float duration)
    {
        foreach (Material material in _childSharedMaterials)
        {
            material.shader = ScriptableObjectSingleton<SollatecARSettings>.Instance.TransparentShader;

            // The getter always returns 1, so each tween starts from full alpha whatever the
            // current value is.
            DOTween.To(() => 1f,
                (alpha) => { material.SetFloat(_alphaPropertyID, alpha); },
                0f, duration);
        }

    }
}
