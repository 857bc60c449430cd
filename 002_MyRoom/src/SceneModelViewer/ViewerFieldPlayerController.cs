/*
 * Declares a FieldPlayerController subclass that adds no members of its own.
 */
using UnityEngine;

namespace SceneModelViewer
{
	public class ViewerFieldPlayerController : FieldPlayerController
	{
	}
}
