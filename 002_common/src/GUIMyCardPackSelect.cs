/*
 * Lists the card packs available for selection in a reusable grid and passes the clicked pack ID
 * to the owning GUImycardPack. Refresh rebuilds the list from DataManager against one shared end
 * time. Each row gets a nested item component that shows the pack's own button variant, its title,
 * price and a live countdown.
 */
using UnityEngine;
using System;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class GUIMyCardPackSelect : MonoBehaviour
{
	/// <summary>
	/// Initialize hides every child under "btns" and shows only "btn_" plus the pack id, e.g. pack
	/// 3 shows "btns/btn_3". Labels are resolved from that button on every Initialize, because a
	/// reused grid row can switch to another pack's button.
	/// </summary>
	public	class	GUIMyCardPackSelect_Item : MonoBehaviour
	{
		MYCARD_PACK	_info;
		
		public GameObject _goNew;
		public UILabel _lblTitle;
		public UILabel _lblDesc;
		public UILabel _lblRemainTime;
		public UITexture _texPrice;
		public UILabel _lblPrice;
		
		void	InitComponent(GameObject goBtn)
		{
			_goNew			= util.Find(gameObject, "ico_new");
			
			_lblTitle		= util.GetComponent<UILabel>(goBtn, "lb_title");
			_lblDesc		= util.GetComponent<UILabel>(goBtn, "lb_dec");
			_lblRemainTime	= util.GetComponent<UILabel>(goBtn, "time/lb_time");
			_texPrice		= util.GetComponent<UITexture>(goBtn, "price/ico");
			_lblPrice		= util.GetComponent<UILabel>(goBtn, "price/lb_price");
		}
		
		public	void	Initialize(MYCARD_PACK info)
		{
			_info		= info;
			util.Unused<MYCARD_PACK>(_info);
			
			Transform btns		= util.Find(gameObject, "btns").transform;
			for (int i = 0; i < btns.childCount; ++i)
			{
				GameObject	btn2 = btns.GetChild(i).gameObject;
				btn2.SetActive(false);
			}
			
			GameObject goBtn	= util.Find(gameObject, "btns/btn_" + info.id.ToString());
		
			InitComponent(goBtn);
			
			goBtn.SetActive(true);
			
			_lblTitle.text	= StringManager.Instance().GetString(info.btnStrnIndex1);
			_lblDesc.text	= StringManager.Instance().GetString(info.btnStrnIndex2);
			
			string	texName		= StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)info.use_itemType, 0);
			
			UtilForNGUI.SetTexture2(_texPrice, texName);
			
			_lblPrice.text	= StringManager.Instance().GetStringThousandMarking(info.use_itemValue);
			
			_goNew.SetActive(DataManager.instance.HasNewCardInMyCardPack(info.id));
			
			util.StartSingleCoroutine(this, Co_RemainTime());
		}
		
		/// <summary>
		/// Updates the label once a second until the end time passes, then shows the time-over text
		/// and stops. It uses the shared MYCARD_PACK end time, not a per-pack one.
		/// </summary>
		private	IEnumerator	Co_RemainTime()
		{
			while (true)
			{
				long	curTime		= TimeManager.GetCurrntUTCTime();
				long	endTime		= DataManager.instance.GetEndTime(Define.ENDTIME_TYPE.MYCARD_PACK);
				if (curTime < endTime)
				{
					long	remainTime	= endTime - curTime;
					string	remainTimeStr = StringManager.Instance().TimeToStr(remainTime, true);
					remainTimeStr		= StringManager.Instance().GetSpecialString("HOTDEAL_TIME", remainTimeStr);
					
					_lblRemainTime.text = remainTimeStr;
				}
				else
				{
					_lblRemainTime.text = StringManager.Instance().GetString("TIME_OVER_ITEM");
					yield break;
				}
				
				yield return new WaitForSeconds(1.0f);
			}
		}
	}

	public	class	Comp
	{
		public UIGridReuse _gridReuse;
	}

	private	bool									_initComponent;
	private	GUImycardPack							_owner;
	
	public	Comp	_c				= new Comp();
	private	List<MYCARD_PACK>		_lstData		= new List<MYCARD_PACK>();

	//----------------------------------------------------------
	void	InitComponent()
	{
		_c._gridReuse		= util.GetOrAddComponent<UIGridReuse>(gameObject, "right/ScrollView/grid");
		_c._gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/SkillMyPack/SKILL_MYPACK_LIST_ITEM") as GameObject;
		_c._gridReuse.Initialize(OnGridItemActive);
	}

	/// <summary>
	/// Resolves the grid only on the first call but rebuilds the list on every call.
	/// </summary>
	public	void	Initialize(GUImycardPack owner)
	{
		_owner				= owner;
		if (_initComponent == false)
		{
			InitComponent();
			_initComponent	= true;
		}
		
		Refresh();
	}
	
	/// <summary>
	/// Every pack is compared against the same end time, so the list holds either all packs or
	/// none.
	/// </summary>
	private	void	Refresh()
	{
		_lstData.Clear();
		long	curTime		= TimeManager.GetCurrntUTCTime();
		long	endTime		= DataManager.instance.GetEndTime(Define.ENDTIME_TYPE.MYCARD_PACK);
		for (int i = 0; i < DataManager.instance._mycardPackList.Count; ++i)
		{
			MYCARD_PACK		info	= DataManager.instance._mycardPackList[i];
			
			if (endTime > curTime)	// 기간이 남았으면 표시
				_lstData.Add(info);
		}
		
		_c._gridReuse.Refresh(_lstData.Count);
	}
	
	private	void	OnGridItemActive(int index, GameObject go)
	{
		MYCARD_PACK info	= _lstData[index];
		
		GUIMyCardPackSelect_Item item	= util.GetOrAddComponent<GUIMyCardPackSelect_Item>(go);
		item.Initialize(info);
		
		// The pack ID travels in the listener parameter and is cast back to int in
		// OnButton_btn_click.
		UIEventListener.Get(go).parameter	= info.id;
		UIEventListener.Get(go).onClick		= OnButton_btn_click;
	}

	//----------------------------------------------------------
	private	void	OnButton_btn_click(GameObject go)
	{
		int		mycardPackID	= (int)UIEventListener.Get(go).parameter;
		_owner.OnClick_Select(mycardPackID);
	}
}
