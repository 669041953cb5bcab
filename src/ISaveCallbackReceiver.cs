/// <summary>
/// Receiver with one hook for before a save and one for after a load.
/// </summary>
public interface ISaveCallbackReceiver
{
    void OnBeforeSave();
    void OnAfterLoad();
}
