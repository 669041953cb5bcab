using UnityEngine;

/// <summary>
/// Scene singleton: the instance that woke last is the one reached through singleton. Subclasses
/// that override Awake call the base first.
/// </summary>
public class SingletonNoEdit<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T singleton;

    public virtual void Awake()
    {
        singleton = this as T;
    }
}
