/*
 * Large skill-card popup: Initialize instantiates the SKILLCARD_LARGE_LIST prefab under the pivot
 * and wires the move and close paths, after which Set fills the card and positions the pivot.
 * Closing runs an optional callback from SetCb, plays the out sound and animation, then closes
 * through PopupManager. The move button instead destroys every popup and opens the skill scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GodLib;
public class POPUP_common_popup_skill_large : POPUP_Base
{
	private ITEM_skillcard_large_list _skillLargeDetailInfo;
	private GameObject	_goPivot;
	private GameObject _goBtnMove;
	private bool _closing;
	private System.Action _cb;

	public POPUP_common_popup_skill_large()
	{

	}

	void InitComponent()
	{
		GameObject slot_obj = ResourceManager.Load("Prefab/SKILLCARD_LARGE_LIST") as GameObject;

		_goPivot = util.Find(gameObject, "pivot");
		GameObject parent_group = util.Find(gameObject, "pivot/scale/slot");
		GameObject slot_instance = ResourceManager.Instantiate(slot_obj, parent_group.transform, parent_group.layer);
		_skillLargeDetailInfo = slot_instance.AddComponent<ITEM_skillcard_large_list>();

		_goBtnMove = util.Find(gameObject, "pivot/btn_move");
		_goBtnMove.SetActive(false);
		UIEventListener.Get(_goBtnMove).onClick = OnButton_btn_move;

		_cbClickBackBoard = OnButton_btn_close;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	public override void Initialize()
	{
		base.Initialize();
		InitComponent();
	}

	/// <summary>
	/// Needs Initialize to have run, since it uses the slot and button made there; a null goPivot
	/// puts the card at world origin.
	/// </summary>
	public void Set(GameObject goPivot, SkillCard skillCard, bool showChangeSceneBtn = false)
	{
		_goBtnMove.SetActive(showChangeSceneBtn);
		util.PlayPopupInSound();
		_skillLargeDetailInfo.Initialize(skillCard);
		_goPivot.transform.position = goPivot != null ? goPivot.transform.position : Vector3.zero;
	}

	public void SetCb(System.Action cb)
	{
		_cb = cb;
	}

	IEnumerator CoClose()
	{
		yield return StartCoroutine(util.WaitAnimation(_goPivot.GetComponent<Animation>(), "common_popup_out"));
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

	private void OnButton_btn_close(GameObject go)
	{
		// _closing is only ever set to true, so the back key, board clicks and repeats during the
		// out animation return here without running _cb again.
		if(_closing)
		{
			return;
		}

		if(_cb != null)
		{
			_cb();
		}

		util.PlayPopupOutSound();
		_closing = true;
		StartCoroutine(CoClose());
	}

	private void OnButton_btn_move(GameObject btn_obj)
	{
		GUIManager.Instance.DestroyAllPopup();
		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SKILL);
	}
}
