namespace Diversity.Player;

/// <summary>
/// How a hit hurt the player, which chooses the conditions it can cause.
/// </summary>
public enum DamageType
{
    Burned,
    Mauled,
    Bitten
}
