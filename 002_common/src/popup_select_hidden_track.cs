/*
 * Shows a two-choice concert popup from a server packet and reports the chosen hidden track id
 * back to the server. Show stores the two candidate ids and starts ShowSelectConcert. That
 * coroutine fills the text and portrait through SetConcertSelectInfo, plays the opening clip, then
 * shows each choice or its locked variant and attaches click handlers. Clicking an open choice
 * records its id and plays a pick clip before Cancel, while clicking a locked one shows a toast.
 * Close sends the recorded id, which stays -1 if no open choice was clicked.
 */
using GodLib;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class popup_select_hidden_track : popup_base
{
	private enum CONCERT_SELECT_TYPE
	{
		SELECT_CONCERT_BLOCK,
		MOVE_CONCERT_BLOCK,
		MAKE_TICKET,
		NONE_CONCERT,
		NONE_MAKE_TICKET
	}

	private Animation aniComp;

	/// <summary>
	/// Candidate ids copied from the packet: index 0 backs select_01 and index 1 backs select_02.
	/// The values pick the text keys and decide whether each slot is locked.
	/// </summary>
	private int[] hiddenTrackID = new int[2];

	/// <summary>
	/// Id sent on close; only the two open-choice handlers overwrite it.
	/// </summary>
	private int _selectHiddenTrackID = -1;

	public void Show(P_GC_ON_CONCERT packet)
	{
		base.Show();
		// Reset first so an id picked in an earlier round is not sent again if this round ends
		// without a pick.
		_selectHiddenTrackID = -1;
		hiddenTrackID[0] = packet._concertAbilityID[0];
		hiddenTrackID[1] = packet._concertAbilityID[1];
		// Must run before the coroutine starts, because the coroutine reads aniComp.
		InitComponent();
		StartCoroutine(ShowSelectConcert(packet.playerID));
	}

	private IEnumerator ShowSelectConcert(long playerID)
	{
		SetConcertSelectInfo(playerID);
		if (aniComp != null)
		{
			// Handlers are attached only after this clip, and SetConcertSelectInfo cleared them
			// beforehand, so clicks during the opening do nothing.
			yield return StartCoroutine(util.WaitAnimation(aniComp, "ingame_popup_concert_select_start"));
		}
		GameObject goSelect = util.Find(base.gameObject, "select_01");
		GameObject goSelectLock = util.Find(base.gameObject, "select_01_disable");
		if (goSelect != null)
		{
			// Slot one opens for ids below 3. For example, id 2 shows select_01 with
			// OnButtonSelect0, while id 3 shows select_01_disable, whose toast key is
			// concert_open_fail.
			if (hiddenTrackID[0] < 3)
			{
				goSelect.SetActive(true);
				if (goSelectLock != null)
				{
					goSelectLock.SetActive(false);
				}
				UIEventListener.Get(goSelect).onClick = OnButtonSelect0;
			}
			else
			{
				goSelect.SetActive(false);
				if (goSelectLock != null)
				{
					goSelectLock.SetActive(true);
					UIEventListener.Get(goSelectLock).onClick = OnButtonSelect0_Disable;
				}
			}
		}
		goSelect = util.Find(base.gameObject, "select_02");
		goSelectLock = util.Find(base.gameObject, "select_02_disable");
		if (goSelect != null)
		{
			// Slot two has a higher cutoff: ids up to 3 open it, and id 4 locks it with the toast
			// key concert_ticket_fail2.
			if (hiddenTrackID[1] < 4)
			{
				goSelect.SetActive(true);
				if (goSelectLock != null)
				{
					goSelectLock.SetActive(false);
				}
				UIEventListener.Get(goSelect).onClick = OnButtonSelect1;
			}
			else
			{
				goSelect.SetActive(false);
				if (goSelectLock != null)
				{
					goSelectLock.SetActive(true);
				}
				UIEventListener.Get(goSelectLock).onClick = OnButtonSelect1_Disable;
			}
		}
	}

	/// <summary>
	/// Both the open and the locked variant of each slot get the same text, so whichever one is
	/// activated later reads correctly. The key suffix is the id plus one, zero-padded to two
	/// digits: id 0 gives concert_select_title_01 and id 9 gives concert_select_title_10.
	/// </summary>
	private void SetConcertSelectInfo(long playerID)
	{
		string key = $"concert_select_title_{hiddenTrackID[0] + 1:00}";
		string key2 = $"concert_select_desc_{hiddenTrackID[0] + 1:00}";
		GameObject goSelect = util.Find(base.gameObject, "select_01");
		GameObject goSelectDisable = util.Find(base.gameObject, "select_01_disable");
		if (goSelect != null)
		{
			UILabel lblTitle = util.GetComponent<UILabel>(goSelect, "cd_title_01/cd01_title");
			UILabel lblDesc = util.GetComponent<UILabel>(goSelect, "select_01_info/laon_text_title");
			if (lblTitle != null)
			{
				lblTitle.text = StringManager.Instance().GetString(key);
			}
			if (lblDesc != null)
			{
				lblDesc.text = StringManager.Instance().GetString(key2);
			}
			// Cleared here; ShowSelectConcert reattaches a handler after the opening clip.
			UIEventListener.Get(goSelect).onClick = null;
		}
		if (goSelectDisable != null)
		{
			UILabel lblDisableTitle = util.GetComponent<UILabel>(goSelectDisable, "cd_title_01/cd01_title");
			UILabel lblDisableDesc = util.GetComponent<UILabel>(goSelectDisable, "select_01_info/laon_text_title");
			if (lblDisableTitle != null)
			{
				lblDisableTitle.text = StringManager.Instance().GetString(key);
			}
			if (lblDisableDesc != null)
			{
				lblDisableDesc.text = StringManager.Instance().GetString(key2);
			}
			UIEventListener.Get(goSelectDisable).onClick = null;
		}
		goSelect = util.Find(base.gameObject, "select_02");
		goSelectDisable = util.Find(base.gameObject, "select_02_disable");
		key = $"concert_select_title_{hiddenTrackID[1] + 1:00}";
		key2 = $"concert_select_desc_{hiddenTrackID[1] + 1:00}";
		if (goSelect != null)
		{
			UILabel lblTitle = util.GetComponent<UILabel>(goSelect, "cd_title_02/cd02_title");
			UILabel lblDesc = util.GetComponent<UILabel>(goSelect, "select_02_info/laon_text_title");
			if (lblTitle != null)
			{
				lblTitle.text = StringManager.Instance().GetString(key);
			}
			if (lblDesc != null)
			{
				lblDesc.text = StringManager.Instance().GetString(key2);
			}
			UIEventListener.Get(goSelect).onClick = null;
		}
		if (goSelectDisable != null)
		{
			UILabel lblDisableTitle = util.GetComponent<UILabel>(goSelectDisable, "cd_title_02/cd02_title");
			UILabel lblDisableDesc = util.GetComponent<UILabel>(goSelectDisable, "select_02_info/laon_text_title");
			if (lblDisableTitle != null)
			{
				lblDisableTitle.text = StringManager.Instance().GetString(key);
			}
			if (lblDisableDesc != null)
			{
				lblDisableDesc.text = StringManager.Instance().GetString(key2);
			}
			UIEventListener.Get(goSelectDisable).onClick = null;
		}
		// Both particle effects are textured with the large portrait of the character this player
		// has equipped; they are left unchanged if no player matches the id.
		ingame_main.Player player = _main.GetPlayer(playerID);
		if (player != null)
		{
			ITEM_CHARACTER characterInfo = DataManager.instance._itemCharacterMap[player.EquipInfo.character.iteminfo_char_ID];
			if (characterInfo != null)
			{
				Texture tex = ResourceManager.Load($"Sprite/icon_group/icon_character/{characterInfo.largeportraitName}") as Texture;
				GameObject goEffSelect1 = util.Find(base.gameObject, "eff_select_01");
				if (goEffSelect1 != null)
				{
					ParticleSystemRenderer effRenderer1 = util.GetComponent<ParticleSystemRenderer>(goEffSelect1, "char_153");
					if (effRenderer1 != null)
					{
						effRenderer1.material.mainTexture = tex;
					}
				}
				GameObject goEffSelect2 = util.Find(base.gameObject, "eff_select_02");
				if (goEffSelect2 != null)
				{
					ParticleSystemRenderer effRenderer2 = util.GetComponent<ParticleSystemRenderer>(goEffSelect2, "char_154");
					if (effRenderer2 != null)
					{
						effRenderer2.material.mainTexture = tex;
					}
				}
			}
		}
	}

	private void InitComponent()
	{
		aniComp = base.gameObject.GetComponent<Animation>();
	}

	private void OnButtonSelect0(GameObject btnObj)
	{
		_selectHiddenTrackID = hiddenTrackID[0];
		StartCoroutine(SelectHiddenTrackID(1));
	}

	private void OnButtonSelect1(GameObject btnObj)
	{
		_selectHiddenTrackID = hiddenTrackID[1];
		StartCoroutine(SelectHiddenTrackID(2));
	}

	private void OnButtonSelect0_Disable(GameObject btnObj)
	{
		PopupManager.ShowToastID(GetSelectDisabelString(hiddenTrackID[0]));
	}

	private void OnButtonSelect1_Disable(GameObject btnObj)
	{
		PopupManager.ShowToastID(GetSelectDisabelString(hiddenTrackID[1]));
	}

	/// <summary>
	/// Maps a locked id to a toast string key: 4 and 3 have their own keys, and any other value
	/// gives none_string.
	/// </summary>
	private string GetSelectDisabelString(int disableIndex)
	{
		MLog.Log("[GetSelectDisabelString] : " + disableIndex);
		switch (disableIndex)
		{
		case 4:
			return "concert_ticket_fail2";
		case 3:
			return "concert_open_fail";
		default:
			return "none_string";
		}
	}

	/// <summary>
	/// aniIndex 1 or 2 builds the clip name ingame_popup_concert_select_01 or _02. The handler
	/// stores the id before starting this, so the pick is already recorded when Cancel runs.
	/// </summary>
	private IEnumerator SelectHiddenTrackID(int aniIndex)
	{
		if (aniComp != null)
		{
			string aniName = $"ingame_popup_concert_select_0{aniIndex}";
			yield return StartCoroutine(util.WaitAnimation(aniComp, aniName));
		}
		Cancel();
	}

	/// <summary>
	/// Plays the out clip, runs the callback, restores the base UI, clears the current popup and
	/// hides this object. Sending _selectHiddenTrackID is the last step, after the callback.
	/// </summary>
	protected override IEnumerator Close(bool bOk)
	{
		IsShow = false;
		StopCoroutine("CheckTime");
		StopCoroutine("HideShowMapDesc");
		yield return StartCoroutine(util.WaitAnimation(base.gameObject.GetComponent<Animation>(), "common_popup_out"));
		if (_callBackFunc != null)
		{
			_callBackFunc(bOk);
		}
		_main.ActiveBaseUI(true);
		_main.InGamePopupManager.ResetCurPopup();
		base.gameObject.SetActive(false);
		NetworkProcess.Instance().Send_CG_SELECT_HIDDEN(_selectHiddenTrackID);
	}
}
