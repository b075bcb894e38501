/*
 * Drives the first page of the match-setup popup. In map mode it fills up to three map buttons
 * from a display-info table, and the third slot, when present, shows the current day map with a
 * refresh countdown. In guild mode it shows two entry buttons, the fixed guild map and a
 * remaining-time label. Initialize has to run before Show, because InitComponent resolves every
 * child object and wires the click handlers. A tap stores the map or play type in GameGlobal or on
 * the owner, plays the button's exit animation and waits for it, then opens step 1 or asks the
 * owner for the instance popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Btn = POPUP_common_popup_setting.Btn;

public class GUIPopupSettingStep0 : MonoBehaviour
{
    /// <summary>
    /// Chosen by Show. Only MAP and GUILD have a branch there; any other value leaves both panels
    /// hidden.
    /// </summary>
    public enum TYPE
    {
        MAP,
        GUILD,
        INITIALIZE,
    };

	/// <summary>
	/// Set by the click handlers. RANK is the reset value on each map tap, and TEST replaces it
	/// when the owner's argument marks a test run. The two guild values steer
	/// SetPlayTypeByGuildMatch and CoProcessBtnGuild.
	/// </summary>
	public enum SELECT_TYPE
	{
		RANK,
		GUILD_INDIVISUAL,
		GUILD_TEAM,
		TEST,
		INITIALIZE,
	}

	public TYPE						_Type;
	public SELECT_TYPE				_SelectType = SELECT_TYPE.RANK;
	
	/// <summary>
	/// Owning popup; it supplies the _Arg flags, the other step objects and the instance popup.
	/// </summary>
	POPUP_common_popup_setting		_owner;
	
	/// <summary>
	/// One entry per map slot: indexes 0 and 1 are regular maps and index 2 is the day map. Each
	/// Btn's _Index is its slot, which is used to reach the matching pivot in _goPivots.
	/// </summary>
	Btn[]							_btns = new Btn[3];
	/// <summary>
	/// Parents of the three map buttons. InitButton and InitDayMapButton switch these on or off,
	/// and Show plays the show animation only for buttons whose pivot is active.
	/// </summary>
	GameObject[]					_goPivots = new GameObject[3];
	
	GameObject						_goMap;
	GameObject						_goGuild;
	
	UILabel							_lblDesc;
	UIGrid							_gridBtns;

	Btn								_btnGuildIndivisual = new Btn();
	Btn								_btnGuildTeam = new Btn();
	
	UILabel							_lblGuildMatchRemainTime;
	
	/// <summary>
	/// True from a map-slot tap until its coroutine reaches Hide; exposed through IsProcess. The
	/// guild coroutine does not set it.
	/// </summary>
	bool							_isProcess;

	/// <summary>
	/// Resolves every child by its hierarchy path under this object, so these paths have to match
	/// the prefab.
	/// </summary>
	void InitComponent()
	{
		_goMap							= util.Find(gameObject, "step0_map");
		_goGuild						= util.Find(gameObject, "step0_guild");

		_lblDesc						= util.GetComponent<UILabel>(_goMap, "label_desc");
		_gridBtns						= util.GetComponent<UIGrid>(gameObject, "step0_map/grid");

		_goPivots[0]					= util.Find(gameObject, "step0_map/grid/pivot_left");
		_goPivots[1]					= util.Find(gameObject, "step0_map/grid/pivot_center");
		_goPivots[2]					= util.Find(gameObject, "step0_map/grid/pivot_right");

		for(int i=0; i<_btns.Length; ++i)
		{
			_btns[i]					= new Btn();
			_btns[i]._Index				= i;
			_btns[i]._Go				= util.Find(_goPivots[i], "btn");
		}

		_btnGuildIndivisual._Go			= util.Find(gameObject, "step0_guild/pivot_left/btn_single");
		_btnGuildTeam._Go				= util.Find(gameObject, "step0_guild/pivot_right/btn_team");

		// Only hide animation names are set for the two guild buttons; this class never assigns
		// them show names.
		_btnGuildIndivisual._HideAni	= "btn_left_out";
		_btnGuildTeam._HideAni			= "btn_right_out";

		_lblGuildMatchRemainTime		= util.GetComponent<UILabel>(gameObject, "step0_guild/time/Label_time");

		UIEventListener.Get(_btns[0]._Go).onClick 						= OnButton_btn_1;
		UIEventListener.Get(_btns[1]._Go).onClick 						= OnButton_btn_2;
		UIEventListener.Get(_btns[2]._Go).onClick 						= OnButton_btn_3;
		UIEventListener.Get(_btnGuildIndivisual._Go).onClick			= OnButton_btn_Guild_1;
		UIEventListener.Get(_btnGuildTeam._Go).onClick					= OnButton_btn_Guild_2;
		UIEventListener.Get(util.Find(gameObject, "step0_guild/Button")).onClick = OnButton_btn_guild_schedule;

		// Each map button has a nested guide button. The third one opens the day map's guide,
		// matching how InitDayMapButton swaps in _dayMapIndex.
		UIEventListener.Get(util.Find(_btns[0]._Go,"btn_guide")).onClick = OnButton_btn_guide_1;
		UIEventListener.Get(util.Find(_btns[1]._Go,"btn_guide")).onClick = OnButton_btn_guide_2;
		UIEventListener.Get(util.Find(_btns[2]._Go,"btn_guide")).onClick = OnButton_btn_guide_3;
	}

	/// <summary>
	/// Picks show and hide animation names from the slot index and from how many slots have a map
	/// ID of 0 or more. The count goes through GetMapID, which picks the table from _IsFree and
	/// _IsGuild. Example: IDs {5, 7, -1} give a count of 2, so slot 0 slides left, slot 1 slides
	/// right and slot 2 is hidden. With a count of 0 or 1 the button uses the center animations. In
	/// the two-slot case, index 2 gets no assignment and keeps its earlier strings.
	/// </summary>
	void SetAniString(Btn btn)
	{
		int idx = btn._Index;
		
		int availableMapCount = 0;

		for(int i=0; i<3; ++i)
		{
			if(GetMapID(i) >= 0)
				++availableMapCount;
		}

		if(availableMapCount == 3)
		{
			if(idx == 0)
			{
				btn._ShowAni	= "btn_left_in";
				btn._HideAni	= "btn_left_out";
			}
			else if(idx == 1)
			{
				btn._ShowAni	= "btn_center_in";
				btn._HideAni	= "btn_center_out";
			}
			else if(idx == 2)
			{
				btn._ShowAni	= "btn_right_in";
				btn._HideAni	= "btn_right_out";
			}
		}
		else if(availableMapCount == 2)
		{
			if(idx == 0)
			{
				btn._ShowAni	= "btn_left_in";
				btn._HideAni	= "btn_left_out";
			}
			if(idx == 1)
			{
				btn._ShowAni	= "btn_right_in";
				btn._HideAni	= "btn_right_out";
			}
		}
		else
		{
			btn._ShowAni	= "btn_center_in";
			btn._HideAni	= "btn_center_out";
		}
	}

	/// <summary>
	/// Has to run once before Show, since Show dereferences the fields that InitComponent fills.
	/// </summary>
	public void Initialize(POPUP_common_popup_setting owner)
	{
		_owner				= owner;

		InitComponent();
	}
	
	/// <summary>
	/// Resets the owner to step 0 and hides both panels first, so only the chosen panel ends up
	/// visible. The day-map timer is stopped because InitDayMapButton starts it again by name, and
	/// StopCoroutine with a string halts only coroutines started with that same string.
	/// </summary>
	public void Show(TYPE type)
	{
		_Type								= type;
		_owner._CurStep                     = 0;
		
        _lblDesc.gameObject.SetActive(true);
        _goMap.SetActive(false);
		_goGuild.SetActive(false);
		
		gameObject.SetActive(true);
		StopCoroutine("CoDayMapTime");

		if(type == TYPE.MAP)
		{
            _goMap.SetActive(true);
			
			_lblDesc.text					= StringManager.Instance().GetString("MAP_DESC");

            // Free games read the PRACTICE display entry and all others read PRO. If the table
            // lacks that key, the buttons keep their earlier state, but the grid is still
            // repositioned.
            UIDefine.MAP_DISPLAY_ORDER order = UIDefine.MAP_DISPLAY_ORDER.PRACTICE;

            if (_owner._Arg._IsFree is false)
            {
                order						= UIDefine.MAP_DISPLAY_ORDER.PRO;
            }

            if (order != UIDefine.MAP_DISPLAY_ORDER.NONE && DataManager.instance._mapDisplayInfoMap.ContainsKey((int)order))
            {
                var mapDisplayInfo		= DataManager.instance._mapDisplayInfoMap[(int)order];

                InitButton(_btns[0], mapDisplayInfo.mapID[0], mapDisplayInfo.mapDesc[0]);
                InitButton(_btns[1], mapDisplayInfo.mapID[1], mapDisplayInfo.mapDesc[1]);
                // The third slot goes through InitDayMapButton, which uses the table ID only for
                // its -1 check.
                InitDayMapButton(_btns[2], mapDisplayInfo.mapID[2]);
            }

            // Called after InitButton and InitDayMapButton have switched the pivots, so the layout
            // reflects the current set of slots.
            _gridBtns.Reposition();

			for(int i=0; i<_btns.Length; ++i)
			{
				if(_goPivots[i].activeSelf)
					_btns[i].PlayShow();
			}
			
			_owner.SetTodaySkillInfo();
        }
        else if(type == TYPE.GUILD)
        {
            _goGuild.SetActive(true);
            _lblDesc.text = StringManager.Instance().GetSpecialString("Guild_mode_select", DataManager.instance.GetGuildTeamPlayBonusPoint());

            // Outside match time, the schedule popup opens at once and both entry buttons show
            // their NextRound marker.
            bool isMatchUp = GuildManager.instance.IsGuildMatchTime();

            if (isMatchUp == false)
            {
                PopupManager.ShowPopupEx(new PopupInfo
                {
                    popupType = PopupManager.POPUPTYPE.GUILD_POPUP_HOTTIME,
                });
            }

            // The owner's bottom bar shows only the map preview in guild mode; the buff and skill
            // panels are switched off.
            GameObject goMap = util.Find(_owner.gameObject, "AnchorBottom/map");

            if (goMap != null)
            {
                if (goMap != null) goMap.SetActive(true);
            }

            GameObject goToday = util.Find(_owner.gameObject, "AnchorBottom/today_buff");
            
            if (goToday != null)
            {
                if (goToday != null) goToday.SetActive(false);
            }

            GameObject today_skill = util.Find(_owner.gameObject, "AnchorBottom/today_skill");

            if (today_skill != null)
            {
                if (today_skill != null) today_skill.SetActive(false);
            }
            
            UILabel label = util.GetComponent<UILabel>(_owner.gameObject, "AnchorBottom/map/Label_map");
            UITexture image = util.GetComponent<UITexture>(_owner.gameObject, "AnchorBottom/map/img_map");
            
            // The guild map is always the first ID of the display entry keyed 100.
            // SetPlayTypeByGuildMatch reads the same slot, so the preview and the match map agree.
            var displayInfo = DataManager.instance._mapDisplayInfoMap[100];
            int mapId = displayInfo.mapID[0];

            MAP_BASE_INFO mapInfo = DataManager.instance.GetMapBaseInfo(mapId);
            string spritePath = string.Format("Sprite/{0}_room", mapInfo.spritePath);
            UtilForNGUI.SetTexture2(image, spritePath);
            label.text = StringManager.Instance().GetString(mapInfo.name);

            util.Find(_btnGuildIndivisual._Go, "NextRound").SetActive(!isMatchUp);
            util.Find(_btnGuildTeam._Go, "NextRound").SetActive(!isMatchUp);

            // Started with an IEnumerator, not by name, so no StopCoroutine call here reaches it.
            // It ends when Hide deactivates this object, because Unity stops a component's
            // coroutines on deactivation.
            StartCoroutine(Co_RefreshGuildRemainTime());
        }
    }
	
	public void Hide()
	{
        gameObject.SetActive(false);
        StopCoroutine("CoDayMapTime");
	}
	
	/// <summary>
	/// Fills one regular map slot. An ID of -1 hides the slot's pivot. An ID of 0 shows a label
	/// resolved through the map_name_3 string. Any other ID takes its icon and name from the map
	/// base table. If no base entry matches, the slot stays active with its earlier icon and label.
	/// </summary>
	void InitButton(Btn btn, int mapID, string mapDesc)
	{
		if(mapID == -1)
		{
			_goPivots[btn._Index].SetActive(false);
			return;
		}
		
		_goPivots[btn._Index].SetActive(true);
		SetAniString(btn);

		if(mapID == 0)
		{
			util.GetComponent<UILabel>(btn._Go, "label").text = StringManager.Instance().GetString(StringManager.Instance().GetString("map_name_3"));
		}
		else
		{
			MAP_BASE_INFO mapBaseInfo = DataManager.instance._mapBaseInfoList.Find(x=>x.id==mapID);
			
			if(mapBaseInfo != null)
			{
				UITexture texture					= util.GetComponent<UITexture>(btn._Go, "background");
				string mapPath						= StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.MAP_ICON, mapBaseInfo.spritePath);
				
				UtilForNGUI.SetTexture2(texture, mapPath);
				
				util.GetComponent<UILabel>(btn._Go, "label").text = StringManager.Instance().GetString(mapBaseInfo.name);

				var goTenTen = util.Find(btn._Go, "ico_tenten", true);

				if(goTenTen != null)
				{
					// 멀티 게임 일 경우만 tenten 
                    // 랭크 포함
					bool isMultiGame = _owner._Arg._IsFree is false && _owner._Arg._IsGuild is false;
					
					goTenTen.SetActive(isMultiGame && util.IsTenTenEventTime());			
				}
			}
		}
	}

	/// <summary>
	/// Handles -1 the same way as InitButton, but any other table ID is replaced by GameGlobal's
	/// _dayMapIndex, so the slot always shows the current day map.
	/// </summary>
	void InitDayMapButton(Btn btn, int mapID)
	{
		if(mapID == -1)
		{
			_goPivots[btn._Index].SetActive(false);
			return;
		}
		
		mapID								= GameGlobal.Instance()._dayMapIndex;

		_goPivots[btn._Index].SetActive(true);
		SetAniString(btn);

		if(mapID == 0)
		{
			util.GetComponent<UILabel>(btn._Go, "label").text = StringManager.Instance().GetString(StringManager.Instance().GetString("map_name_3"));
		}
		else
		{
			MAP_BASE_INFO mapBaseInfo = DataManager.instance._mapBaseInfoList.Find(x=>x.id==mapID);

			if(mapBaseInfo != null)
			{
				UITexture texture					= util.GetComponent<UITexture>(btn._Go, "background");
				string mapPath						= StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.MAP_ICON, mapBaseInfo.spritePath);
				
				UtilForNGUI.SetTexture2(texture, mapPath);
				
				util.GetComponent<UILabel>(btn._Go, "label").text = StringManager.Instance().GetString(mapBaseInfo.name);

				// 오늘맵 갱신 시간
				var goRemainTime = util.GetComponent<UILabel>(btn._Go, "info/remainTime");
				
				// Started by name so that Show and Hide can stop it with
				// StopCoroutine("CoDayMapTime").
				StartCoroutine("CoDayMapTime", goRemainTime);

				var goTenTen = util.Find(btn._Go, "ico_tenten", true);

				if(goTenTen != null)
				{
					// 멀티 게임 일 경우만 tenten 
                    // 랭크 포함
					bool isMultiGame = _owner._Arg._IsFree is false && _owner._Arg._IsGuild is false;
					
					goTenTen.SetActive(isMultiGame && util.IsTenTenEventTime());			
				}

				var goEvent = util.Find(btn._Go, "info/event");

				if(goEvent != null)
				{
					// 프리 매치에서는 오늘의 맵 이벤트 기능 보여주지 않는다.
					if(_owner._Arg._IsFree is false)
					{
						goEvent.SetActive(true);

						var goOn = util.Find(goEvent, "on");
						var goOff = util.Find(goEvent, "off");

						goOn.SetActive(false);
						goOff.SetActive(false);

						UILabel label = null;

						// Example: with _dayMapMissionMaxCount 3 and _dayMapPlayCount 1, the on
						// variant shows, and its label gets _dayMapMissionValue and 2 plays left.
						// At 3 plays the off variant shows, and the count passed is 0.
						if(GameGlobal.Instance()._dayMapPlayCount < GameGlobal.Instance()._dayMapMissionMaxCount)
						{
							goOn.SetActive(true);
							label = util.GetComponent<UILabel>(goOn, "Label");
						}
						else
						{
							goOff.SetActive(true);
							label = util.GetComponent<UILabel>(goOff, "Label");
						}

						if(label != null)
						{
							var localize = label.GetComponent<MojitoLocalize>();

							if(localize != null)
							{
								localize.Set(GameGlobal.Instance()._dayMapMissionValue, (GameGlobal.Instance()._dayMapMissionMaxCount - GameGlobal.Instance()._dayMapPlayCount));
							}
						}
					}
					else
					{
						goEvent.SetActive(false);
					}
				}
			}
		}
	}
	
	// 오늘의 맵 남은 시간 타이머
	IEnumerator CoDayMapTime(UILabel lblRemainTime)
	{
		if(lblRemainTime == null)
			yield break;

		while(true)
		{
			// Once the limit has passed, the label is held at zero and the refresh request is sent
			// again on every one-second tick, until new day-map data moves _dayMapLimitTime
			// forward.
			long remainTime				= GameGlobal.Instance()._dayMapLimitTime - TimeManager.GetCurrntUTCTime();

			if(remainTime < 0)
			{
				remainTime				= 0;

				// 시간 지났으니 변경 정보 요청
				NetworkProcess.Instance().Send_CG_TODAY_MAP_INFO();
			}

			lblRemainTime.text = string.Format("{0} {1}", StringManager.Instance().GetString("s1627"), StringManager.Instance().TimeToStr(remainTime, true));
			
			yield return new WaitForSeconds(1f);
		}
	}
	
	void ShowStep1()
	{
		if(_owner._Arg._IsFree)
		{
			_owner._Step1.Show(GUIPopupSettingStep1.TYPE.FREE);
		}
		else
		{
			_owner._Step1.Show(GUIPopupSettingStep1.TYPE.RANKING);
		}
	}
	
	/// <summary>
	/// Unlike Show, this also selects GUILD_MINOR when _IsGuild is set and _IsFree is not. It
	/// indexes the table directly, so the chosen key has to exist.
	/// </summary>
	int GetMapID(int btnIndex)
	{
		UIDefine.MAP_DISPLAY_ORDER order	= UIDefine.MAP_DISPLAY_ORDER.PRO;
		
		if(_owner._Arg._IsFree)
		{
			order							= UIDefine.MAP_DISPLAY_ORDER.PRACTICE;
		}
		else if (_owner._Arg._IsGuild)
		{
			order							= UIDefine.MAP_DISPLAY_ORDER.GUILD_MINOR;
		}

		var map_display_info				= DataManager.instance._mapDisplayInfoMap[(int)order];
		
		return map_display_info.mapID[btnIndex];
	}

	/// <summary>
	/// Uses the same table choice as GetMapID and returns the description text for the given slot.
	/// </summary>
	string GetMapDesc(int btnIndex)
	{
		UIDefine.MAP_DISPLAY_ORDER order	= UIDefine.MAP_DISPLAY_ORDER.PRO;
		
		if(_owner._Arg._IsFree)
		{
			order							= UIDefine.MAP_DISPLAY_ORDER.PRACTICE;
		}
		else if (_owner._Arg._IsGuild)
		{
			order							= UIDefine.MAP_DISPLAY_ORDER.GUILD_MINOR;
		}

	    var map_display_info				= DataManager.instance._mapDisplayInfoMap[(int)order];
	
		return map_display_info.mapDesc[btnIndex];
	}
	
	/// <summary>
	/// Turns a random slot (ID 0) into a real map: it collects the positive IDs among the three
	/// slots, shuffles them and takes the first. Example: {0, 12, 15} yields 12 or 15. With no
	/// positive ID the list is empty, and indexing [0] throws.
	/// </summary>
	int GetRandomMapID()
	{
		List<int> MapIDList						= new List<int>();
		
		UIDefine.MAP_DISPLAY_ORDER order		= UIDefine.MAP_DISPLAY_ORDER.PRO;
		
		if(_owner._Arg._IsFree)
		{
			order								= UIDefine.MAP_DISPLAY_ORDER.PRACTICE;
		}
        else if (_owner._Arg._IsGuild)
        {
            order = UIDefine.MAP_DISPLAY_ORDER.GUILD_MINOR;
        }
		
	    var map_display_info					= DataManager.instance._mapDisplayInfoMap[(int)order];
		
		if (map_display_info.mapID[0] > 0)
			MapIDList.Add(map_display_info.mapID[0]);
		
		if (map_display_info.mapID[1] > 0)
			MapIDList.Add(map_display_info.mapID[1]);
		
		if (map_display_info.mapID[2] > 0)
			MapIDList.Add(map_display_info.mapID[2]);
		
		MapIDList.Shuffle();
		
		return MapIDList[0];
	}
	
	public bool IsProcess
	{
		get { return _isProcess; }
	}
	
	/// <summary>
	/// Handles a tap on slot 0 or 1. The map is stored before the animation wait, so later steps
	/// read it through GameGlobal. A guest account sequence above zero skips step 1: it sets the
	/// RANKING and VS_USER types and the TEAM_4 grade, fills the room and the first user slot, and
	/// opens the instance popup. Otherwise a test run goes straight to the instance popup, and
	/// every other case goes to step 1. Hide runs last, after the next step is already shown.
	/// </summary>
	IEnumerator CoProcessBtn(Btn btn)
	{
		_isProcess				= true;
		_SelectType				= SELECT_TYPE.RANK;
		
		// 맵 결정
		int mapID				= GetMapID(btn._Index);
		
		if(mapID == 0)
		{
			mapID				= GetRandomMapID();
		}

		GameGlobal.Instance().SetCurMapId(mapID);

		// 버튼 누른거 삭제
		btn.PlayHide();
		_lblDesc.gameObject.GetComponent<Animation>().Play("btn_out");
		
		// 누른 버튼 애니 끝나길 기다림
		yield return StartCoroutine(util.WaitAnimation(btn._Go.GetComponent<Animation>(), "btn_select"));
		
		if(GameGlobal.Instance()._agitData._guestAcountSeq > 0)
		{
			_owner._Step1._Type = GUIPopupSettingStep1.TYPE.RANKING;
			_owner._Step2._Type = GUIPopupSettingStep2.TYPE.VS_USER;
			
			GameGlobal.Instance().SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4);
			GameGlobal.Instance().RoomSetting(GameGlobal.Instance().currentGradeType, GameGlobal.Instance().curMapID, 1, Define.ROOM_STATE.ROOM_STATE_WAIT);
			GameGlobal.Instance().UserAccountSetting(0, GameGlobal.Instance().OwnerInfo.accountSeq);
			
			_owner.ShowInstancePopup(true);			
		}
		else
		{
			if(_owner._Arg._IsTest)
			{
				_SelectType			= SELECT_TYPE.TEST;

				_owner.ShowInstancePopup(false, true);
			}
			else
			{
				// 다음 스텝 진행
				ShowStep1();
			}
		}
			
		Hide();
		_isProcess				= false;
	}

	/// <summary>
	/// Day-map counterpart of CoProcessBtn: the map always comes from _dayMapIndex, and there is no
	/// guest-account branch.
	/// </summary>
	IEnumerator CoProcessBtnDayMap(Btn btn)
	{
		_isProcess				= true;
		_SelectType				= SELECT_TYPE.RANK;

		GameGlobal.Instance().SetCurMapId(GameGlobal.Instance()._dayMapIndex);

		// 버튼 누른거 삭제
		btn.PlayHide();
		_lblDesc.gameObject.GetComponent<Animation>().Play("btn_out");
		
		// 누른 버튼 애니 끝나길 기다림
		yield return StartCoroutine(util.WaitAnimation(btn._Go.GetComponent<Animation>(), "btn_select"));
		
		if(_owner._Arg._IsTest)
		{
			_SelectType			= SELECT_TYPE.TEST;

			_owner.ShowInstancePopup(false, true);
		}
		else
		{
			// 다음 스텝 진행
			ShowStep1();
		}
			
		Hide();
		_isProcess				= false;
	}
	
	/// <summary>
	/// Stopping by name first means a repeated tap restarts the flow instead of running two at
	/// once. Slot 2 uses a separate coroutine name, so a day-map tap does not cancel a running
	/// CoProcessBtn.
	/// </summary>
	public void OnButton_btn_1(GameObject go)
	{
		StopCoroutine("CoProcessBtn");
		StartCoroutine("CoProcessBtn", _btns[0]);
	}
	
	void OnButton_btn_2(GameObject go)
	{
		StopCoroutine("CoProcessBtn");
		StartCoroutine("CoProcessBtn", _btns[1]);
	}

	void OnButton_btn_3(GameObject go)
	{
		StopCoroutine("CoProcessBtnDayMap");
		StartCoroutine("CoProcessBtnDayMap", _btns[2]);
	}

	/// <summary>
	/// Yields null, so the guild time label is rebuilt once per frame while the object is active.
	/// </summary>
	IEnumerator Co_RefreshGuildRemainTime()
	{
		while (true)
		{
			RefreshGuildMatch();

			yield return null;
		}
	}

	public void RefreshGuildMatch()
	{
		_lblGuildMatchRemainTime.text = StringManager.Instance().GetGuildRemainTime(true);
	}

	/// <summary>
	/// SetPlayTypeByGuildMatch has already set the map and the grade before this starts. The team
	/// choice also fills the room and first user slot from the current grade and map before the
	/// instance popup opens; the individual choice opens it without that. This coroutine neither
	/// calls Hide nor touches _isProcess.
	/// </summary>
	IEnumerator CoProcessBtnGuild(Btn btn)
	{
		// 버튼 누른거 삭제
		btn.PlayHide();
		_lblDesc.gameObject.GetComponent<Animation>().Play("btn_out");
		
		// 누른 버튼 애니 끝나길 기다림
		yield return StartCoroutine(util.WaitAnimation(btn._Go.GetComponent<Animation>(), "btn_select"));

		if (_owner._Step0._SelectType == GUIPopupSettingStep0.SELECT_TYPE.GUILD_INDIVISUAL)
		{
		}
		else
		{
			GameGlobal.Instance().RoomSetting(GameGlobal.Instance().currentGradeType, GameGlobal.Instance().curMapID, 1, Define.ROOM_STATE.ROOM_STATE_WAIT);
			GameGlobal.Instance().UserAccountSetting(0, GameGlobal.Instance().OwnerInfo.accountSeq);
		}
		
		_owner.ShowInstancePopup(true);
	}

	/// <summary>
	/// Example: an individual pick on a map whose logic entry has a nonzero map1vs1 gives
	/// INDIVIDUAL_2_GUILD_MINOR, and a zero value gives INDIVIDUAL_3_GUILD_MINOR. The team pick
	/// ignores map1vs1. The map ID needs an entry in _mapLogicInfoMap.
	/// </summary>
	void SetPlayTypeByGuildMatch()
	{
		var displayInfo				= DataManager.instance._mapDisplayInfoMap[100];
		int mapId					= displayInfo.mapID[0];
		
		GameGlobal.Instance().SetCurMapId(mapId);
		
		if (_SelectType == GUIPopupSettingStep0.SELECT_TYPE.GUILD_INDIVISUAL)
		{
			bool is1vs1				= DataManager.instance._mapLogicInfoMap[GameGlobal.Instance().curMapID].map1vs1 != 0;

			if (is1vs1)
			{
				_owner.SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2_GUILD_MINOR);
			}
			else
			{
				_owner.SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_GUILD_MINOR);
			}
		}
		else
		{
			_owner.SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4_GUILD_MINOR);
		}
	}

	/// <summary>
	/// The match-time check comes first, so nothing changes outside the window. _SelectType has to
	/// be set before SetPlayTypeByGuildMatch, which branches on it.
	/// </summary>
	void OnButton_btn_Guild_1(GameObject go)
	{
		if (GuildManager.instance.IsGuildMatchTime() == false)
		{
			PopupManager.ShowToastID("NONE_GUILD_TIME");

			return;
		}

		_SelectType = GUIPopupSettingStep0.SELECT_TYPE.GUILD_INDIVISUAL;
		SetPlayTypeByGuildMatch();

		StopCoroutine("CoProcessBtnGuild");
		StartCoroutine("CoProcessBtnGuild", _btnGuildIndivisual);
	}
	
	/// <summary>
	/// Team counterpart of the individual handler, with the same time check and the same order of
	/// steps.
	/// </summary>
	void OnButton_btn_Guild_2(GameObject go)
	{
		if (GuildManager.instance.IsGuildMatchTime() == false)
		{
			PopupManager.ShowToastID("NONE_GUILD_TIME");
			
			return;
		}
		
		_SelectType = GUIPopupSettingStep0.SELECT_TYPE.GUILD_TEAM;
		SetPlayTypeByGuildMatch();
		
		StopCoroutine("CoProcessBtnGuild");
		StartCoroutine("CoProcessBtnGuild", _btnGuildTeam);
	}

	void OnButton_btn_guild_schedule(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.GUILD_POPUP_HOTTIME,
		});
	}
	
	void OnButton_btn_guide_1(GameObject go)
	{
		ShowPopupMapGuide(GetMapID(0));
	}

	void OnButton_btn_guide_2(GameObject go)
	{
		ShowPopupMapGuide(GetMapID(1));
	}

	void OnButton_btn_guide_3(GameObject go)
	{
		ShowPopupMapGuide(GameGlobal.Instance()._dayMapIndex);
	}

	/// <summary>
	/// Opens the map guide for the given ID. For slots 0 and 1 this is the raw table ID, which can
	/// be 0 for a random slot.
	/// </summary>
	void ShowPopupMapGuide(int mapID)
	{
		var arg					= new POPUP_map_popup_guide.ARG();
		arg._guideType			= POPUP_map_popup_guide.GUIDE_TYPE.MAP;
        arg._mapID              = mapID;
		
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.MAP_POPUP_GUIDE,
			arg = arg,
		});
	}
}
