using UnityEngine;

/// <summary>
/// A sensor that finds a game object around a point.
/// </summary>
public interface IObjectSensor
{
}
