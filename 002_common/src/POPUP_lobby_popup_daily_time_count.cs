/*
 * Shows a daily-reward popup with two panels: Base shows a countdown, VIP experience progress and
 * the VIP reward, and Reward shows what is collected. Initialize captures the target time, fills
 * both panels from the daily reward row for the user's VIP grade, and starts WaitForReward. That
 * coroutine updates the timer once per second and swaps to the Reward panel when the time runs
 * out. OK sends the claim only while the Reward panel is showing. Both OK and close stop the
 * coroutine and close the popup as the DAILYREWARD type.
 */
using UnityEngine;
using System.Collections;

public class POPUP_lobby_popup_daily_time_count : POPUP_Base
{
	long		tempDistTime;
	GameObject	popupBase;
	GameObject	popupReward;

	/// <summary>
	/// Grades start at 1, so grade 1 maps to row 0 and grade 3 to row 2. Grade 0 or lower is
	/// clamped to 0.
	/// </summary>
	int _vipGradeIndex
	{
		get
		{
			return Mathf.Max(0, GameGlobal.Instance().curUserVipInfo.grade - 1);
		}
	}

	DAILY_REWARD_INFO _info
	{
		get
		{
			// Indexing by grade assumes the list has one row per grade, in grade order.
			return DataManager.instance._dailyRewardInfoList[_vipGradeIndex];
		}
	}

	public override void Initialize()
	{
		base.Initialize();

		// The target time is read once, then compared with the current UTC time on every tick, so
		// both must be in the same units.
		tempDistTime = GameGlobal.Instance().userChargeInfo.limitchargetime_daily;

		popupBase = util.Find(gameObject, "Base", false);
		popupReward = util.Find(gameObject, "Reward", false);

		// The Reward panel stays hidden until WaitForReward finds that the time has run out.
		popupBase.SetActive(true);
		popupReward.SetActive(false);

		SetUI_Gem();
		SetUI_BonusVipExp();
		SetUI_VipReward();

		// The coroutine is started by name, so this string must match the method name.
		CoroutineEx.StartCoroutineEx(this, "WaitForReward", null, null);

		UIEventListener.Get(util.Find(gameObject, "Reward/btn_ok", false)).onClick = OnButton_btn_ok;
		UIEventListener.Get(util.Find(gameObject, "Base/btn_close", false)).onClick = OnButton_btn_close;

		// auto close addition
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_ok");
		_cbClickBackBoard = OnButton_btn_ok;
	}

	void SetUI_Gem()
	{
		UILabel		rewardTxt	= util.GetComponent<UILabel>(gameObject, "Reward/item01/Label", false);
		rewardTxt.text = "+" + _info.rewardItemInfo1.reward_iteminfo_value.ToString();

	}

	void SetUI_BonusVipExp()
	{

		USER_PRIVILEGE_INFO _privInfo = GameGlobal.Instance().privileageInfo;

		VIP_INFO curVipInfo = GameGlobal.Instance().curUserVipInfo;
		// At the top grade there is no next grade, so this is null and falls back to the current
		// grade below.
		VIP_INFO nextVipInfo =	LinqEx.FirstOrDefault<VIP_INFO>(DataManager.instance._vipInfoList, x => x.grade == curVipInfo.grade + 1);
		VIP_INFO lastVipInfo =	LinqEx.LastOrDefault<VIP_INFO>(DataManager.instance._vipInfoList);

		UILabel rewardVipexp = util.GetComponent<UILabel>(gameObject, "Base/vipexp_reward/vipexp_tip", false);
		rewardVipexp.text = StringManager.Instance().GetSpecialString("LOBBY_DAILY_BONUS_VIP_EXP", _info.vipexp);

		string curVipTexString = StringManager.Instance().GetTextureNameVIP();
		UITexture textureVIP = util.GetComponent<UITexture>(gameObject, "Base/vipexp_reward/my_status/Texture", false);
		UtilForNGUI.SetTexture2(textureVIP, curVipTexString);

		if (nextVipInfo == null) 
			nextVipInfo = curVipInfo;

		//최고 레벨일경우
		if (curVipInfo.limitVipExp == lastVipInfo.limitVipExp)
		{
			util.GetComponent<UILabel>(gameObject, "Base/vipexp_reward/my_status/progress/label_y", false).text = string.Empty;
			util.GetComponent<UILabel>(gameObject, "Base/vipexp_reward/my_status/progress/label", false).text = StringManager.Instance().GetString("s2310");
		}
		else
		{
			util.GetComponent<UILabel>(gameObject, "Base/vipexp_reward/my_status/progress/label_y", false).text = 
				_privInfo.vip_exp.ToString("N0", ResourceManager.GetCultureInfo());

			util.GetComponent<UILabel>(gameObject, "Base/vipexp_reward/my_status/progress/label", false).text = 
				string.Format("/ {0}", nextVipInfo.limitVipExp.ToString("N0", ResourceManager.GetCultureInfo()));
		}

		UIProgressBar progreBar = util.GetComponent<UIProgressBar>(gameObject, "Base/vipexp_reward/my_status/progress", false);
		// The bar fills as current experience over the next grade's limit, for example 300 / 1000
		// = 0.3.
		progreBar.value = (float)_privInfo.vip_exp / (float)nextVipInfo.limitVipExp;

		util.GetComponent<UILabel>(gameObject, "Reward/item_vipexp/Label", false).text = "+" + _info.vipexp;

	}

