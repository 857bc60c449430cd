/*
 * Single method that takes a GameObject callback and a FurnitureViewer.
 */
using UnityEngine;
using System;

namespace UGUI
{
    //-----<<インターフェース>>-----
    public interface IPreviewStarter
    {
        void PreviewStart(Action<GameObject> dst, FurnitureViewer viewer);
    }
}
