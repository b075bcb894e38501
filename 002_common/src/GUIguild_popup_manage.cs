/*
 * Guild management popup with two tabs: a member list with the join setting and a member count,
 * and an invite search that shows a single user. Initialize stores the owning GUIguild, builds the
 * components and the single invite result row once, registers the close action with the back
 * button, clears the search and resets the state so that SetState(MANAGE) rebuilds the member
 * list. Member actions send a request through GuildManager and, on success, request the member
 * list again and rebuild the grid. Each reply callback first checks whether the popup still
 * exists. Closing refreshes the parent guild view for its current state, plays the out animation
 * and then deactivates the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIguild_popup_manage : MonoBehaviour
{
    public enum State
    {
        NONE,
        MANAGE,
        INVITE,
    }

    //컴포넌트
    private GUIguild							_guiGuild;

    /// <summary>
    /// The current tab. SetState returns early when asked for the tab that is already set.
    /// </summary>
    private GUIguild_popup_manage.State			_state		= State.NONE;

    private UIGrid								_grid;
    private UIScrollView						_scrollView;
    private UIPanel								_panel;

    private UILabel								_lblCount;
    private UIToggle							_tgJoinPossible;
    private UIToggle							_tgJoinImpossible;
    private UITexture							_texNationalFlag;

    private UIDefine.BtnTab						_btnTabManage			= new UIDefine.BtnTab();
    private UIDefine.BtnTab						_btnTabInvite			= new UIDefine.BtnTab();

    private UIToggle							_tgSearchByNick;
    private UIInput								_ipSearch;
    private GameObject							_goPivotSearchResult;
    /// <summary>
    /// The single result row under the search pivot. It is reused for every search and hidden when
    /// no user is found.
    /// </summary>
    private ITEM_guild_manage_list				_item;
    /// <summary>
    /// Guards the one-time setup, so reopening the popup does not create a second result row.
    /// </summary>
    private bool								_initialized;

    public void Initialize(GUIguild guiGuild)
    {
        _guiGuild = guiGuild;
        
        if (_initialized == false)
        {
            InitComponent();

            // 유저 초대 리스트
            GameObject goResourceItem = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_MANAGE_LIST") as GameObject;
            GameObject goInstance = ResourceManager.Instantiate(goResourceItem, _goPivotSearchResult.transform, _goPivotSearchResult.layer);
            _item = goInstance.AddComponent<ITEM_guild_manage_list>();
            _item.Initialize(this, ITEM_guild_manage_list.TYPE.INVITE);

            _initialized = true;
        }

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

        _item.gameObject.SetActive(false);
        gameObject.SetActive(true);

        // 검색보드 초기화
        _ipSearch.value = string.Empty;

        // Reset to NONE so the next call always passes SetState's same-state check and rebuilds
        // the member list. Without it, reopening on the manage tab would show stale data.
        _state = State.NONE;

        SetState(State.MANAGE);
    }

    private void InitComponent()
    {
        _btnTabManage.Init(util.Find(gameObject, "tab1"));
        _btnTabInvite.Init(util.Find(gameObject, "tab2"));

        _panel			= util.GetComponent<UIPanel>(gameObject);
        _scrollView		= util.GetComponent<UIScrollView>(gameObject, "tab1/on/manage/ScrollView");
        _grid			= util.GetComponent<UIGrid>(gameObject, "tab1/on/manage/ScrollView/grid");

		util.AddLockBack(gameObject);

        _lblCount				= util.GetComponent<UILabel>(gameObject, "tab1/on/manage/title/guild_count/count/count_label");
        _tgJoinPossible			= util.GetComponent<UIToggle>(gameObject, "tab1/on/manage/title/Togglejoin1");
        _tgJoinImpossible		= util.GetComponent<UIToggle>(gameObject, "tab1/on/manage/title/Togglejoin2");
        _texNationalFlag		= util.GetComponent<UITexture>(gameObject, "tab1/on/manage/title/guild_count/national_flag/flag");

        _tgSearchByNick = util.GetComponent<UIToggle>(gameObject, "tab2/on/invite/ToggleNickName");
        _ipSearch = util.GetComponent<UIInput>(gameObject, "tab2/on/invite/search/Input");
        // The search input accepts at most 12 characters.
        _ipSearch.characterLimit = 12;
        _goPivotSearchResult = util.Find(gameObject, "tab2/on/invite/pivotItem");

        List<EventDelegate> lst = new List<EventDelegate>();
        // Pressing submit in the input and clicking the search button both lead to OnSubmit.
        lst.Add(new EventDelegate(OnSubmit));
        _ipSearch.onSubmit = lst;
        _ipSearch.label.UseArial = true;

        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick				= OnButton_btn_close;
        UIEventListener.Get(_btnTabManage._Go).onClick								= OnButton_btn_tab_manage;
        UIEventListener.Get(_btnTabInvite._Go).onClick								= OnButton_btn_tab_invite;
        // Both join toggles share one handler, which sends the state of the join-possible toggle.
        UIEventListener.Get(_tgJoinPossible.gameObject).onClick						= OnButton_btn_toggle_join;
        UIEventListener.Get(_tgJoinImpossible.gameObject).onClick					= OnButton_btn_toggle_join;
        UIEventListener.Get(util.Find(gameObject, "tab2/on/invite/search/btn_search")).onClick	= OnButton_btn_search;
    }
	
	private void SetState(GUIguild_popup_manage.State state)
    {
        if (_state == state)
        {
            return;
        }

        _state = state;

        _panel.Refresh();

        // MANAGE and INVITE each turn exactly one tab on; NONE would turn both off.
        _btnTabManage.SetOn(_state == State.MANAGE);
        _btnTabInvite.SetOn(_state == State.INVITE);

        if (_state == State.MANAGE)
        {
            RefreshManageInfo();
        }
        else if (_state == State.INVITE)
        {
            RefreshInvite();
        }
    }

    private bool ProcessCanSubmit()
    {
        return true;
    }

    /// <summary>
    /// Callback for both kinds of search. this == null uses Unity's check for a destroyed object,
    /// so a reply arriving after the popup is destroyed does nothing. The input is cleared on every
    /// reply.
    /// </summary>
    private void OnFinishSearch()
    {
        if (this == null || gameObject == null)
        {
            return;
        }

        _ipSearch.value = string.Empty;
        GuildUserInfo info = GuildManager.instance._searchResultInviteGuildUserInfo;

        // 닉네임 검색이 아닐 때만 실패를 표시한다.
        if (info == null)
        {
            // A failed search shows an error popup only for the non-nickname search. In both cases
            // the result row is hidden.
            if (_tgSearchByNick.value == false)
            {
                PopupManager.ShowPopupEx(new PopupInfo()
                {
                    popupType	= PopupManager.POPUPTYPE.OK,
                    message		= StringManager.Instance().GetString("r_account_error_1")
                });
            }

            _item.gameObject.SetActive(false);
            return;
        }

        _item.gameObject.SetActive(true);
        _item.Refresh(info);
    }

    private void OnSubmit()
    {
        if (ProcessCanSubmit() == false)
        {
            return;
        }

        // Whitespace-only input is ignored: the trimmed text is empty, so no request is sent.
        string strText = _ipSearch.value.Trim();

        if (strText.Length <= 0)
        {
            return;
        }

        // The nickname toggle picks which GuildManager search is sent; both report back to
        // OnFinishSearch.
        if (_tgSearchByNick.value == true)
        {
            GuildManager.instance.SendGuildUserSearchInfoByNick(OnFinishSearch, _ipSearch.value);
        }
        else
        {
            GuildManager.instance.SendGuildUserSearchInfo(OnFinishSearch, _ipSearch.value);
        }
    }

    private void RefreshInvite()
    {
    }
	
	private void RefreshManageInfo()
    {
        GuildInfo guildInfo = GuildManager.instance._ownerGuildInfo;
        int count = GuildManager.instance._lstGuildUserInfo.Count;
        // The count and the maximum get separate NGUI color tags. With 12 members and a maximum of
        // 30, the label reads 12 / 30 in two colors.
        _lblCount.text = string.Format("[ffde47]{0}[-] [ffffff]/ {1}[-]", count, guildInfo.user_count_max);
        util.SetNationalFlag(_texNationalFlag, guildInfo.mcc);

        // 길드 가입 설정
        _tgJoinPossible.value = guildInfo.join_flag;
        // The two toggles are kept opposite, both derived from the guild's join_flag.
        _tgJoinImpossible.value = !_tgJoinPossible.value;

        GameObject goResourceItem = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_MANAGE_LIST") as GameObject;
        for (int i = 0; i < GuildManager.instance._lstGuildUserInfo.Count; i++)
        {
            GuildUserInfo info = GuildManager.instance._lstGuildUserInfo[i];

            ITEM_guild_manage_list item = null;

            // Grid children are reused by index. A new row is created only when the grid has fewer
            // children than there are members.
            if (_grid.transform.childCount > i)
            {
                Transform trItem = _grid.transform.GetChild(i);
                item = trItem.GetComponent<ITEM_guild_manage_list>();
            }
            else
            {
                GameObject goInstance = ResourceManager.Instantiate(goResourceItem, _grid.transform, _grid.gameObject.layer);
                item = goInstance.AddComponent<ITEM_guild_manage_list>();
                item.Initialize(this, ITEM_guild_manage_list.TYPE.MANAGE);
            }

            item.Refresh(info);
        }

        for (int i = 0; i < _grid.transform.childCount; i++)
        {
            Transform tr = _grid.transform.GetChild(i);

            if (tr == null)
            {
                continue;
            }

            // Rows beyond the member count are hidden, not destroyed. With 5 rows and 3 members,
            // rows 0 to 2 are refreshed and shown and rows 3 and 4 are hidden. A later list of 6
            // reuses all 5 rows and creates one more.
            tr.gameObject.SetActive(GuildManager.instance._lstGuildUserInfo.Count > i);
        }

        StartCoroutine(CoRefreshGrid());
    }

    private IEnumerator CoRefreshGrid()
    {
        // Reposition and the scroll reset wait until the end of the frame in which the rows were
        // refreshed and shown or hidden.
        yield return new WaitForEndOfFrame();

        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// The banish reply carries no success value, so the member list is requested and rebuilt after
    /// any reply, as long as the popup still exists.
    /// </summary>
    public void BanishUser(GuildUserInfo info)
    {
        GuildManager.instance.SendGuildBanish(() =>
        {
            if (this == null || gameObject == null)
            {
                return;
            }

            GuildManager.instance.SendGuildUserInfoList((success) =>
            {
                if (this == null || gameObject == null)
                {
                    return;
                }

                RefreshManageInfo();
            }, true);
        }, info.account_seq);
    }

    /// <summary>
    /// Sends an invite by account sequence. Only a successful reply shows a toast naming the
    /// invited user.
    /// </summary>
    public void InviteUser(GuildUserInfo info)
    {
        GuildManager.instance.SendGuildInvite((success) =>
            {
                if (this == null || gameObject == null)
                {
                    return;
                }

                if (success == false)
                {
                    return;
                }

                PopupManager.ShowToastID("GUILD_MANAGE_INVITE_MSG2", info.nickname);
            }, info.account_seq);
    }

    /// <summary>
    /// Sets the member's grade to GUILD_USER_ADMIN. On success a toast is shown, then the member
    /// list is requested and rebuilt.
    /// </summary>
    public void AddAdmin(GuildUserInfo info)
    {
        GuildManager.instance.SendGuildUpdateUserGrade((success) =>
            {
                if (this == null || gameObject == null)
                {
                    return;
                }

                if (success == false)
                {
                    return;
                }

                PopupManager.ShowToastID("GUILD_MANAGE_GRADE_SUCCESS");

                GuildManager.instance.SendGuildUserInfoList((s) =>
                    {
                        if (this == null || gameObject == null)
                        {
                            return;
                        }

                        RefreshManageInfo();
                    }, true);

            }, info, Define.GUILD_USER_GRADE.GUILD_USER_ADMIN);
    }

    /// <summary>
    /// Follows the same path as AddAdmin, with the grade set back to GUILD_USER_USER.
    /// </summary>
    public void DeleteAdmin(GuildUserInfo info)
    {
        GuildManager.instance.SendGuildUpdateUserGrade((success) =>
            {
                if (this == null || gameObject == null)
                {
                    return;
                }

                if (success == false)
                {
                    return;
                }

                PopupManager.ShowToastID("GUILD_MANAGE_GRADE_SUCCESS");

                GuildManager.instance.SendGuildUserInfoList((s) =>
                    {
                        if (this == null || gameObject == null)
                        {
                            return;
                        }

                        RefreshManageInfo();
                    }, true);
            }, info, Define.GUILD_USER_GRADE.GUILD_USER_USER);
    }

    /// <summary>
    /// On success, the same grade toast is shown and the member list is requested and rebuilt, as
    /// after a grade change.
    /// </summary>
    public void ChangeMaster(GuildUserInfo info)
    {
        GuildManager.instance.SendGuildChangeMaster((success) =>
            {
                if (this == null || gameObject == null)
                {
                    return;
                }

                if (success == false)
                {
                    return;
                }

                PopupManager.ShowToastID("GUILD_MANAGE_GRADE_SUCCESS");

                GuildManager.instance.SendGuildUserInfoList((s) =>
                {
                    if (this == null || gameObject == null)
                    {
                        return;
                    }

                    RefreshManageInfo();
                }, true);
            }, info);
    }
	
	/// <summary>
	/// If the parent guild view is in its history state, the history is sent and refreshed before
	/// the out animation. The popup is deactivated only after the animation finishes.
	/// </summary>
	private IEnumerator CoClose()
	{
        if (_guiGuild._state == GUIguild.State.HISTORY)
        {
            _guiGuild._guiGuildHistory.SendAndRefresh();
        }

		yield return StartCoroutine(util.WaitAnimation(animation, "common_popup_out"));
		
        gameObject.SetActive(false);
	}

    #region 버튼 이벤트
	
	private void OnButton_btn_close(GameObject go)
    {
        // Refreshes the parent's member list when it is in the member state, so changes made here
        // appear there.
        if (_guiGuild._state == GUIguild.State.MEMBER)
        {
            _guiGuild._guiGuildMember.RefreshGuildMember();
        }

		StartCoroutine(CoClose());
    }

    private void OnButton_btn_toggle_join(GameObject go)
    {
        // Sends the join-possible toggle's value. The reply callback copies the toggle's value at
        // that moment into the owner guild info.
        GuildManager.instance.SendGuildUpdateJoinFlag(() =>
        {
            GuildManager.instance._ownerGuildInfo.join_flag = _tgJoinPossible.value;
        }, _tgJoinPossible.value);
    }

    private void OnButton_btn_tab_manage(GameObject go)
    {
        SetState(State.MANAGE);
    }

    private void OnButton_btn_tab_invite(GameObject go)
    {
        SetState(State.INVITE);
    }

    private void OnButton_btn_search(GameObject go)
    {
        OnSubmit();
    }

    #endregion
}
