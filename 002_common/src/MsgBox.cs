/*
 * Shows popup prefabs under "UI Root/Camera" and routes their button clicks back to callers. The
 * static Show and Close methods find or add a MsgBox on a parent object, and ShowSimpleMsg uses a
 * shared "MainMessage" object. ShowMsg wires every button to OnClickBtn, which maps the button
 * name to a _MSG value and passes it to the callback stored for that popup in _delegateList.
 * CloseMsg removes that entry, plays the "popup_out" animation and then destroys the popup.
 */
using GodLib;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MsgBox : MonoBehaviour
{
	public enum MSGTYPE
	{
		NONE = 0,
		TITLE_YES_NO,
		TITLE_YES,
		YES_NO,
		YES,
		NOTIFY,
		MAX
	}

	public enum MSGSIZE
	{
		SIZE_L,
		SIZE_M,
		SIZE_S
	}

	public enum _MSG
	{
		CLOSE,
		YES,
		NO
	}

	/// <summary>
	/// popupObj is the popup instance that was clicked, so one callback can serve several popups.
	/// </summary>
	public delegate void MsgDelegate(GameObject popupObj, MsgBox._MSG msg);

	private Dictionary<GameObject, MsgBox.MsgDelegate> _delegateList = new Dictionary<GameObject, MsgBox.MsgDelegate>();

	/// <summary>
	/// Builds the prefab path from the size letter and the type number: YES_NO (3) with SIZE_M
	/// gives "UI_Prefab/Common_popup/popup_M_Type03".
	/// </summary>
	public string GetMsgName(MsgBox.MSGTYPE popup, MsgBox.MSGSIZE popupSize)
	{
		MsgBox.MSGSIZE size = popupSize;
		if (size != MsgBox.MSGSIZE.SIZE_L)
		{
			if (size != MsgBox.MSGSIZE.SIZE_M)
			{
				if (size == MsgBox.MSGSIZE.SIZE_S)
				{
					return string.Format("UI_Prefab/Common_popup/popup_S_Type0{0}", (int)popup);
				}
			}
			else
			{
				return string.Format("UI_Prefab/Common_popup/popup_M_Type0{0}", (int)popup);
			}
		}
		else
		{
			return string.Format("UI_Prefab/Common_popup/popup_L_Type0{0}", (int)popup);
		}
		// Any other size value yields an empty path.
		return string.Empty;
	}

	public static GameObject Show(GameObject parent, MsgBox.MSGTYPE popup, MsgBox.MSGSIZE popupSize, string title, string msg, MsgBox.MsgDelegate callBack, bool isLock)
	{
		MsgBox msgBox = parent.GetComponent<MsgBox>();
		if (null == msgBox)
		{
			msgBox = parent.AddComponent<MsgBox>();
		}
		return msgBox.ShowMsg(popup, popupSize, title, msg, callBack, isLock);
	}

	public static GameObject ShowSimpleMsg(MsgBox.MSGTYPE popup, MsgBox.MSGSIZE popupSize, string title, string msg, MsgBox.MsgDelegate callBack)
	{
		GameObject goMainMessage = GameObject.Find("MainMessage");
		if (null == goMainMessage)
		{
			goMainMessage = new GameObject("MainMessage");
			goMainMessage.AddComponent(typeof(MsgBox));
		}
		// Popups shown this way are always locked (modal).
		return MsgBox.Show(goMainMessage, popup, popupSize, title, msg, callBack, true);
	}

	public static void Close(GameObject parent, GameObject popupObj)
	{
		MsgBox msgBox = parent.GetComponent<MsgBox>();
		if (null == msgBox)
		{
			msgBox = parent.AddComponent<MsgBox>();
		}
		msgBox.CloseMsg(popupObj);
	}

	private GameObject ShowMsg(MsgBox.MSGTYPE popup, MsgBox.MSGSIZE popupSize, string title, string msg, MsgBox.MsgDelegate callBack, bool isLock)
	{
		string msgName = this.GetMsgName(popup, popupSize);
		GameObject goCamera = GameObject.Find("UI Root").transform.Find("Camera").gameObject;
		GameObject original = ResourceManager.Load(msgName) as GameObject;
		GameObject goMsgBox = NGUITools.AddChild(goCamera, original);
		NGUITools.AddWidgetCollider(goMsgBox);
		if (isLock)
		{
			// A collider of 10000 by 10000 catches clicks across the whole screen, and the dim
			// sprite at alpha 0.6 darkens everything behind the popup.
			BoxCollider boxCollider = goMsgBox.GetComponent<BoxCollider>();
			boxCollider.center = new Vector3(0f, 0f, 0f);
			boxCollider.size = new Vector3(10000f, 10000f, 0f);
			UIAtlas atlas = ResourceManager.Load("UI/Atlas/CommonAtlas", typeof(UIAtlas)) as UIAtlas;
			UISprite sprDim = NGUITools.AddSprite(goMsgBox, atlas, "frame_blackBox_alpha", 2147483647);
			sprDim.width = 10000;
			sprDim.height = 10000;
			sprDim.depth = 0;
			sprDim.alpha = 0.6f;
		}
		// The high panel depth draws the popup above other panels.
		goMsgBox.GetComponent<UIPanel>().depth = 100000;
		// Passing true includes inactive buttons, so buttons enabled later also report clicks.
		UIButton[] componentsInChildren = goMsgBox.GetComponentsInChildren<UIButton>(true);
		IEnumerator buttonEnumerator = componentsInChildren.GetEnumerator();
		while (buttonEnumerator.MoveNext())
		{
			UIButton o = buttonEnumerator.Current as UIButton;
			EventDelegate eventDelegate = new EventDelegate();
			// OnClickBtn is bound by name and given the popup and the clicked button as its two
			// parameters.
			eventDelegate.Set(this, "OnClickBtn");
			eventDelegate.parameters[0] = util.MakeParameter(goMsgBox, typeof(GameObject));
			eventDelegate.parameters[1] = util.MakeParameter(o, typeof(UIButton));
			o.onClick.Add(eventDelegate);
		}
		goMsgBox.GetComponent<Animation>().Play("popup_in");
		if (!this._delegateList.ContainsKey(goMsgBox))
		{
			this._delegateList.Add(goMsgBox, callBack);
		}
		this.SetTitle(goMsgBox, title);
		this.SetMsg(goMsgBox, msg);
		return goMsgBox;
	}

	private void SetTitle(GameObject obj, string title)
	{
		Transform trTitle = obj.transform.Find("txt_title");
		if (null != trTitle)
		{
			trTitle.GetComponent<UILabel>().text = title;
		}
	}

	private void SetMsg(GameObject obj, string msg)
	{
		Transform trBody = obj.transform.Find("txt_body");
		if (null != trBody)
		{
			trBody.GetComponent<UILabel>().text = msg;
		}
	}

	public void CloseMsg(GameObject popupObj)
	{
		if (this._delegateList.ContainsKey(popupObj))
		{
			this._delegateList.Remove(popupObj);
		}
		base.StartCoroutine(this.DestroyCloseMsg(popupObj));
	}

	private IEnumerator DestroyCloseMsg(GameObject popupObj)
	{
		yield return base.StartCoroutine(util.WaitAnimation(popupObj.GetComponent<Animation>(), "popup_out", null));
		UnityEngine.Object.Destroy(popupObj);
	}

	private void OnClickBtn(GameObject obj, UIButton btn)
	{
		// A GameObject's ToString contains its name, so buttons are matched by substring; the
		// checks run in order, and any other button is ignored.
		if (btn.gameObject.ToString().Contains("btn_close"))
		{
			this.SendPopupMsg(obj, MsgBox._MSG.CLOSE);
		}
		else if (btn.gameObject.ToString().Contains("btn_ok"))
		{
			this.SendPopupMsg(obj, MsgBox._MSG.YES);
		}
		else if (btn.gameObject.ToString().Contains("btn_cancel"))
		{
			this.SendPopupMsg(obj, MsgBox._MSG.NO);
		}
	}

	private void SendPopupMsg(GameObject obj, MsgBox._MSG msg)
	{
		if (this._delegateList.ContainsKey(obj))
		{
			// With a callback, closing is left to the callback; without one, the popup closes on
			// any recognised button.
			if (this._delegateList[obj] != null)
			{
				this._delegateList[obj](obj, msg);
			}
			else
			{
				this.CloseMsg(obj);
			}
		}
		else
		{
			this.CloseMsg(obj);
		}
	}
}
