namespace Diversity.Misc;

/// <summary>
/// Where an enemy roams: its AI nodes are the outside ones, the inside ones, or both.
/// </summary>
public enum AreaType
{
    Outside,
    Inside,
    All
}
