/// <summary>
/// Save data that reports the version number of its format.
/// </summary>
public interface IGameSaveData
{
    int GetDataVersion { get; }
}
