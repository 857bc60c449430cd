using UnityEngine;

/// <summary>
/// ミニマップの画像. マップの "_MiniMap" の子に付いていて、ミニマップはその画像を表示する.
/// </summary>
public class MiniMapTexture : MonoBehaviour
{
	public Texture m_Texture;
}
