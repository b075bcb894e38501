/*
 * Shows the comeback stamp sheet: one stamp cell per entry in the comeback stamp list, the final
 * reward with the days left to reach it, and a check button that requests today's stamp.
 * Initialize builds the components first, then the cells, whose count sets _maxStampCount. The
 * final reward and the check logic both read that count, so they come after the cells. Cells are
 * stored by zero-based index, so PlayStamp can animate the cell for a one-based day.
 */
using System.Collections.Generic;
using UnityEngine;

public class POPUP_lobby_popup_stamp_comeback : POPUP_Base
{
	private UIGrid _grid;
	private GameObject _prefab;

	private UITexture _texFinalReward;
	private UILabel _lblFinalRewardCount;
	private UILabel _lblFinalRewardName;
	private UILabel _lblFinalRewardRemainDay;

	private int _maxStampCount;
	/// <summary>
	/// Keyed by zero-based cell index and filled once by MakeItemList.
	/// </summary>
	private Dictionary<int, ITEM_month_stamp_comeback> _dicItemComebackStamp = new Dictionary<int, ITEM_month_stamp_comeback> ();

	private void InitComponent()
	{
		_prefab = ResourceManager.Load("Prefab/ITEM_MONTH_STAMP") as GameObject;

		_grid = util.GetComponent<UIGrid>(gameObject, "DayGrid");

		_texFinalReward = util.GetComponent<UITexture>(gameObject, "event_balloon/item_box/textureItem");
		_lblFinalRewardCount = util.GetComponent<UILabel>(gameObject, "event_balloon/item_box/Count/label");
		_lblFinalRewardName = util.GetComponent<UILabel> (gameObject, "event_balloon/item_box/txt");
		_lblFinalRewardRemainDay = util.GetComponent<UILabel>(gameObject, "event_balloon/title/Label");

		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		UIEventListener.Get(util.Find(gameObject, "Check")).onClick = OnButton_Check;


	}

	public override void Initialize()
	{
		base.Initialize();

		InitComponent ();

		MakeItemList ();
		SetFinalReward();

		// Runs after every cell has been parented, so the grid lays them all out in one pass.
		_grid.Reposition ();

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f);
	}

	private void MakeItemList()
	{
		_maxStampCount = DataManager.instance._comebackStampList.Count;
		for(int i = 0; i < _maxStampCount; i++)
		{
			MakeItemStampDay(i);
		}
	}

	private void SetFinalReward()
	{
		// 보상
		COMEBACK_STAMP_USER_INFO stampUserInfo = DataManager.instance._comebackUserInfo;
		// With no comeback stamp index, the final reward area keeps its prefab contents.
		if (stampUserInfo.comebackStampIndex <= 0)
			return;

		// The final reward is the last cell of the sheet, reached at that cell's stamp count.
		COMEBACK_STAMP_INFO finalStampInfo = DataManager.instance.GetComebackStampInfo(_maxStampCount - 1);
		// Days left are the final cell's required count minus the stamps already collected; for
		// example, a count of 7 with 3 collected shows 4.
		int remainDay = finalStampInfo.count - GameGlobal.Instance().monthStampInfo.comebackuserStampCount;
		_lblFinalRewardRemainDay.text = StringManager.Instance().GetSpecialString("COMEBACK_REMAIN_DAY", remainDay);

		_lblFinalRewardName.text = StringManager.Instance().GetItemTypeString((Define.ITEM_TYPE)finalStampInfo.rewardItemInfo.reward_ItemType, finalStampInfo.rewardItemInfo.reward_iteminfoID);
		_lblFinalRewardCount.text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)finalStampInfo.rewardItemInfo.reward_ItemType, finalStampInfo.rewardItemInfo.reward_iteminfo_value);

		string texturename = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)finalStampInfo.rewardItemInfo.reward_ItemType, finalStampInfo.rewardItemInfo.reward_iteminfoID);
		UtilForNGUI.SetTexture2(_texFinalReward, texturename);
	}

	private void MakeItemStampDay(int dayIndex)
	{
		GameObject stampObj = GameObject.Instantiate(_prefab);
		stampObj.transform.parent = _grid.transform;

		ITEM_month_stamp_comeback itemComebackStamp = stampObj.AddComponent<ITEM_month_stamp_comeback>();
		itemComebackStamp.Initialize(dayIndex);
		// Keys come from the build loop, so each index is added once.
		_dicItemComebackStamp.Add(dayIndex, itemComebackStamp);
	}

	public void PlayStamp(int day)
	{
		// Day is one-based: day 1 plays the cell at index 0. A day outside the sheet returns
		// before the sound and the mail request.
		int stampIndex = day - 1;

		if (!_dicItemComebackStamp.ContainsKey(stampIndex))
			return;
		
		_dicItemComebackStamp[stampIndex].PlayStamp();

		SoundManager.instance.Play(new SoundInfo { soundName = "Sound/FX_Stamp" });

		NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
	}

	private void Close()
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	public void OnButton_btn_close(GameObject btnobj)
	{
		Close();
	}

	public void OnButton_Check(GameObject btnobj)
	{
		// A stamp is requested only when a day has passed since the last one and the sheet is not
		// yet full; the popup then stays open, and in every other case it closes.
		if(TimeManager.IsDayPassed(GameGlobal.Instance().monthStampInfo.comebackuserStampTime))
		{
			if(GameGlobal.Instance().monthStampInfo.comebackuserStampCount >= _maxStampCount)
			{
				Close ();
				return;
			}
			NetworkProcess.Instance().Send_CG_USE_COMEBACK_STAMP();
		}
		else 
		{
			Close ();
		}
	}
}
