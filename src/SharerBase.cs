/*
 * Default share hooks that do nothing, so a call a subclass does not override is silently ignored.
 */
using UnityEngine;

public abstract class SharerBase : MonoBehaviour
{
   public virtual void ShareText(string text)
    {

    }

    public virtual void ShareFile(string filePath)
    {
        
    }

    public virtual void ShareToTwitter(string filePath)
    {

    }

    public virtual void TakeScreenShotAndShare()
    {

    }
}
