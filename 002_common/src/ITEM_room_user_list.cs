/*
 * Shows one slot in a room's user list as an invite button, an invited user's card (portrait,
 * level, name, guild) or a lock. Initialize must be called first because it resolves the child
 * objects the other methods use. SetFriendInfoReceived and SetGameUser switch between the invite
 * and invited views using a shared flag. User details are filled in only when that flag is set and
 * the user has a nonzero character ID. The invite button passes this slot to the callback from
 * SetClickCb, but only for the host and only when the slot holds no user with a positive account
 * sequence.
 */
using UnityEngine;
using System;

public class ITEM_room_user_list : MonoBehaviour
{
	public long _Seq;

	GameObject _goInvite;
	GameObject _goInvited;
	GameObject _goLock;
	GameObject _goRoomManager;
	GameObject _goHiddenCardIcon;

	UILabel _lblLevel;
	UILabel _lblName;
	UITexture _texImg;

	GameObject _goGuildName;
	UILabel _lblGuildName;

	GameObject _goFriendInvite;
	GameObject _goGuildInvite;

	/// <summary>
	/// Chooses which of the invite and invited views is visible; both setters read it.
	/// </summary>
	bool _friendInfoReceived = false;

	public int _SlotNum { get; private set; }

	public GameUser _GameUser { get; private set; }

	Action<ITEM_room_user_list> _clickCb;

	GameObject _go_buff_stat_object = null;

	void InitComponent()
	{
		_goInvite = util.Find(gameObject, "invite");
		_goInvited = util.Find(gameObject, "invited");
		_goLock = util.Find(gameObject, "lock");

		_goRoomManager = util.Find(gameObject, "invited/room_manager");

		_lblLevel = util.GetComponent<UILabel>(gameObject, "invited/lv_name/lv_num");
		_lblName = util.GetComponent<UILabel>(gameObject, "invited/lv_name/name");
		_texImg = util.GetComponent<UITexture>(gameObject, "invited/background/char_box/char_00");

		_goGuildName = util.Find(gameObject, "invited/lv_name/GuildName");
		_lblGuildName = util.GetComponent<UILabel>(_goGuildName);

		_goFriendInvite = util.Find(gameObject, "invite/label");
		_goGuildInvite = util.Find(gameObject, "invite/label_guild");

		var goBtnFriend = util.Find(gameObject, "invite/btn_friend");
		UIEventListener.Get(goBtnFriend).onClick = OnButton_btn_invite;

		_go_buff_stat_object = util.Find(gameObject, "invited/background/stat_info");
		_goHiddenCardIcon = util.Find(_goInvited, "background/ico_change_hidden");
	}

	public void Initialize(int slotNum)
	{
		InitComponent();

		_lblName.text = string.Empty;
		_lblLevel.text = string.Empty;
		_texImg.mainTexture = null;
		_lblGuildName.text = string.Empty;

		// The friend or guild invite label is shown depending on whether the current grade type is
		// a guild match.
		_goFriendInvite.SetActive(!PlayTypeHelper.Instance().IsGuildMatch(GameGlobal.Instance().currentGradeType));
		_goGuildInvite.SetActive(PlayTypeHelper.Instance().IsGuildMatch(GameGlobal.Instance().currentGradeType));

		_goLock.SetActive(false);

		// The slot number is stored last, after the view has been reset to empty.
		_SlotNum = slotNum;
	}

	public void SetLock()
	{
		_goLock.SetActive(true);
		_goInvite.SetActive(false);
		_goInvited.SetActive(false);
	}

	void SetUserEquipInfo(USER_EQUIP_INFO info)
	{
		var characterInfo = info.character;
		// An unknown character ID logs and returns before the hidden-card icon, portrait and buff
		// stats are touched, so they keep their previous state.
		if (!DataManager.instance._itemCharacterMap.ContainsKey(characterInfo.iteminfo_char_ID))
		{
			GodLib.MLog.LogCritical("SetUserEquipInfo failed invalid iteminfo_char_ID: " + characterInfo.iteminfo_char_ID);
			return;
		}

		if (characterInfo.hidden_card > 0)
		{
			_goHiddenCardIcon.SetActive(true);
		}
		else
		{
			_goHiddenCardIcon.SetActive(false);
		}

		var item = DataManager.instance._itemCharacterMap[characterInfo.iteminfo_char_ID];
		var path = string.Format("Sprite/icon_group/icon_character/{0}", item.largeportraitName);
		UtilForNGUI.SetTexture2(_texImg, path);

		util.ShowBuffStat(_go_buff_stat_object, characterInfo.iteminfo_char_ID, _texImg.depth, true);
	}

	void SetGameUser(USER_INFO info)
	{
		_lblName.text = Utility.ByteToString(info.nickName);
		if (info.accountSeq != GameGlobal.Instance().OwnerInfo.accountSeq)
		{
			// Only names of players other than the owner switch to Arial.
			_lblName.UseArial = true;
		}

		_lblLevel.text = util.GetUserLevel(info.exp).ToString();

		// The guild name row is shown only for a positive guild sequence, though the label text is
		// set in both cases.
		_goGuildName.SetActive(info.guildSeq > 0);
		_lblGuildName.text = Utility.ByteToString(info.guildName);
	}

	public void SetRoomManster(bool flag)
	{
		_goRoomManager.SetActive(flag);
	}

	public void SetFriendInfoReceived(bool flag)
	{
		_friendInfoReceived = flag;

		_goInvite.SetActive(!_friendInfoReceived);
		_goInvited.SetActive(_friendInfoReceived);
	}

	public void SetGameUser(GameUser gameUser)
	{
		_GameUser = gameUser;

		// The views are reapplied from the stored flag, and the room manager marker is cleared.
		// SetRoomManster must therefore be called after this to show it.
		_goInvite.SetActive(!_friendInfoReceived);
		_goInvited.SetActive(_friendInfoReceived);
		_goRoomManager.SetActive(false);

		if (!_friendInfoReceived)
			return;

		if (gameUser == null)
			return;
		// A zero character ID leaves the invited view visible but skips filling in the user
		// details.
		if (gameUser._equipInfo.character.iteminfo_char_ID == 0)
			return;
		SetUserEquipInfo(gameUser._equipInfo);
		SetGameUser(gameUser._userInfo);
	}

	public void SetClickCb(Action<ITEM_room_user_list> cb)
	{
		_clickCb = cb;
	}

	void OnButton_btn_invite(GameObject goBtn)
	{
		if (!GameGlobal.Instance().isHost) // 방장
			return;

		// A slot already holding a user with a positive account sequence ignores the invite click.
		if (null != _GameUser && 0 < _GameUser._userInfo.accountSeq)
			return;

		if (null != _clickCb)
		{
			_clickCb(this);
		}
	}
}
