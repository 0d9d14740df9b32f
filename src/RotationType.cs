/// <summary>
/// How CameraNormalFollow reads its starting heading.
/// </summary>
public enum RotationType
{
    Angle
}
