/*
 * Pages through three account guide images with matching tip texts, wrapping at both ends.
 * `OnEnable` resets to the first page and plays the opening animation each time the object is
 * shown. Closing waits for the exit animation and then destroys the object. Confirming first
 * records a preference flag, sends a log message, disables UI camera input and logs out, then
 * closes.
 */
using System.Collections;
using UnityEngine;

public class POPUP_other_account : MonoBehaviour
{
	private UISprite _uiSpriteGuide;

	private UILabel _uiLabelGuide;

	private int _index;

	private Animation _aniComp;

	/// <summary>
	/// Holds the sprite names `account_guide_img_01` to `_03`, built in `Awake`. It is indexed by
	/// `_index`, which stays in 0..2.
	/// </summary>
	private string[] _str2D = new string[3];

	private void Awake()
	{
		_aniComp = GetComponent<Animation>();
		_uiSpriteGuide = util.GetComponent<UISprite>(base.gameObject, "img_tip");
		_uiLabelGuide = util.GetComponent<UILabel>(base.gameObject, "label_box/Label");
		for (int i = 0; i < 3; i++)
		{
			_str2D[i] = $"account_guide_img_0{i + 1}";
		}
		UIEventListener.Get(util.Find(base.gameObject, "btn_close")).onClick = OnButton_btn_close;
		UIEventListener.Get(util.Find(base.gameObject, "btn_prev")).onClick = OnButton_btn_prev;
		UIEventListener.Get(util.Find(base.gameObject, "btn_next")).onClick = OnButton_btn_next;
		UIEventListener.Get(util.Find(base.gameObject, "btn_ok")).onClick = OnButton_btn_ok;
	}

	private void OnEnable()
	{
		_index = 0;
		_uiSpriteGuide.spriteName = _str2D[_index];
		_uiLabelGuide.text = StringManager.Instance().GetString("Account_tip1");
		_aniComp.Play("common_popup_in");
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	private void OnButton_btn_close(GameObject go)
	{
		StartCoroutine(Close());
	}

	private IEnumerator Close()
	{
		yield return util.WaitAnimation(_aniComp, "common_popup_out");
		Object.DestroyImmediate(base.gameObject);
	}

	public void OnButton_btn_prev(GameObject btnobj)
	{
		// Wraps backward: from index 0 it moves to 2 and shows `Account_tip3`; otherwise it
		// decrements.
		_uiSpriteGuide.spriteName = _str2D[(_index == 0) ? (_index = 2) : (_index -= 1)];
		_uiLabelGuide.text = StringManager.Instance().GetString($"Account_tip{_index + 1}");
	}

	private void OnButton_btn_next(GameObject btnobj)
	{
		// Wraps forward: from index 2 it moves back to 0 and shows `Account_tip1`; otherwise it
		// increments.
		_uiSpriteGuide.spriteName = _str2D[(_index == 2) ? (_index = 0) : (_index += 1)];
		_uiLabelGuide.text = StringManager.Instance().GetString($"Account_tip{_index + 1}");
	}

	public void OnButton_btn_ok(GameObject btnobj)
	{
		PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
		NetworkProcess.Instance().Send_CG_LOG_OTHER_LOGIN();
		GameGlobal.Instance().SetActiveUICameraInput(false);
		DradevoController.instance.Logout();
		// Passes null because the close handler does not use its argument.
		OnButton_btn_close(null);
	}
}
