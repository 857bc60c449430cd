/*
 * Marker attribute whose constructor accepts a name string and discards it.
 */
using System;

/// <summary>
/// Editor専用：とある領域のスクリプトをそこそこ整理するのに使う
/// </summary>
class Compatability : Attribute
{
    public Compatability(string name)
    {
    }
}
