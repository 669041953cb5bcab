/// <summary>
/// Connection state, with disconnected as zero, the enum's default value.
/// </summary>
public enum NetworkState
{
    NetworkDisconnected = 0,
    NetworkConnected = 1
}
