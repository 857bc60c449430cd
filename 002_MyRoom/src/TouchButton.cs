/*
 * Draws a screen-space touch button and turns touches inside its circular area, or a named input
 * button, into pressed, hold and released states. Start converts the layout values into a screen
 * rectangle and a hit center. The caller polls OnUpdate each frame to refresh the state flags that
 * the getters return. OnGUI paints the button with optional charge and cool-down gauges set
 * through SetChargeTime and SetCoolTime. Finger claims are shared through TouchManager, so a
 * finger already claimed elsewhere is not taken as a new press here.
 */
using UnityEngine;

public class TouchButton : MonoBehaviour {
	public GameConstants.Align horizontalAlinment;	// ハードウェア ボタンの左右上下のアライメント設定
	public GameConstants.Align verticalAlignment;
	
	/// <summary>
	/// Layout values are in units of a 720-pixel-high screen; Start scales them by Screen.height /
	/// 720 on both axes.
	/// </summary>
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;
	
	public string keyName = string.Empty;
	
	public Texture btnTexture;
	public Texture coolTexture;
	public Texture chargeTexture;
	static private Color col_def = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	
	private bool visible = true;
	private Rect btnTextureRect;
	private Rect scRect;
	private Vector2 touchCenterPos;
	
	private bool isPressed = false;
	private bool isReleased = false;	// true only once when released
	private bool isHold = false;
	
	private int touchFingerId = -1;
	public float touchStartTime = 0.0f;
	private float touchedTime = 0.0f;
	
	private float coolStartTime = 0.0f;
	private float coolEndTime = 0.0f;
	
	private float chargeStartTime = 0.0f;
	private float chargeEndTime = 0.0f;
	
	public const int VERTICAL_RESOLUTION_BASE = 720;
	
	/// <summary>
	/// Hiding also disables the component, so OnUpdate returns -1 while the button is hidden.
	/// </summary>
	public bool Visible {
		set {
			visible = value;
			enabled = visible;
		}
	}
	
	static private bool screenRectInitialized = false;
	static private Rect screenRect;
	static public Rect ScreenRect {
		get {
            if(!screenRectInitialized) {
                screenRect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
                screenRectInitialized = true;
            }
			return screenRect;
		}
	}
	
	void Start() {
		int ns;
		int ne;
		{
			// ns is the screen width in 720-high base units, so dividing by it scales by height
			// alone. At 1920x1080, ns is 1280, and a width of 100 becomes 100 * 1920 / 1280 = 150
			// pixels, the same factor of 1.5 used for height.
			ns = Screen.width * VERTICAL_RESOLUTION_BASE / Screen.height;
			ne = VERTICAL_RESOLUTION_BASE;
		}
		int ctrlWidth = width * Screen.width / ns;
		int ctrlHeight = height * Screen.height / ne;

		int posX = x * Screen.width / ns;
		// With Right or Bottom alignment, x and y are offsets from the right or bottom edge, so
		// negative values keep the button on screen; Center ignores the offset.
		if(horizontalAlinment == GameConstants.Align.Right) {
			posX = Screen.width + posX;
		}
		else if(horizontalAlinment == GameConstants.Align.Center) {
			posX = (Screen.width - ctrlWidth) / 2;
		}
		
		int posY = y * Screen.height / ne;
		if(verticalAlignment == GameConstants.Align.Bottom) {
			posY = Screen.height + posY;
		}
		else if(verticalAlignment == GameConstants.Align.Center) {
			posY = (Screen.height - ctrlHeight) / 2;
		}

		scRect = new Rect(posX, posY, ctrlWidth, ctrlHeight);
		btnTextureRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
		// Touch positions have a bottom-left origin while GUI rectangles start at the top-left, so
		// the center's y is flipped.
		touchCenterPos = new Vector2(posX + ctrlWidth / 2, Screen.height - (posY + ctrlHeight / 2));
	}

	/// <summary>
	/// Returns the finger id driving the button this frame, or -1. The flags are reset and
	/// recomputed on each call, so call it once per frame before reading IsPressed, IsHold or
	/// IsReleased.
	/// </summary>
	public int OnUpdate() {
		if(!this.enabled)	// 不活性状態
		{
			return -1;
		}
		
		int pressedFingerId = -1;
		int releasedFingerId = -1;
		int holdFingerId = -1;
		for(int n = 0; n < Input.touchCount; n++) {
			Touch touch = Input.GetTouch(n);
			
			// The hit area is a circle centered on the button whose radius is half the control
			// width, whatever the height.
			if(Vector2.Distance(touch.position, touchCenterPos) >= scRect.width / 2.0f) {
				continue;
			}
			
			if(touch.phase == TouchPhase.Began) {
				// A new touch counts only if no button has already claimed that finger in
				// TouchManager.
				if(!TouchManager.ContainsFingerId(touch.fingerId)) {
					pressedFingerId = touch.fingerId;
				}
			}
			else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				if(touch.fingerId == touchFingerId) {
					releasedFingerId = touch.fingerId;
				}
			}
			else if(touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved) {
				if(touch.fingerId == touchFingerId) {
					holdFingerId = touch.fingerId;
				}
			}
		}
		
