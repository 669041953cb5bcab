/// <summary>
/// A scriptable asset that ScriptableSaveDatabase can save by its guid.
/// </summary>
public interface IDatabaseSaved
{
    string GetGuid();
}
