/*
 * A component whose Load does nothing unless a subclass overrides it.
 */
using UnityEngine;

[System.Serializable]
public class Savable : MonoBehaviour
{
  public virtual void Load() {}
}
