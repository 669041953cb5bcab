/*
 * Empty user object; MagicUserManagerBase.InitUserManager creates one on each call.
 */
using UnityEngine;

public class MagicUser
{
	public MagicUser()
	{

	}
}
