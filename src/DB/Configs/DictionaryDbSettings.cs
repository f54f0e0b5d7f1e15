namespace GALREVAN.Dictionary.DB.Configs;

/// <summary>
/// Bound from the "DictionaryDbSettings" section, or from "DbSettings" when that one is missing.
/// </summary>
public class DictionaryDbSettings
{
    public string? ConnectionString { get; set; }
}
