// Stand-in for NGUI (not NGUI's code): UIToggle, UIToggledObjects, UIProgressBar, UISlider, UIScrollBar and UIInput.
// Written from the game's calls. Each control keeps its value and runs its delegates when the value changes.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A check box; toggles of the same non-zero group turn each other off.</summary>
public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> list = new List<UIToggle>();

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive;
	bool mStarted;

	/// <summary>Before Start, setting the value sets the starting state (without running onChange).</summary>
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else Set(value, true);
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive, false);
	}

	void OnClick()
	{
		if (enabled && (group == 0 || !value)) value = !value;
	}

	public void Set(bool state, bool notify = true)
	{
		if (!mStarted)
		{
			mStarted = true;
			mIsActive = !state;
		}
		if (mIsActive == state) return;
		mIsActive = state;
		if (state && group != 0)
		{
			foreach (UIToggle t in list.ToArray())
				if (t != this && t != null && t.group == group && t.value) t.Set(false, notify);
		}
		if (notify) EventDelegate.Execute(onChange);
	}
}

/// <summary>Shows the activate objects and hides the deactivate ones while the toggle on its object is on.</summary>
public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();
	public List<GameObject> deactivate = new List<GameObject>();

	void Awake()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
	}

	public void Toggle()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle == null || !enabled) return;
		bool val = toggle.value;
		foreach (GameObject go in activate) NGUITools.SetActive(go, val);
		foreach (GameObject go in deactivate) NGUITools.SetActive(go, !val);
	}
}

/// <summary>A bar with a value from 0 to 1; a filled foreground sprite shows the value.</summary>
public class UIProgressBar : MonoBehaviour
{
	public Transform thumb;
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { Set(value, true); }
	}

	/// <summary>Alpha of the bar's widgets.</summary>
	public float alpha
	{
		get
		{
			if (foregroundWidget != null) return foregroundWidget.alpha;
			return backgroundWidget != null ? backgroundWidget.alpha : 1f;
		}
		set
		{
			if (foregroundWidget != null) foregroundWidget.alpha = value;
			if (backgroundWidget != null) backgroundWidget.alpha = value;
		}
	}

	public void Set(float val, bool notify)
	{
		val = Mathf.Clamp01(val);
		if (mValue == val) return;
		mValue = val;
		ForceUpdate();
		if (notify) EventDelegate.Execute(onChange);
	}

	public virtual void ForceUpdate()
	{
		UIBasicSprite sp = foregroundWidget as UIBasicSprite;
		if (sp != null && sp.type == UIBasicSprite.Type.Filled) sp.fillAmount = mValue;
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }

/// <summary>A text field: keeps its value (cut to characterLimit), shows it on its label and runs onChange;
/// Submit stands in for the return key and runs onSubmit.</summary>
public class UIInput : MonoBehaviour
{
	public UILabel label;
	public int characterLimit;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";
	static UIInput mSelection;

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			EventDelegate.Execute(onChange);
		}
	}

	/// <summary>Text the label shows while the value is empty.</summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	public bool isSelected
	{
		get { return mSelection == this; }
		set
		{
			if (value) mSelection = this;
			else if (mSelection == this) mSelection = null;
		}
	}

	void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}

	void OnClick() { isSelected = true; }

	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}
}
