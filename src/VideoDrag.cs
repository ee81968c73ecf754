/// <summary>
/// Three values, light, audio and nil, implicitly numbered 0 to 2.
/// </summary>
public enum VideoDrag
{
    light,
    audio,
    nil
}
