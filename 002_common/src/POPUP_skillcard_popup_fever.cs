/*
 * Shows the open skill-mix fever promotion: its probability multiplier text, a one-second
 * countdown to its end, and up to four promoted skill cards. OnInitialized reads the promotion
 * sequence from the fever data, and every display is keyed by it. Closing by the button, back key
 * or backboard, or when the countdown runs out, stores a next-show time for that promotion in
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using GodLib;

public class POPUP_skillcard_popup_fever : POPUP_Base
{
	long _promoSeq;
	
	UILabel _lblTime;
	UILabel _lblText_XTimes;

	/// <summary>
	/// Number of card slots, found as list/1 to list/4; skill IDs beyond this count are not shown.
	/// </summary>
	const int MAX_CARD_POSITION = 4;
	GameObject[] _cardPosition = new GameObject[MAX_CARD_POSITION];

	void InitComponent()
	{
		_lblTime = util.GetComponent<UILabel>( gameObject, "time/Label" );
		_lblText_XTimes = util.GetComponent<UILabel>(gameObject, "txt_X");
		
		for (int i = 0; i < MAX_CARD_POSITION; ++i)
			_cardPosition[i] = util.Find(gameObject, string.Format("list/{0}", i + 1));

		UIEventListener.Get(util.Find( gameObject, "btn_close" )).onClick = OnButton_btn_close;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0.0f, null);
		_cbClickBackBoard = new UIEventListener.VoidDelegate(OnButton_btn_close);
	} // InitComponent ()
	
	// Use this for initialization
	public override void OnInitialized () 
	{
		base.OnInitialized();

		InitComponent();
		
		_promoSeq = GameGlobal.Instance()._skillMixFeverData.OpenedPromoSeq;
		if (_promoSeq <= 0)
		{
			OnButton_btn_close(null);
		}

		// 텍스트 설정
		double feverProbVal = GameGlobal.Instance()._skillMixFeverData.GetFeverProbVal(_promoSeq);
		_lblText_XTimes.text = StringManager.Instance().GetSpecialString("SKILL_MIX_FEVER_PROB_UP", feverProbVal);

		// 남은 시간
		PlayRemainTime();

		// 스킬카드 리스트 표시
		MakeSkillCardItemList();
	}
	

	/// <summary>
	/// Slot i shows skill ID i of the promotion. An ID of 0 leaves its slot empty, and an ID
	/// missing from the skill-card table raises a toast and a warning instead. Each card is a
	/// display-only SkillCard whose layer is set to its slot's, so it renders with the popup.
	/// </summary>
	void MakeSkillCardItemList()
	{
		GameObject resource = ResourceManager.Load("Prefab/SKILLCARD_LARGE_LIST") as GameObject;

		// 이벤트에 해당하는 스킬조커 list 획득
		int[] skillID_List = GameGlobal.Instance()._skillMixFeverData.GetSkillID_List(_promoSeq);
		if (skillID_List == null)
			return;

		// 4개만 표시
		for (int i = 0; i < skillID_List.Length; ++i) 
		{
			if (i >= MAX_CARD_POSITION)
				break;

			int skillID = skillID_List[i];
			if (skillID == 0)
				continue;

			if (!DataManager.instance._itemSkillCardMap.ContainsKey(skillID))
			{
				PopupManager.ShowToast("Invalid skill_id:" + skillID);
				MLog.LogWarning("Invalid skill_id:" + skillID);
				continue;
			}

			GameObject cardObj = ResourceManager.Instantiate(resource, _cardPosition[i].transform);
			NGUITools.SetLayer(cardObj, _cardPosition[i].layer);

            ITEM_skillcard_large_list iteam_skl = cardObj.AddComponent<ITEM_skillcard_large_list>();
            SkillCard card = SkillCard.Create(new USER_ITEM_SKILL() { seq = -1, iteminfo_skill_ID = skillID, limittime = -1 });
            iteam_skl.Initialize(card);
            iteam_skl.enabled = false;
		}

	} // MakeSkillCardItemList ()


	void OnButton_btn_close( GameObject btnobj )
	{
		// '다시 보지 않기' 설정 저장
		int finishUtc = (int)(TimeManager.NowDayTime()) + 86400;

		PlayerPrefs.SetInt(PlayerPrefsKey.SKILL_MIX_FEVER_POPUP_NEXT_SHOW_TIME(_promoSeq), finishUtc);
		PopupManager.ClosePopupEx( _PopupInfo, gameObject );
	} // OnButton_btn_close ()

	public void PlayRemainTime()
	{
		// Stopping by name first keeps only one countdown running when this is called again.
		StopCoroutine("CoRemainTime");
		StartCoroutine("CoRemainTime");
	}

	/// <summary>
	/// Reads the clock once, then counts down one per second. With 2 seconds left it shows 2, 1 and
	/// 0, and on the next step shows the time-over toast and closes. An end time already past shows
	/// 0 and closes at once.
	/// </summary>
	IEnumerator CoRemainTime()
	{
		long remainTime = GameGlobal.Instance()._skillMixFeverData.GetEndDateTime(_promoSeq) - TimeManager.GetCurrntUTCTime();
		remainTime = System.Math.Max(0, remainTime);

		while (true)
		{
			_lblTime.text = StringManager.Instance().TimeToStr( remainTime, true );

			--remainTime;

			if (remainTime < 0)
			{
				PopupManager.ShowToastID("SKILL_MIX_FEVER_TIMEOVER");
				OnButton_btn_close(null);
				yield break;
			}

			remainTime = System.Math.Max(0, remainTime);

			yield return new WaitForSeconds(1);
		}
	} // CoRemainTime ()

} // POPUP_skillcard_popup_fever ()
