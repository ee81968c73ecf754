/// <summary>
/// Six playback states from inited to stop, implicitly numbered 0 through 5.
/// </summary>
public enum VideoState
{
    inited,
    play,
    wait,
    pause,
    replay,
    stop
}
