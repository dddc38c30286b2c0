/// <summary>
/// Plain-class singleton whose static constructor creates the instance on first use of the type.
/// </summary>
public abstract class Singleton<T> where T : class, new()
{
    private static T instance;

    static Singleton()
    {
        instance = new T();
    }

    public static T Instance => instance;

    public virtual void Initialize() {}
}
