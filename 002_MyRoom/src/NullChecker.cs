/// <summary>
/// Tells whether what a wait watches still exists.
/// </summary>
public delegate bool NullChecker();
