/*
 * Holds a level capacity as a single public integer field.
 */
using UnityEngine;

public class GameStatus
{
    public int levelCapacity;
}
