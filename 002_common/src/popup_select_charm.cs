/*
 * Shows the charm selection popup: the description of the offered charms, a marker for special
 * ones, a charm image tinted by team color, and a refresh button. Init looks up the child objects
 * once and picks the charm image by map ability. Show loads the offered charms and starts a
 * countdown during which one refresh may be requested. RefreshSelectCharm can replace the list
 * afterwards, and the refresh button stays visible only until a refresh is used or the window
 * ends.
 */
using System.Collections;
using UnityEngine;

public class popup_select_charm : popup_base
{
    private enum CharmType : int
    {
        NORMAL,
        SPECIAL,
        MAX,
    }

    private int[] _selectCharmList;
    private int _refreshTime;
    private bool _isRefreshCharm = false;
    private GameObject _goRefresh;
    private GameObject _goSpecial;
    private UILabel _uiLabelDesc;
    private UISprite _uiSpriteCharm;
    private ModifyColor _modifyColor;

    public popup_select_charm()
    {

    }

    /// <summary>
    /// The setter keeps the button in sync: the refresh button is visible only while this is false.
    /// </summary>
    private bool IsRefreshSelectCharm
    {
        get { return _isRefreshCharm; }
        set
        {
            _isRefreshCharm = value;
            if (_goRefresh != null) _goRefresh.SetActive(!_isRefreshCharm);
        }
    }

    public override void Init(ingame_main main, CallBackFunc func = null)
    {
        base.Init(main, func);

        _goSpecial = util.Find(gameObject, "box/special");
        _goSpecial.SetActive(false);
        _goRefresh = util.Find(gameObject, "box/refresh");
        _goRefresh.SetActive(false);
        
        _uiLabelDesc = util.GetComponent<UILabel>(gameObject, "box/text_sub");

        GameObject charmObj = util.Find(gameObject, "box/img_charm");
        GameObject charm02Obj = util.Find(gameObject, "box/img_charm_02");
        // Only map abilities 9 and 10 choose an image; for any other value _uiSpriteCharm stays
        // null and Show skips the tint.
        if(_main.MapLogicInfo.mapAbilityID == 9)
        {
            charmObj.SetActive(true);
            charm02Obj.SetActive(false);

            _uiSpriteCharm = util.GetComponent<UISprite>(gameObject, "box/img_charm");
            _modifyColor = util.GetComponent<ModifyColor>(gameObject, "box/img_charm");
        }
        else if(_main.MapLogicInfo.mapAbilityID == 10)
        {
            charmObj.SetActive(false);
            charm02Obj.SetActive(true);

            _uiSpriteCharm = util.GetComponent<UISprite>(gameObject, "box/img_charm_02");
            _modifyColor = util.GetComponent<ModifyColor>(gameObject, "box/img_charm_02");
        }

        UIEventListener.Get(util.Find(gameObject, "box/refresh")).onClick = OnButtonRefreshCharm;
    }

    public void Show(int teamColor, int[] selectCharmList)
    {
        BackButtonController.instance.AddComponentEvent(this, "Cancel", 0.0f);

        _limitTime = _main.MapLogicInfo.charmSelectTime;
        // The refresh window is half the selection time, truncated: 15 seconds gives 7.
        _refreshTime = (int)(_limitTime * 0.5);

        _selectCharmList = selectCharmList;
        RefreshSelectCharm(selectCharmList);

        if (_uiSpriteCharm != null)
        {
            // 팀전일 때는 다른 이미지 사용
            if(PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
            {
                // teamColor indexes the team palette in team play and the normal palette
                // otherwise.
                _uiSpriteCharm.color = _modifyColor._colors_Team[teamColor];
            }
            else
            {
                _uiSpriteCharm.color = _modifyColor._colors[teamColor];
            }
        }

        base.Show();
        // Set after base.Show so the refresh button becomes visible for this showing.
        IsRefreshSelectCharm = false;
        StartCoroutine(CheckRefreshTime());
    }

    private void SetCharmInfo(int index)
    {
        // Indices past the list and unknown charm ids leave the label unchanged.
        if (_selectCharmList.Length <= index) return;

        CHARM_DATA data = DataManager.instance.GetCharmData(_selectCharmList[index]);
        if (data == null) return;

        _uiLabelDesc.text = StringManager.Instance().GetString(data.stringDescIndex);
        if (data.groupID > 0)
        {
            _goSpecial.SetActive(true);
        }
        else
        {
            _goSpecial.SetActive(false);
        }
    }

    protected override IEnumerator Close(bool useBetting)
    {
        // Returns at once if the popup is already hidden, so repeated closes do nothing.
        if (!gameObject.activeSelf)
            yield break;
        _main.ActiveBaseUI(true);
        _main.InGamePopupManager.ResetCurPopup();
        gameObject.SetActive(false);
        _main.SelectRegionObj.Close();
    }

    private void OnButtonRefreshCharm(GameObject go)
    {
        // Allows only one refresh request per showing; setting the flag also hides the button.
        if (!IsRefreshSelectCharm)
        {
            IsRefreshSelectCharm = true;
            NetworkProcess.Instance().Send_CG_SELECT_REFRESH_CHARM();
        }
    }

    public void RefreshSelectCharm(int[] refreshCharmList)
    {
        _selectCharmList = refreshCharmList;

        // Every entry writes the same label, so the description left showing belongs to the last
        // charm that has data.
        for (int i = 0; i < _selectCharmList.Length; ++i)
        {
            SetCharmInfo(i);
        }
    }

    private IEnumerator CheckRefreshTime()
    {
        int limitTime = _refreshTime;
        while (true)
        {
            // With a window of 7 this waits seven seconds before closing the refresh option.
            limitTime--;
            if (limitTime < 0) break;
            yield return new WaitForSeconds(1);
        }

        IsRefreshSelectCharm = true;
    }
}
