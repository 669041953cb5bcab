using UnityEngine;

/// <summary>
/// Asset singleton: Instance is the asset stored in a Resources folder under the type's name.
/// </summary>
public class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
{
    public static T Instance
    {
        get { return Resources.Load(typeof(T).Name) as T; }
    }
}
