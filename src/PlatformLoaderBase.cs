/*
 * Component with overridable OnEnable and OnDisable Unity hooks, both empty here.
 */
using UnityEngine;

public class PlatformLoaderBase : MonoBehaviour
{
	public virtual void OnEnable()
	{

	}

	public virtual void OnDisable()
	{
	}

	
}
