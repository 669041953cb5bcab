/*
 * Start asks for the Android external-storage write permission when it is not yet granted, then
 * adds a SharerEditor component to this GameObject; the four public methods pass their calls
 * straight to it.
 */
using UnityEngine;

/// <summary>
/// Forwards the share calls to the platform's sharer, picked at start.
/// </summary>
public class ShareManager : MonoBehaviour
{
    SharerBase sharer;

	/// <summary>
	/// Share calls made before Start runs reach a null sharer.
	/// </summary>
	void Start()
	{
		if (!UnityEngine.Android.Permission.HasUserAuthorizedPermission(UnityEngine.Android.Permission.ExternalStorageWrite))
		{
			UnityEngine.Android.Permission.RequestUserPermission(UnityEngine.Android.Permission.ExternalStorageWrite);
		}
		else
		{
			Debug.Log("has permission");
		}

		PickSharer();
	}

	void PickSharer()
    {
        sharer = gameObject.AddComponent<SharerEditor>();
    }

    public void ShareText(string text)
    {
        sharer.ShareText(text);
    }

    public void ShareFile(string filePath)
    {
        sharer.ShareFile(filePath);
    }

    public void ShareToTwitter(string filePath)
    {
        sharer.ShareToTwitter(filePath);
    }

    public void TakeScreenShotAndShare()
    {
        sharer.TakeScreenShotAndShare();
    }


}
