/// <summary>
/// Shared identity fields for factions, disasters and disorders; SfxPath starts empty, not null.
/// </summary>
public class Target
{
    public int Id;
    public string Name;
    public string KeyName;
    public string SfxPath = string.Empty;
}
