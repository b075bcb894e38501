/*
 * Keeps the last four skills used in a match and shows them as a strip of up to four thumbnail
 * cards, newest first, with a detail panel for the card the player taps. Init must run first: it
 * wires card clicks to ShowSkillInfo, the dark background to CloseSkillInfo and the toggle button
 * to ToggleSkillHistory, and it loads the map picture used to mark target blocks. AddUsedSkillInfo
 * appends to _usedSkills and redraws every filled slot. ShowSkillInfo maps a tapped slot back to a
 * list index and fills the panel, using SetPlayerInfo for the user and the target. _selSkillCard
 * holds the highlighted card and is shared by ShowSkillInfo, CloseSkillInfo and
 * ToggleSkillHistory.
 */
using System;
using System.Collections.Generic;
using System.Text;

using GodLib;
using Newtonsoft.Json;

using UnityEngine;

public class SkillHistory : MonoBehaviour
{
    private ingame_main _main = null;

    /// <summary>
    /// One recorded skill use. ShowSkillInfo shows a target player only when targetPlayerID is
    /// above 0 or at most -10, and a target block only when targetBlockID is above 0.
    /// </summary>
    public struct UsedSkillInfo
    {
        public long playerID;
        public int skillId;
        public int enchantAbilityId;
        public long targetPlayerID;
        public int targetBlockID;		// 글로벌 id
        public bool isDrawAbility;
    }
    /// <summary>
    /// Ordered oldest to newest and capped at _maxCount by AddUsedSkillInfo. Slot i in _skillCard
    /// shows entry Count - 1 - i.
    /// </summary>
    public List<UsedSkillInfo> _usedSkills = new List<UsedSkillInfo>();

    /// <summary>
    /// Item id looked up instead of the real skill for draw-ability entries, both for the thumbnail
    /// icon and for the detail card.
    /// </summary>
    private const int BLACK_SKILL_FRAME_ID = 9999;
    private const int _maxCount = 4;
	/// <summary>
	/// Thumbnail slots skillcard_01 to skillcard_04. Slot 0 always holds the newest entry.
	/// </summary>
	private GameObject[] _skillCard = new GameObject[_maxCount];
    private GameObject _selSkillCard = null;
    private UIMessageSkillCard _uiMessageSkillCard = null;
    /// <summary>
    /// Map block picture now shown in the detail panel. It is hidden before another one is shown.
    /// </summary>
    private GameObject _goPreTargetBlock = null;    
    /// <summary>
    /// Arrow whose z rotation sign ToggleSkillHistory reads as the open or closed state.
    /// </summary>
    private GameObject _goToggleArrow = null;

    /// <summary>
    /// Detail-panel label that carries the real skill's description when the card face shows the
    /// black draw-ability frame.
    /// </summary>
    private UILabel _lbDrawAbility = null;

    public GameObject CurSelSkillCard
    {
        get { return _selSkillCard; }
    }

