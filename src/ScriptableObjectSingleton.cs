/*
 * Lazily loads the asset of type T from a Resources folder, by the asset named after the type, and
 * caches it.
 */
using UnityEngine;

public abstract class ScriptableObjectSingleton<T> : ScriptableObject where T : ScriptableObject
{
    private static T instance;
    
    public static T Instance
    {
        get
        {
            // `is null` skips Unity's overload, so a destroyed asset is not reloaded, while a
            // failed load stays null and is retried on the next access.
            if (instance is null)
            {
                instance = Resources.Load<T>(typeof(T).Name);
            }

            return instance;
        }
    }
    
    public virtual void Initialize() {}
}
