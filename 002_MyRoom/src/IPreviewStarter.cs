/*
 * Starts a preview in a ModelViewer and passes the resulting GameObject to a callback.
 */
using System;
using UnityEngine;

public interface IPreviewStarter
{
	void PreviewStart(Action<GameObject> dst, ModelViewer viewer);
}