	public void Init(ingame_main main)
	{
        _main = main;
		// Card names are one-based, so i = 0 finds skillcard_01. ShowSkillInfo later reads that
		// trailing digit back.
		for (int i = 0; i < _maxCount; ++i)
		{
			_skillCard[i] = util.Find(gameObject, string.Format("skillcard_somenail/slide_ani/skillcard/skillcard_0{0}", i + 1));
			_skillCard[i].SetActive(false);			

			UIEventTrigger trigger = _skillCard[i].AddComponent<UIEventTrigger>();
			EventDelegate eventDel = new EventDelegate();
			// NGUI binds this handler by method name, so renaming ShowSkillInfo silently breaks
			// the click.
			eventDel.Set(this, "ShowSkillInfo");
			// Each card passes itself as the argument, so one handler can tell which slot was
			// tapped.
			eventDel.parameters[0] = util.MakeParameter(_skillCard[i], typeof(GameObject));
			trigger.onClick.Add(eventDel);
		}

        GameObject goMsgSkillCard = NGUITools.AddChild(util.Find(gameObject, "info/skillcard"), ResourceManager.Load<GameObject>("Prefab/COMMON_SKILLCARD"));
        _uiMessageSkillCard = goMsgSkillCard.GetComponent<UIMessageSkillCard>();
        _uiMessageSkillCard.IsDummy = true;
        _uiMessageSkillCard.IsHistory = true;
        _uiMessageSkillCard.UseIngameString = false;

        _lbDrawAbility = util.Find(goMsgSkillCard, "PopUp_Label_skillcard_black").GetComponent<UILabel>();

		UIEventTrigger backTrigger = util.Find(gameObject, "info/black_back").AddComponent<UIEventTrigger>();
		EventDelegate closeEventDel = new EventDelegate();
		closeEventDel.Set(this, "CloseSkillInfo");
		backTrigger.onClick.Add(closeEventDel);

        UIEventTrigger toggleTrigger = util.Find(gameObject, "skillcard_somenail/slide_ani/bg/skillcard_toggle").AddComponent<UIEventTrigger>();
        EventDelegate toggleEventDel = new EventDelegate();
        toggleEventDel.Set(this, "ToggleSkillHistory");
        toggleTrigger.onClick.Add(toggleEventDel);
        _goToggleArrow = util.Find(gameObject, "skillcard_somenail/slide_ani/bg/skillcard_toggle/img_arrow");

        GameObject goBlockPivot = util.Find(gameObject, "info/block");
        // The target-block picture differs per map, so the prefab is chosen by mapID.
        GameObject goPrefab = ResourceManager.Load<GameObject>(string.Format("Prefab/SKILL_HISTORY_TARGET_BLOCK_{0}", _main.MapLogicInfo.mapID));
        // The local position is read before parenting and written back after it, which keeps the
        // prefab's own offset. The child is renamed "map" because ShowSkillInfo looks up pictures
        // under "block/map/".
        Vector3 vPos = goPrefab.transform.localPosition;
        GameObject goMapBlock = util.AddChild(goBlockPivot, goPrefab);
        goMapBlock.name = "map";
        goMapBlock.transform.localPosition = vPos;
	}