		isPressed = false;
		isReleased = false;
		isHold = false;
		
		bool isActive = releasedFingerId >= 0 || pressedFingerId >= 0 || holdFingerId >= 0;
		
		// Release fires when the tracked finger ends, when it leaves the circle or disappears
		// while still tracked, or when the named key goes up; the finger's claim is dropped in
		// each case.
		if(releasedFingerId >= 0 || (!isActive && touchFingerId >= 0) || Input.GetButtonUp(keyName)) {
			isReleased = true;
			TouchManager.RemoveUsedFingerId(touchFingerId);
			touchFingerId = releasedFingerId;
			isActive = true;
		}
		
		if(pressedFingerId >= 0 || Input.GetButtonDown(keyName)) {
			isPressed = true;
			// Moves the claim from the old finger to the new one so that each press holds a single
			// entry in TouchManager.
			if(touchFingerId != pressedFingerId) {
				if(touchFingerId >= 0) {
					TouchManager.RemoveUsedFingerId(touchFingerId);
				}
				TouchManager.AddUsedFingerId(pressedFingerId);
			}
			touchFingerId = pressedFingerId;
			
			touchStartTime = Time.time;
			isActive = true;
		}
		
		if(holdFingerId >= 0 || Input.GetButton(keyName)) {
			isHold = true;
			isActive = true;
		}
		
		// Time since the last press, refreshed while held and on release; otherwise it keeps its
		// last value.
		if(isHold || isReleased) {
			touchedTime = Time.time - touchStartTime;
		}
		
		if(isActive) {
			return touchFingerId;
		}
		
		TouchManager.RemoveUsedFingerId(touchFingerId);
		touchFingerId = -1;
		return -1;
	}

	public bool IsPressed() {
		return isPressed;
	}
	
	public bool IsReleased() {
		return isReleased;
	}
	
	public bool IsHold() {
		return isHold;
	}
	
	public int GetTouchFingerId() {
		return touchFingerId;
	}
	
	public float GetTouchedTime() {
		return touchedTime;
	}

	public void SetCoolTime(float stime, float etime) {
		coolStartTime = stime;
		coolEndTime = etime;
	}
	
	public void SetChargeTime(float stime, float etime) {
		chargeStartTime = stime;
		chargeEndTime = etime;
	}

/// <summary>
/// Drawing happens only in the Repaint event; the gauges are drawn first so the button texture lies
/// over them.
/// </summary>
void OnGUI()
{
    if (visible)
    {
        EventType type = Event.current.type;

        Rect inner=new Rect();
        Rect outer=new Rect();
        Color col;

        switch (type) {
            case EventType.Repaint:
                if (Time.time < chargeEndTime && chargeTexture != null){
                    // 0.0fの場合集計時間がおかしくなるので弾く
                    float tickChargeTime = 0.0f;
                    if(chargeEndTime - chargeStartTime < 0.001f) {
                        tickChargeTime = 1.0f;
                    } else {
                        // This is the fraction of the charge that has elapsed. For a charge from
                        // 10 s to 12 s at time 11 s, it is 0.5, so on a 100-pixel button the gauge
                        // is 50 pixels high, starts 50 pixels below the top and grows upward.
                        tickChargeTime = (Time.time-chargeStartTime)/(chargeEndTime-chargeStartTime);
                    }

                    int cheight= (int) (scRect.height*tickChargeTime);
                    int upheight = (int) scRect.height - cheight;

                    inner = new Rect(0, 0, 1, tickChargeTime);
                    outer = new Rect(scRect.x, scRect.y + upheight, scRect.width ,cheight);

                    Graphics.DrawTexture(outer, chargeTexture, inner, 0, 0, 0, 0, col_def);
                }

                // Fills from the bottom upward like the charge gauge, using the cool-down span.
                if (Time.time < coolEndTime && coolTexture != null){
                    float tickCoolTime = (Time.time-coolStartTime)/(coolEndTime-coolStartTime);

                    int cheight= (int) (scRect.height*tickCoolTime);
                    int upheight = (int) scRect.height - cheight;

                    inner = new Rect(0 , 0, 1, tickCoolTime);
                    outer = new Rect(scRect.x, scRect.y + upheight, scRect.width, cheight);

                    Graphics.DrawTexture(outer, coolTexture, inner, 0, 0, 0, 0, col_def);
                }

                // The button is drawn at alpha 0.2 while either the charge or the cool-down is
                // still running.
                float alpha = 1.0f;
                if (Time.time < coolEndTime || Time.time < chargeEndTime){
                    alpha = 0.2f;
                }
                col = new Color(0.5f, 0.5f, 0.5f, alpha);
                Graphics.DrawTexture(scRect, btnTexture, btnTextureRect, 0, 0, 0, 0, col);
                break;
        }
    }
}

}
