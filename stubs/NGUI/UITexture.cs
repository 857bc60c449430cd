// Stands in for NGUI's UITexture: a widget that draws one whole texture (held by UIWidget.mainTexture).
using UnityEngine;

public class UITexture : UIWidget
{
}
