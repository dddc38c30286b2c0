/*
 * Base for objects that respond to an interaction and may optionally reset it.
 */
using UnityEngine;

public abstract class Interactable : MonoBehaviour
{
    public abstract void Interact();

    public virtual void ResetInteraction() {} 
}
