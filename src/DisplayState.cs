/// <summary>
/// Four display states, from the wave prompt to the win, numbered 0 to 3.
/// </summary>
public enum DisplayState
{
    DO_THE_WAVE = 0,
    AVOID_GRUMPS = 1,
    ALMOST_THERE = 2,
    YOU_WIN = 3,
}
