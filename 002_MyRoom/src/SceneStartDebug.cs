/*
 * Declares a MonoBehaviour with no members, importing a Stopwatch alias.
 */
using Stopwatch = System.Diagnostics.Stopwatch;

using UnityEngine;

public class SceneStartDebug : MonoBehaviour {
}
