// Stands in for NGUI's UIFilledSprite: a sprite drawn only up to its fillAmount (held by UISprite).
using UnityEngine;

public class UIFilledSprite : UISprite
{
}
