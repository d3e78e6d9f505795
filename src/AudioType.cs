/// <summary>
/// The two kinds of sound BAudioManager tells apart, each with its own mute flag.
/// </summary>
public enum AudioType
{
    Music,
    Sfx
}
