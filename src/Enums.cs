/// <summary>
/// Declares enums for team membership, including an unset first value, and weapon animation
/// categories.
/// </summary>
public enum Team
{
    NULL,
    RED,
    BLUE
}
public enum WeaponAnimationTag
{
    /// <summary>
    /// None is -1, so Pistol gets the value 0.
    /// </summary>
    None = -1,
    Pistol,
    SMG,
    Shotgun,
}
