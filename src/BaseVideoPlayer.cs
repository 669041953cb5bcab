/*
 * Base for video players that render a named clip into a RenderTexture, shown through a coroutine,
 * with pause, resume and hide.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public abstract class BaseVideoPlayer : MonoBehaviour
{
	public int PS4numOutputVideoFrameBuffer = 2;
	public bool isPlaying = false;

	public abstract void Init(string clipName, UnityEngine.RenderTexture texture);
	public abstract IEnumerator DisplayVideo();

	public abstract void Pause();
	public abstract void Resume();
	public abstract void Hide();

	/// <summary>
	/// Checks every Rewired player and stops at the first one whose GetAnyButtonDown is true.
	/// </summary>
	public bool AnyPlayerInput()
	{
		for (int i = 0; i < ReInput.players.AllPlayers.Count; i++)
		{
			if (ReInput.players.AllPlayers[i].GetAnyButtonDown() == true)
			{
				return true;
			}
		}
		return false;
	}
}
