using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Asset singleton serialized by Odin: Instance is the asset stored in a Resources folder under the
/// type's name.
/// </summary>
public class SingletonSerializedScriptableObject<T> : SerializedScriptableObject where T : ScriptableObject
{
    public static T Instance
    {
        get { return Resources.Load(typeof(T).Name) as T; }
    }
}
