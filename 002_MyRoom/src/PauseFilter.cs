/*
 * Pause overlay driven by the SELECT pad button. Update toggles Visible, which shows or hides a
 * label, backdrop and collider through Active, and may set UIManager.MainUIVisible to the
 * opposite. A click only requests hiding, and Update applies it later.
 */
using UnityEngine;

//=======================================================================
[System.Serializable]
public class PauseFilter : MonoBehaviour
{

	//-------------------------------------------------------------
	static private PauseFilter	inst	= null;
	/// <summary>
	/// Awake sets this reference to null.
	/// </summary>
	static public  PauseFilter	instance{ get{ return inst; } }

	//-------------------------------------------------------------
	bool visible;
	public bool			Visible{ 
		get{ return visible; }
		set{
			visible = value;
			if( false == this.ignore_enable_mainUI ){
				// Hiding while the main UI is already hidden records that in already_disabled;
				// showing always clears it.
				this.already_disabled = ( false == value && false == UIManager.MainUIVisible );	// 暗闇発生中のPAUSE釦disable…を暗黙で学習させる
			}
			Active = value;
		}
	}

	//-------------------------------------------------------------
	bool	already_disabled = false;
	bool	Active{ 
		set{ 
			this.objLabel.SetActive( value ); 
			this.objBack .SetActive( value ); 
			this.box_col.enabled = value;
			if( false == this.ignore_enable_mainUI ){
				// When hiding, value is false, so the main UI is always shown again here.
				if( false == this.already_disabled || false == value ){
					UIManager.MainUIVisible = !value;
				}
			}
			if( value ){
				this.already_disabled = false;
			}
		}
	}

	//-------------------------------------------------------------
	public static bool isPause{
		get{
			// False when no instance exists, so callers need no null check.
			return null != instance && instance.Visible;
		}
	}

	//-------------------------------------------------------------
	GameObject	objLabel;
	GameObject	objBack;
	UILabel		label;
	BoxCollider	box_col;

	bool b_req_hide = false;
	//-------------------------------------------------------------
	void Awake()
	{
		// Instance初期化
		inst = null;
		Destroy( this.gameObject );
	}

	//-------------------------------------------------------------
	bool ignore_enable_mainUI = true;

	//-------------------------------------------------------------
	Color	txt_color = Color.white;
	float	labelScale = 50f;
	void Update(){
		float a = 0f;
		if( PadInput.GetButtonDown(PadInput.Axes.SELECT) ){
			// Toggles from isPause rather than the field, so with a null instance this always sets
			// Visible to true.
			Visible = !isPause;
		}

		if( null != label && label.enabled ){
			// PingPong(Time.time, 2) runs from 0 to 2 and back every 4 seconds and is used as the
			// label's alpha.
			a = Mathf.PingPong( Time.time, 2f );
			label.color = new Color( txt_color.r, txt_color.g, txt_color.b, a );

			if( b_req_hide ){
				this.Visible = false;
				this.b_req_hide = false;
			}
		}
	}

	//----------------------------------------------------
	public void	OnClick(){
		// Only flags the request; Update hides the overlay on a frame where the label is enabled.
		this.b_req_hide = true;
	}
}

//=======================================================================
// End of Script
//=======================================================================
