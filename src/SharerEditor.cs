using UnityEngine;


/// <summary>
/// Implement all share functions for the editor, where no share sheet exists.
/// </summary>
public class SharerEditor : SharerBase
{
	public void Start()
	{
        Debug.Log("!!!! SHARER EDITOR");
    }

    public override void ShareText(string text)
    {
        Debug.Log("Sharer editor: share text " + text);
    }

    public override void ShareFile(string filePath)
    {
        Debug.Log("Sharer editor: share file " + filePath);
    }

    public override void ShareToTwitter(string filePath)
    {
        Debug.Log("Sharer editor: share to Twitter " + filePath);
    }

    public override void TakeScreenShotAndShare()
    {
        Debug.Log("Sharer editor: share a screenshot");
    }
}
