/*
 * Offers a ladder rank shield after a loss, priced in items taken from the ladder rank data. Show
 * displays the current and reduced rank points and works out the shield cost, which Close later
 * checks against the wallet. Confirming shows a toast, then either sends the shield request and
 * returns to the lobby when the game has ended, or exits the match through _main. Cancelling plays
 * the out animation and hides the popup, and _inProgress stops a second Close from running while
 * one is active.
 */
using UnityEngine;
using System.Collections;

public class popup_rank_shield : popup_base
{
	private Define.ITEM_TYPE _shieldItemType;
	private long _shieldItemValue;
	
	bool _inProgress = false;

	public popup_rank_shield()
	{
	}

	public override void Show()
	{
		base.Show();

		util.Find(gameObject, "rank_eff/now_rank/Label", false).GetComponent<UILabel>().text = _main.PreRankpointLadder.ToString("N0", ResourceManager.GetCultureInfo());
		long restoreRankPt = _main.PreRankpointLadder - _main.LoseRankpointLadder;
		util.Find(gameObject, "rank_eff/change_rank/Label", false).GetComponent<UILabel>().text = restoreRankPt.ToString("N0", ResourceManager.GetCultureInfo());

		// Cost scales with whole steps of shieldRate lost: losing 250 with a rate of 100 gives 2
		// steps, and a per-step value of 30 then gives 60 before the min/max clamp.
		long tmpCount = _main.LoseRankpointLadder / DataManager.instance._rankInfoLadder.shieldRate;

		_shieldItemType = (Define.ITEM_TYPE)DataManager.instance._rankInfoLadder.shield_ItemType;
		_shieldItemValue = tmpCount * DataManager.instance._rankInfoLadder.shield_ItemValue;

		if( _shieldItemValue < DataManager.instance._rankInfoLadder.shield_ItemValue_Min )
		{
			_shieldItemValue = DataManager.instance._rankInfoLadder.shield_ItemValue_Min;
		}
		else if( _shieldItemValue > DataManager.instance._rankInfoLadder.shield_ItemValue_Max )
		{
			_shieldItemValue = DataManager.instance._rankInfoLadder.shield_ItemValue_Max;
		}

		string itemName = StringManager.Instance().GetTextureNameFromItemType(_shieldItemType);

		UtilForNGUI.SetTexture2(util.Find(gameObject, "shield_button_buy/phase/ico", false).GetComponent<UITexture>(), itemName);
		util.Find(gameObject, "shield_button_buy/phase/Label", false).GetComponent<UILabel>().text = StringManager.Instance().GetCountStringFromItemType( _shieldItemType, _shieldItemValue );

		_inProgress = false;
	}

	protected override IEnumerator Close(bool bOk)
	{
		// Set by the first Close call and cleared only by Show and the low-wallet branch, so once
		// a purchase is confirmed, later calls do nothing.
		if( _inProgress )
		{
			yield break;
		}

		_inProgress = true;

		if( bOk )
		{
			// Reuses a toast already under the UI root, otherwise opens a new one.
			POPUP_common_popup_resize_toast toast = _main.GetUIRoot().GetComponentInChildren<POPUP_common_popup_resize_toast>();
			if (toast == null)
			{
				GameObject instance = PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.TOAST, isLock = false });
				toast = instance.GetComponent<POPUP_common_popup_resize_toast>();
			}

			string msg = null;

			if( util.CheckWallet(_shieldItemType, (long)_shieldItemValue) == false )
			{
				msg = StringManager.Instance().GetLowWalletMessage(_shieldItemType);

				if (toast != null)
				{
					toast.Show(StringManager.Instance().GetString(msg), POPUP_common_popup_resize_toast.TYPE.COMMON);
				}

				_inProgress = false;

				yield break;
			}

			msg = StringManager.Instance().GetString("s2666");

			if (toast != null)
			{
				// Waits for the time returned by Show so the message stays visible before the
				// scene changes.
				yield return new WaitForSeconds(toast.Show(StringManager.Instance().GetString(msg), POPUP_common_popup_resize_toast.TYPE.COMMON));
			}

		    // Once the game has ended, the shield request is sent and the scene goes straight to
		    // the lobby without calling OnExit.
		    if (_main.IsGameEnd)
            {
                NetworkProcess.Instance().Send_CG_USE_RANK_SHIELD_LADDER();

                GameGlobal.Instance().OutMatchRoom();
                GameGlobal.SCENE changeScene = GameGlobal.SCENE.SCENE_LOBBY;

                GameGlobal.Instance().ChangeScene(changeScene, false, false, false);

                yield break;
            }

            if (!PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
            {
                GameGlobal.Instance().battleLoseMoney = _main.GetCurMyBattleLoseMoney(); // 패배에 의한 랭크 하락 점수
            }
            GameGlobal.Instance()._missionManager.SaveContinuosWinResultInfo(false, (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);
			_main.OnExit(true);
		}
		else
		{
			_main.InGamePopupManager.ResetCurPopup();

			yield return StartCoroutine(util.WaitAnimation(
				gameObject.GetComponent<Animation>(),
				"common_popup_out"));

			gameObject.SetActive(false);
		}
	}
}
