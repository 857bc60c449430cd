/*
 * Declares LogSelect, an empty MonoBehaviour in the SceneModelViewer namespace.
 */
using UnityEngine;

namespace SceneModelViewer
{
	public class LogSelect : MonoBehaviour
	{
	}
}
