/// <summary>
/// Four focus edge directions L, R, U and D, valued 0 to 3.
/// </summary>
public enum UiFocusEdgeDir
{
    L,
    R,
    U,
    D
}
