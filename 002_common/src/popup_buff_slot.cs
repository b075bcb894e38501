/*
 * Runs a buff-slot result popup in two calls. Show sets the group icon from the slot data, keeps
 * the target lists and starts the spinning placeholder sprite. ShowResult then starts a coroutine
 * that names the first target player, shuffles random block sprites for about two seconds, settles
 * on the result sprite, waits two more seconds and closes. Show must run before ShowResult,
 * because SetResult reads the stored target lists. The cancel path and SetResult end with the same
 * steps: out animation, base UI back on, current popup reset, object deactivated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class popup_buff_slot : popup_base
{
	private List<int> _targetBlockList = new List<int>();
	private List<long> _targetPlayerList = new List<long>();

	void Awake()
	{
		// The child named betting_button_on is used as the cancel button, and a click on it goes
		// to the base Cancel.
		GameObject cancels = util.FindChildRecursive(transform, "betting_button_on", false).gameObject;
		UIEventListener.Get(cancels).onClick = OnButton_btn_active_buffBlock;
	}

	void OnButton_btn_active_buffBlock(GameObject btnObj)
	{
		Cancel();
	}

	protected override IEnumerator Close(bool useBetting)
	{
		yield return StartCoroutine(util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "common_popup_out"));

		IsShow = false;
		_main.ActiveBaseUI(true);
		_main.InGamePopupManager.ResetCurPopup();

		this.gameObject.SetActive(false);
	}

	public void Show(int resultIndex, List<int> targetBlockList, List<long> targetPlayerList)
	{
		base.Show();
		_main.UIBlackBox.SetActive(false);

		MAP_BUFF_SLOT_DATA data = DataManager.instance.GetBuffSlotData(resultIndex);
		// These assignments keep the caller's list objects rather than copies, so later changes to
		// those lists show up in SetResult.
		_targetBlockList = targetBlockList;
		_targetPlayerList = targetPlayerList;

		string resName = string.Empty;

		// Only groups 1 to 4 choose an info icon for the "who" texture.
		if (data._group == 1)
		{
			resName = "common_icon_info_community";
		}
		if (data._group == 2)
		{
			resName = "common_icon_info_goods_gacha";
		}
		if (data._group == 3)
		{
			resName = "common_icon_info_character";
		}
		if (data._group == 4)
		{
			resName = "common_ico_info_exchange_item";
		}

		UITexture uiTexture = util.GetComponent<UITexture>(gameObject, "who/button_left");
		uiTexture.mainTexture = ResourceManager.Load(string.Format("Sprite/icon_group/icon_info/{0}", resName))
							as Texture;

		UISprite uiSprite = util.GetComponent<UISprite>(gameObject, "what/button_left");
		uiSprite.spriteName = "game_01";
		TweenRotation360 tweenRotation = util.GetComponent<TweenRotation360>(gameObject, "what/button_left");
		// The rotation tween restarts from its beginning each time Show runs, so the placeholder
		// spins until SetResult stops it.
		tweenRotation.ResetToBeginning();
		tweenRotation.enabled = true;
	}

	public void ShowResult(int resultIndex)
	{
		StartCoroutine(SetResult(resultIndex));
	}

	IEnumerator SetResult(int resultIndex)
	{
		// Stops any coroutines with these names that were started by name on this component before
		// the result sequence begins.
		StopCoroutine("CheckTime");
		StopCoroutine("HideShowMapDesc");

		UILabel uiWho = util.GetComponent<UILabel>(gameObject, "who/text");
		if (_targetPlayerList.Count <= 0)
		{
			uiWho.text = "NONE";
		}
		else
		{
			// Only the first target is shown, and an id of -1 there means no target, which shows
			// as NONE.
			if (_targetPlayerList[0] != -1)
			{
				string playerName = _main.GetPlayer(_targetPlayerList[0]).NickName();
				uiWho.text = playerName;

				ITEM_CHARACTER targetCharInfo = null;
				DataManager.instance.GetItemInfo(_main.GetPlayer(_targetPlayerList[0]).EquipInfo.character.iteminfo_char_ID, out targetCharInfo);
			}
			else
			{
				uiWho.text = "NONE";
			}
		}

		MAP_BUFF_SLOT_DATA data = DataManager.instance.GetBuffSlotData(resultIndex);
		string resName = string.Format("ingame_img_block_{0}", data._buffSlotResourceName);
		List<string> list = new List<string>();
		list.Add("01");
		list.Add("02");
		list.Add("03");
		list.Add("04");
		list.Add("05");
		list.Add("06");

		UISprite uiSprite = util.GetComponent<UISprite>(gameObject, "what/button_left");
		float shuffleTime = 2f;
		// Every 0.02 s wait shows one of the six sprites "01" to "06" at random, until shuffleTime
		// drops to zero or below. That takes about 100 steps from 2 s, and then the real result
		// sprite is set and the spin stops.
		while (true)
		{
			if (!(0f < shuffleTime))
			{
				uiSprite.spriteName = resName;

				TweenRotation360 tweenRotation = util.GetComponent<TweenRotation360>(gameObject, "what/button_left");
				tweenRotation.ResetToBeginning();
				tweenRotation.enabled = false;

				break;
			}

			uiSprite.spriteName = list[Random.Range(0, list.Count)];

			yield return new WaitForSeconds(0.02f);
			shuffleTime -= 0.02f;
		}

		// The result stays on screen for 2 s before the out animation plays.
		yield return new WaitForSeconds(2f);

		yield return StartCoroutine(util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "common_popup_out"));

		IsShow = false;
		_main.ActiveBaseUI(true);
		_main.InGamePopupManager.ResetCurPopup();

		this.gameObject.SetActive(false);
	}
}
