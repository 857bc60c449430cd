// Stands in for NGUI's UIInput: an input field that holds its text, shows it (or the default text)
// on its label and reports a submit.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum KeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress,
	}

	public delegate void OnSubmit(string inputString);

	public static UIInput current;

	public UILabel label;
	public int maxChars = 0;
	public KeyboardType type = KeyboardType.Default;
	public Color activeColor = Color.white;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	public OnSubmit onSubmit;

	/// Whether the field has the input focus, so that typing goes to it.
	public bool selected { get; set; }

	string mText = string.Empty;
	string mDefaultText = string.Empty;
	bool mDoInit = true;

	/// The typed text; the label shows the default text while it is empty.
	public string text
	{
		get { Init(); return mText; }
		set
		{
			Init();
			mText = value ?? string.Empty;
			// typed text stops at maxChars, as the engine's text field takes no more letters
			if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
			UpdateLabel();
		}
	}

	public string defaultText
	{
		get { Init(); return mDefaultText; }
		set
		{
			Init();
			mDefaultText = value ?? string.Empty;
			UpdateLabel();
		}
	}

	void Start()
	{
		Init();
	}

	/// The first use takes the label (from the children when none is set) and the text it shows as the default text.
	void Init()
	{
		if (!mDoInit) return;
		mDoInit = false;
		if (label == null) label = GetComponentInChildren<UILabel>();
		if (label != null) mDefaultText = label.text;
	}

	void UpdateLabel()
	{
		if (label == null) return;
		bool empty = string.IsNullOrEmpty(mText);
		label.supportEncoding = false;
		label.text = empty ? mDefaultText : mText;
		if (!empty) label.color = activeColor;
	}

	/// Hands the text to onSubmit and to the receiver's function (the field's own object where none is set), as pressing return does.
	public void Submit()
	{
		Init();
		current = this;
		if (onSubmit != null) onSubmit(mText);
		if (eventReceiver == null) eventReceiver = gameObject;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
		{
			eventReceiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
		}
		current = null;
	}
}
