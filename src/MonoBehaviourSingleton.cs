using UnityEngine;

public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;
    
    public static T Instance
    {
        get
        {
            // `== null` uses Unity's null overload, so a destroyed instance is searched for again
            // rather than returned.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    // When none exists in the scene, one is created. DontSave keeps it out of
                    // saved scenes.
                    GameObject gameObject = new GameObject(typeof(T).Name);
                    gameObject.hideFlags = HideFlags.DontSave;
                    instance = gameObject.AddComponent<T>();
                }
            }
        
            return instance;
        }
    }
    
    public virtual void Initialize() {}
}