    public void AddUsedSkillInfo(long playerID, int skillId, int enchantAbilityId, long targetPlayerID, int targetBlockID, bool isDrawAbility)
    {
        UsedSkillInfo us;
        us.playerID = playerID;
        us.skillId = skillId;
        us.enchantAbilityId = enchantAbilityId;
        us.targetPlayerID = targetPlayerID;
        us.targetBlockID = targetBlockID;
        us.isDrawAbility = isDrawAbility;

        // Drops the oldest entry so no more than four are kept. For example, a fifth use removes
        // index 0 and the list stays at four.
        if (_usedSkills.Count >= _maxCount)
        {
            _usedSkills.RemoveAt(0);
        }
        _usedSkills.Add(us);

        // pivot walks the list forward while i walks the slots backward. With three entries, slot
        // 2 shows entry 0 and slot 0 shows entry 2, the newest.
        int pivot = 0;
        for (int i = _usedSkills.Count - 1; 0 <= i; --i, ++pivot)
        {
            // 충전된 슬롯들로만...
            ITEM_SKILLCARD itemSkill;
            int skillFrameId = _usedSkills[pivot].skillId;
            if (_usedSkills[pivot].isDrawAbility)
            {
                skillFrameId = BLACK_SKILL_FRAME_ID;
            }
            // If the item lookup fails, the slot is left untouched and keeps its earlier content
            // or stays hidden.
            if (DataManager.instance.GetItemInfo(skillFrameId, out itemSkill))
            {
                // icon
                UITexture texIcon = util.Find(_skillCard[i], "skill_icon_ani/img").GetComponent<UITexture>();
                // Turns the card sprite path into the history icon path. For example,
                // "/icon_group/img_skillcard/abc" becomes
                // "Sprite/icon_group/icon_skill_history/abc_history".
                string strIconName = itemSkill.spriteName.Replace("/icon_group/img_skillcard/", string.Empty);
                texIcon.mainTexture = ResourceManager.Load(string.Format("Sprite/icon_group/icon_skill_history/{0}_history", strIconName)) as Texture;
                // Thumbnails start grey. ShowSkillInfo turns only the tapped one white.
                texIcon.color = Color.grey;

                // frame
                GamePlayer player = _main.GetPlayInfo(_usedSkills[pivot].playerID);
                // Frame colour follows the user's slot index, using the team palette in team play
                // and the normal palette otherwise.
                if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
                {
                    util.Find(_skillCard[i], "skill_icon_ani/frame").gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_frame_history_{0}", util.TeamColorName[player.SlotIndex]);
                }
                else
                {
                    util.Find(_skillCard[i], "skill_icon_ani/frame").gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_frame_history_{0}", util.NormalColorName[player.SlotIndex]);
                };

                _skillCard[i].SetActive(true);

                // The newest slot plays the entry animation and older slots play the shift-down
                // animation, so cards look pushed along by each new use.
                if (i == 0)
                {
                    util.Find(_skillCard[i], "skill_icon_ani").GetComponent<Animation>().Play("ingame_ui_skill_history_use_in");
                }
                else
                {
                    util.Find(_skillCard[i], "skill_icon_ani").GetComponent<Animation>().Play("ingame_ui_skill_history_down");
                }

                // Watermarks are updated only for real skills. Draw-ability entries leave the
                // watermark object as it was.
                if (_usedSkills[pivot].isDrawAbility == false)
                {
                    Transform goWaterMark = util.FindChildRecursive(_skillCard[i].transform, "water_mark");
                    if (goWaterMark != null)
                    {
                        //워터마크가 활성화되어있다면 기존 이미지가 아니라 워터마크이미지로 바꾸어줌.
                        if (itemSkill.water_mark_pivot > 0)
                        {
                            goWaterMark.gameObject.SetActive(true);
                            UITexture waterMarkTex = goWaterMark.GetComponent<UITexture>();
                            if (waterMarkTex != null)
                            {
                                string filename = string.Format("Sprite{0}", itemSkill.water_mark_display);
                                UtilForNGUI.SetTexture2(waterMarkTex, filename);
                            }
                        }
                        else
                        {
                            goWaterMark.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    public void ShowSkillInfo(GameObject obj)
    {
        // Maps the slot name back to a list index. Trailing digit d belongs to slot d-1, which
        // holds entry Count - d. With three entries, skillcard_01 gives index 2 (the newest) and
        // skillcard_04 gives -1, which is rejected.
        int index = _usedSkills.Count - Convert.ToInt32(obj.name.Substring(obj.name.Length - 1));
        // 채워진 슬롯이 클릭된 경우, 이미 선택된 슬롯이 클릭된 경우를 제거 함..
        if (0 <= index && _selSkillCard != obj)
        {
            // 이전 선택 된 것..
            if (_selSkillCard != null)
            {
                util.Find(_selSkillCard, "skill_icon_ani/img").GetComponent<UITexture>().color = Color.gray;
            }

            // 선택 된 것..
            UITexture texIcon = util.Find(obj, "skill_icon_ani/img").GetComponent<UITexture>();
            texIcon.color = Color.white;
            _selSkillCard = obj;

            util.Find(_selSkillCard, "skill_icon_ani").GetComponent<Animation>().Play("ingame_ui_skill_history_touch");

            GameObject goInfo = util.Find(gameObject, "info");
            goInfo.SetActive(true);

            // 사용한 사람..
            SetPlayerInfo(util.Find(goInfo, "player_01"), _usedSkills[index].playerID);

            ///////////////////////////////////////////////////////////////////////////////
            // 스킬...
            _lbDrawAbility.gameObject.SetActive(_usedSkills[index].isDrawAbility);
            if (_usedSkills[index].isDrawAbility)
            {
                // 카드인식용으로 숫자를 넣음.
                _uiMessageSkillCard.SetSkillData(BLACK_SKILL_FRAME_ID, -1);

                ITEM_SKILLCARD card;
                // The card face shows the black frame, but the label still describes the real
                // skill stored in skillId.
                if (DataManager.instance.GetItemInfo(_usedSkills[index].skillId, out card))
                {
                    _lbDrawAbility.text = StringManager.Instance().GetSkillCardDesc(card, -1, true, true);
                }
            }
            else
            {
                _uiMessageSkillCard.SetSkillData(_usedSkills[index].skillId, _usedSkills[index].enchantAbilityId);
            }

            // 대상 유저..
            if (0 < _usedSkills[index].targetPlayerID || _usedSkills[index].targetPlayerID <= -10)
            {
                GameObject goTarget = util.Find(goInfo, "player_02");
                goTarget.SetActive(true);
                SetPlayerInfo(goTarget, _usedSkills[index].targetPlayerID);
            }
            else
            {
                util.Find(goInfo, "player_02").SetActive(false);
            }

            // 대상 블록..
            if (0 < _usedSkills[index].targetBlockID)
            {
                util.Find(goInfo, "block").SetActive(true);

                // 이전 것 정리..
                if (_goPreTargetBlock != null)
                {
                    _goPreTargetBlock.SetActive(false);
                }

                // 블록
                GameObject regionInfo = _main.GetRegion(_usedSkills[index].targetBlockID);
                block_link countryInfo = regionInfo.GetComponent<block_link>();
                if (countryInfo != null)
                {
                    // 이름 지정
                    util.Find(goInfo, "block/name/text_name").gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetString(countryInfo.blockName);

                    // 배경 이미지...
                    if (countryInfo.blockType == ingame_main.Block.Type.BT_MINI_BATTLE && _main.MiniBattleSettingInfo.miniBattleType == (int)MINI_BATTLE_TYPE.MBT_ROCK_SIZER_PAPER)
                    {
                        _goPreTargetBlock = util.Find(goInfo, string.Format("block/map/{0}_1", countryInfo.blockName));
                    }
                    else
                    {
                        _goPreTargetBlock = util.Find(goInfo, string.Format("block/map/{0}", countryInfo.blockName));
                    }
                    _goPreTargetBlock.SetActive(true);
                }
            }
            else
            {
                util.Find(goInfo, "block").SetActive(false);
            }
        }
    }

    private void SetPlayerInfo(GameObject goPlayer, long playerID)
    {
        // The nickname is set before the character lookup. If that lookup fails, the method
        // returns early and leaves the portrait and colours of whichever player this panel showed
        // before.
        GamePlayer player = _main.GetPlayInfo(playerID);

        // 닉네임
        util.FindChildRecursive(goPlayer.transform, "text_player_name").gameObject.GetComponent<UILabel>().text = player.NickName();

        // 캐릭터 
        ITEM_CHARACTER infoCharacter;
        if (false == DataManager.instance.GetItemInfo(player.EquipInfo.character.iteminfo_char_ID, out infoCharacter))
        {
            return;
        }

        util.FindChildRecursive(goPlayer.transform, "img_portrait").gameObject.GetComponent<UITexture>().mainTexture = ResourceManager.Load(string.Format("Sprite{0}", infoCharacter.portraitName)) as Texture;

        // 색갈
        if (!PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
        {
            util.FindChildRecursive(goPlayer.transform, "img_name_bar").gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_img_player_name_{0}", util.NormalColorName[player.SlotIndex]);
            util.FindChildRecursive(goPlayer.transform, "bg_character").gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_frame_character_{0}", util.NormalColorName[player.SlotIndex]);
        }
        else
        {
            util.FindChildRecursive(goPlayer.transform, "img_name_bar").gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_img_player_name_{0}", util.TeamColorName[player.SlotIndex]);
            util.FindChildRecursive(goPlayer.transform, "bg_character").gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_frame_character_{0}", util.TeamColorName[player.SlotIndex]);
        }
    }

    public void ToggleSkillHistory()
    {
        // A positive z on the arrow means the strip is hidden, so it slides in. Otherwise the
        // detail panel is closed and the selection cleared before the strip slides out.
        if (0.0f < _goToggleArrow.transform.localRotation.z)
        {
            util.Find(gameObject, "skillcard_somenail/slide_ani").GetComponent<Animation>().Play("ingame_ui_skill_history_slide_in");
        }
        else
        {
            CloseSkillInfo();
            util.Find(gameObject, "skillcard_somenail/slide_ani").GetComponent<Animation>().Play("ingame_ui_skill_history_slide_out");
        }

        // Negating z makes a pure z rotation of angle θ into -θ. This flips the arrow and the
        // state the next toggle reads.
        Quaternion quaternion = _goToggleArrow.transform.localRotation;
        quaternion.z = quaternion.z * -1.0f;
        _goToggleArrow.transform.localRotation = quaternion;
    }

    public void CloseSkillInfo()
    {
        GameObject goInfo = util.Find(gameObject, "info");
        goInfo.SetActive(false);

        // Clearing the selection lets the same card be opened again, because ShowSkillInfo ignores
        // a click on _selSkillCard.
        if (_selSkillCard != null)
        {
            util.Find(_selSkillCard, "skill_icon_ani/img").GetComponent<UITexture>().color = Color.gray;
            _selSkillCard = null;
        }
    }
}
