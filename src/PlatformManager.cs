/*
 * Abstract singleton that makes platform savers and holds one loader; once a loader is set, later
 * assignments are refused with a logged error.
 */
using UnityEngine;

public abstract class PlatformManager : SingletonNoEdit<PlatformManager>
{
    private PlatformLoaderBase loader;
    public abstract SaverBase MakeSaver(GameObject holder);
    public PlatformLoaderBase Loader
    {
        get { return loader; }
        set
        {
            if (loader != null)
            {
                Magic.Helpers.MagicDebug.DebugLogError($"ERROR : Loader {loader.GetType().Name} is already init", null);
                return;
            }
            loader = value;
        }

    }
}