	void SetUI_VipReward()
	{
		int VIPLevel	= GameGlobal.Instance().curUserVipInfo.grade;
		string grade	= StringManager.Instance().GetTextureNameVIP(VIPLevel);
		
		Texture	texItem1	= ResourceManager.Load(grade) as Texture;
		
		UITexture	texture1	= util.GetComponent<UITexture>(gameObject, "Base/vip_reward/ico", false);
		texture1.mainTexture = texItem1;
		
		UITexture	texture2	= util.GetComponent<UITexture>(gameObject, "Reward/item02/vip_info/Texture", false);
		texture2.mainTexture = texItem1;

		REWARD_ITEM_INFO itemInfo = _info.rewardItemInfo2;

		// With no second reward item, the method stops after setting the VIP icons and leaves both
		// item labels unchanged.
		if (itemInfo == null)
			return;

		//UI
		string value = "0";

		// Gold goes through the money formatter, while other item types show their raw count.
		if (itemInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOLD)
		{
			value = StringManager.Instance().GetStringFromMoney(itemInfo.reward_iteminfo_value, true);
		}
		else
		{
			value = itemInfo.reward_iteminfo_value.ToString();
		}

		//Image
		string itemImageStr = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)(itemInfo.reward_ItemType), itemInfo.reward_iteminfoID);
		
		Texture	texItemImage1	= ResourceManager.Load(itemImageStr) as Texture;
		
		UITexture	rewardItemImage	= util.GetComponent<UITexture>(gameObject, "Base/vip_reward/item/ico", false);
		rewardItemImage.mainTexture = texItemImage1;

		UITexture	rewardItemImage2	= util.GetComponent<UITexture>(gameObject, "Reward/item02/Texture", false);
		rewardItemImage2.mainTexture = texItemImage1;

		UILabel		rewardTxt	= util.GetComponent<UILabel>(gameObject, "Base/vip_reward/item/Label", false);
		rewardTxt.text = value;

		UILabel recuardTxt2 = util.GetComponent<UILabel>(gameObject, "Reward/item02/Label", false);
		recuardTxt2.text = value; 

	}

	IEnumerator WaitForReward()
	{
		UILabel label = util.GetComponent<UILabel>(gameObject, "Base/Timer/lblTime", false);
		UIProgressBar progressBar = util.GetComponent<UIProgressBar>(gameObject, "Base/ProgressBar", false);

		while (true)
		{
			// Remaining time is the target minus now, for example 1000 - 940 = 60 left.
			long remainTime = tempDistTime - TimeManager.GetCurrntUTCTime();
			
			if (remainTime <= 0)
			{
				popupBase.SetActive(false);
				popupReward.SetActive(true);
				yield return "break";
			}
	
			label.text = StringManager.Instance().TimeToStrHMS(remainTime);
			// The bar shows elapsed time as a fraction of the full wait, for example 1 - 600/3600
			// ≈ 0.83.
			progressBar.value = 1.0f - (float)remainTime / (float)_info.limitChargeTime;
			yield return new Ev.WaitForSeccond(1.0f);
		}
	}

	public void OnButton_btn_ok(GameObject btnobj)
	{
		// The Reward panel being active is the only sign that the countdown finished, so OK
		// pressed earlier just closes.
		if (popupReward.activeSelf)
		{
			NetworkProcess.Instance().Send_CG_USE_DAILY_REWARD();
		}

		CoroutineEx.StopAllCoroutineEx(this);

		// The popup closes with a new info of the DAILYREWARD type rather than the stored
		// _PopupInfo.
		PopupInfo info	= new PopupInfo();
		info.popupType = PopupManager.POPUPTYPE.DAILYREWARD;
		PopupManager.ClosePopupEx(info, gameObject);
		
		if (CheckAdvertisingStatus())
		{
			info	= new PopupInfo();
			info.popupType			= PopupManager.POPUPTYPE.OKCANCEL;
			info.alwaysOnTop		= true;
			info.message 			= StringManager.Instance().GetString("Advertising_FreeDaily");
			info.okAction 			= () =>  
			{ 
				AdManager.Instance.ShowAd(AdManager.ADTYPE.DAILY);
			}; 
			PopupManager.ShowPopupEx(info);
		}
	}

	bool CheckAdvertisingStatus()
	{
		return false;
	}

	public void OnButton_btn_close(GameObject btnobj)
	{
		// Closing stops the timer but sends no claim, even if the reward is ready.
		CoroutineEx.StopAllCoroutineEx(this);
		PopupManager.ClosePopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.DAILYREWARD }, gameObject);
	}
	
}
