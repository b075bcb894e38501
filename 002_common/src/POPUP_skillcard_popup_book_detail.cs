/*
 * Drives the detail popup for one skill-card type and season in the card book, opened by its owner
 * popup through Initialize and then Show. Show works from shared DataManager book entries and
 * inventory state. It sets which rating button is visible, fills the description, draws the card
 * list into a pooled grid and asks the server for the average rating, which updates the star bars
 * when it answers. The owner's drag receiver stays disabled from Show until the close animation
 * ends. Rating itself is handed to the owner's rating popup, which calls back into RefreshBtns and
 * SendAndRefreshAveragePoint after a rating is sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GodLib;
using ObveVik.Packet;


public class POPUP_skillcard_popup_book_detail : MonoBehaviour
{

    POPUP_skillcard_popup_book _owner;

    int _skillType;
    string _skillSeason;
    /// <summary>
    /// Read fresh from the owner on every access, so the buttons follow a rating as soon as the
    /// owner's data changes; the season string must hold an integer or Convert.ToInt32 throws.
    /// </summary>
    float _ownerRating { get { return _owner.GetOwnerRating(_skillType, Convert.ToInt32(_skillSeason)); } }
    /// <summary>
    /// Set in Show from the inventory: whether the player owns this type in this season, which
    /// decides between the rate and the disabled button.
    /// </summary>
    bool _hasSkillType;

    UIScrollView _scrollView;
    UIGrid _grid;
    UILabel _lblStarPoint;
    /// <summary>
    /// Five sliders, one per star, filled in order by RefreshRating.
    /// </summary>
    List<UISlider> _lstPgbStarPoint = new List<UISlider>();

    GameObject _goDesc;
    UILabel _lblDesc;
    GameObject _goBtnDescLink;

    GameObject _goBtnStarPoint;
    GameObject _goBtnStarPointRe;
    GameObject _goBtnStarPointDisable;

    UITexture _texRewardIco;
    UILabel _lblRewardValue;

    GameObject _goBtnWebHelp;
    GameObject _goBtnSkillView;

    bool _initialized;
    /// <summary>
    /// Guards against opening the skill movie web view a second time before its close callback has
    /// run.
    /// </summary>
    bool _isShowWebView = false;


    /// <summary>
    /// Looks up child objects by fixed hierarchy paths and wires the click handlers. All three
    /// rating buttons share one handler, which decides what to do from the current state. A lock
    /// background is added so that a click outside the content closes the popup.
    /// </summary>
    void InitComponent()
    {
        _scrollView = util.GetComponent<UIScrollView>(gameObject, "ScrollView");
        _grid = util.GetComponent<UIGrid>(gameObject, "ScrollView/grid");
        _lblStarPoint = util.GetComponent<UILabel>(gameObject, "rating/label");

        for (int idx = 1; idx <= 5; ++idx)
        {
            UISlider pgb = util.GetComponent<UISlider>(gameObject, string.Format("rating/5star/{0}", idx));
            _lstPgbStarPoint.Add(pgb);
        }

        _goBtnStarPoint = util.Find(gameObject, "rating/btn_rating");
        _goBtnStarPointRe = util.Find(gameObject, "rating/btn_rating_re");
        _goBtnStarPointDisable = util.Find(gameObject, "rating/btn_rating_disable");

        _goDesc = util.Find(gameObject, "des");
        _lblDesc = util.GetComponent<UILabel>(gameObject, "des/Label");

        _goBtnDescLink = util.Find(gameObject, "btn_review");

        // The reward icon and value sit under the first-time rating button, so they are only
        // filled when that button is shown.
        _texRewardIco = util.GetComponent<UITexture>(_goBtnStarPoint, "reward_dia/ico");
        _lblRewardValue = util.GetComponent<UILabel>(_goBtnStarPoint, "reward_dia/Label");

        _goBtnWebHelp = util.Find(gameObject, "btn_help");
        _goBtnSkillView = util.Find(gameObject, "btn_movie_guide");

        // event
        UIEventListener.Get(util.Find(_goBtnStarPoint, "Background")).onClick = OnButton_btn_star_point;
        UIEventListener.Get(util.Find(_goBtnStarPointRe, "Background")).onClick = OnButton_btn_star_point;
        UIEventListener.Get(util.Find(_goBtnStarPointDisable, "Background")).onClick = OnButton_btn_star_point;
        UIEventListener.Get(util.Find(gameObject, "btn_review")).onClick = OnButton_btn_desc_link;
        UIEventListener.Get(util.Find(_goBtnWebHelp, "Background")).onClick = OnButton_btn_web_help;
        UIEventListener.Get(_goBtnSkillView).onClick = OnButton_btn_skill_view;

        GameObject closeBackground = util.AddLockBack(gameObject);
        UIEventListener.Get(closeBackground).onClick = OnButton_btn_close;
    }

    /// <summary>
    /// Component lookup runs only on the first call, so reopening the popup does not add duplicate
    /// sliders or listeners; the owner is replaced on every call.
    /// </summary>
    public void Initialize(POPUP_skillcard_popup_book owner)
    {
        if (!_initialized)
        {
            InitComponent();

            _initialized = true;
        }

        _owner = owner;
    }

    /// <summary>
    /// Call Initialize first, since every step here needs the cached components and the owner.
    /// </summary>
    public void Show(int type, string season, List<ITEM_SKILLCARD> lstItemSkillCard)
    {
        _owner._DragEventReceiver.enabled = false;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

        // Starts from the intro scale before activation so the first visible frame matches the
        // start of the open animation.
        transform.localScale = UIDefine.CommonPopupInAniStartScale;
        gameObject.SetActive(true);

        _skillType = type;
        _skillSeason = season;
        _hasSkillType = GameGlobal.Instance().Inventory.HasSkillTypeSeason(type, Convert.ToInt32(season));

        // Type and season are stored before these steps because each of them looks up data by
        // those two fields. The stars are cleared to zero first and redrawn once the server
        // returns the average.
        RefreshBtns();
        SetDescInfo();
        RefreshRating(0);
        MakeCardList(lstItemSkillCard, season);
        SendAndRefreshAveragePoint();

        StartCoroutine(CoShow());
    }

    /// <summary>
    /// Waits one frame after activation before playing the open animation.
    /// </summary>
    IEnumerator CoShow()
    {
        yield return null;

        Animation ani = GetComponent<Animation>();
        ani.Play("common_popup_in");
    }

    /// <summary>
    /// At most one of the three rating buttons is active. Owned and unrated shows the rate button,
    /// unowned and unrated shows the disabled one, and any nonzero rating shows the re-rate button.
    /// </summary>
    public void RefreshBtns()
    {
        _goBtnStarPoint.SetActive(_hasSkillType && _ownerRating == 0);
        _goBtnStarPointDisable.SetActive(!_hasSkillType && _ownerRating == 0);
        _goBtnStarPointRe.SetActive(_ownerRating != 0);

        var item = DataManager.instance._skillCardBookInfoList.Find(x => x.type == _skillType && x.season == _skillSeason);

        _goBtnWebHelp.SetActive(false);
        // The movie button appears only when the book entry has a web parameter, since
        // OnButton_btn_skill_view builds its URL from it.
        _goBtnSkillView.SetActive(item != null && !string.IsNullOrEmpty(item.web_desc_param));

        // The reward comes from misc server data by key; a missing key or a non-numeric value
        // makes the lookup or int.Parse throw.
        if (_goBtnStarPoint.activeSelf)
        {
            int rewardType = int.Parse(DataManager.instance._mapMiscServerData[MISC_SERVER_DATA.SkillCardRating_Reward_ItemType.ToString()]);
            int rewardInfo = int.Parse(DataManager.instance._mapMiscServerData[MISC_SERVER_DATA.SkillCardRating_Reward_ItemInfo.ToString()]);
            int rewardValue = int.Parse(DataManager.instance._mapMiscServerData[MISC_SERVER_DATA.SkillCardRating_Reward_ItemValue.ToString()]);
            string rewardIcoName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)rewardType, rewardInfo);
            UtilForNGUI.SetTexture2(_texRewardIco, rewardIcoName);
            _lblRewardValue.text = string.Format("+{0}", rewardValue);
        }
    }

    /// <summary>
    /// Sends the key as "type:season", for example type 3 and season "12" give "3:12". The reply is
    /// dropped if this object is gone or the request failed; otherwise its rating redraws the
    /// stars.
    /// </summary>
    public void SendAndRefreshAveragePoint()
    {
        string skilltypeSeason = _skillType + ":" + _skillSeason;
        WebNetworkMgr.instance.SendMiscSkillCardRatingAveragePoint((ObveVik.PacketWrapper pw) => 
        {
            if (util.Disconnected(this))
                return;

            if (!pw._Success)
                return;

            PacketReceiveMiscSkillCardRatingAveragePoint packet = pw._ReceivePacket as PacketReceiveMiscSkillCardRatingAveragePoint;
            RefreshRating(packet.item.rating);
        }, skilltypeSeason, false);
    }

    /// <summary>
    /// Returns an empty string when there is no book entry or it has no description index;
    /// otherwise it returns the localized string for the link index.
    /// </summary>
    string GetDescLink()
    {
        var item = DataManager.instance._skillCardBookInfoList.Find(x => x.type == _skillType && x.season == _skillSeason);
        if (item == null)
            return string.Empty;

        if (string.IsNullOrEmpty(item.desc_index))
            return string.Empty;

        return StringManager.Instance().GetString(item.desc_link_index);
    }

    public void SetDescInfo()
    {
        var item = DataManager.instance._skillCardBookInfoList.Find(x => x.type == _skillType && x.season == _skillSeason);
        if (item == null)
        {
            _goDesc.SetActive(false);
            _lblDesc.text = string.Empty;
            _goBtnDescLink.SetActive(false);
            return;
        }

        // The description block is shown only when the entry has a description index.
        _goDesc.SetActive(item.desc_index.Length > 0);
        _lblDesc.text = StringManager.Instance().GetString(item.desc_index);

        var desclink = GetDescLink();
        // The link button is shown only when the link text is non-empty and contains "http".
        if (string.IsNullOrEmpty(desclink) || !desclink.Contains("http"))
        {
            _goBtnDescLink.SetActive(false);
        }
        else
        {
            _goBtnDescLink.SetActive(true);
        }
    }

    /// <summary>
    /// Fills each star bar by how much of the rating falls inside it. For 3.4, bars 0 to 2 are
    /// full, bar 3 gets 0.4 and bar 4 stays empty. The label shows one decimal, here "3.4".
    /// </summary>
    void RefreshRating(float ratingPoint)
    {
        _lblStarPoint.text = string.Format("{0:F1}", ratingPoint);

        for (int idx = 0; idx < _lstPgbStarPoint.Count; ++idx)
        {
            var pgb = _lstPgbStarPoint[idx];

            var currentIdx = (float)(idx);
            var currentIdxNext = currentIdx + 1;
            if (currentIdxNext <= ratingPoint)
            {
                pgb.value = 1;
            }
            else if (currentIdx >= ratingPoint)
            {
                pgb.value = 0;
            }
            else
            {
                var diff = ratingPoint - currentIdx;
                pgb.value = diff;
            }
        }
    }

    /// <summary>
    /// Reuses the grid child at this index if there is one, adding the list component if needed.
    /// Otherwise it instantiates a new list prefab under the grid on the grid's layer.
    /// </summary>
    ITEM_skillcard_large_list GetGridItem(int gridIndex)
    {
        if (_grid.transform.childCount > gridIndex)
        {
            var pChild = _grid.transform.GetChild(gridIndex);
            return util.GetOrAddComponent<ITEM_skillcard_large_list>(pChild.gameObject);
        }
        else
        {
            GameObject goPrefab = ResourceManager.Load("Prefab/SKILLCARD_LARGE_LIST") as GameObject;
            GameObject go = ResourceManager.Instantiate(goPrefab, _grid.transform, _grid.gameObject.layer);
            return go.AddComponent<ITEM_skillcard_large_list>();
        }
    }

    /// <summary>
    /// Hides every grid child from startIndex onward, so that items pooled by an earlier, longer
    /// list do not stay visible.
    /// </summary>
    void ActiveFalseGridItems(int startIndex)
    {
        for (int idx = startIndex; idx < _grid.transform.childCount; ++idx)
        {
            if (_grid.transform.GetChild(idx).gameObject.activeSelf)
                _grid.transform.GetChild(idx).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// With no book entry for this type and season, every grid item is hidden and nothing is drawn.
    /// </summary>
    void MakeCardList(List<ITEM_SKILLCARD> lstItemSkillCard, string season)
    {
        var item = DataManager.instance._skillCardBookInfoList.Find(x => x.type == _skillType && x.season == season);
        if (item == null)
        {
            ActiveFalseGridItems(0);
            return;
        }

        // Sorts the caller's list in place: higher level first, then higher id first when levels
        // are equal.
        lstItemSkillCard.Sort((ITEM_SKILLCARD lhs, ITEM_SKILLCARD rhs) =>
        {
            var levelComp = lhs.level.CompareTo(rhs.level);
            if (levelComp != 0)
                return -levelComp;

            return -lhs.id.CompareTo(rhs.id);
        });

        int count = 0;
        for (var idx = 0; idx < lstItemSkillCard.Count; ++idx)
        {
            // Only cards of the shown season get a grid slot; count is the next free slot.
            if (lstItemSkillCard[idx].season != Convert.ToInt32(season))
                continue;

            var gridItem = GetGridItem(count);
            if (!gridItem.gameObject.activeSelf)
                gridItem.gameObject.SetActive(true);

            // Each card is drawn from a fresh SkillCard built from its id alone.
            gridItem.enabled = false;

            var userItemSkill = new USER_ITEM_SKILL() { iteminfo_skill_ID = lstItemSkillCard[idx].id };
            var skillCard = SkillCard.Create(userItemSkill);

            gridItem.Initialize(skillCard, 0);

            count++;
        }

        ActiveFalseGridItems(count);
        StartCoroutine(CoReposition());
    }

    /// <summary>
    /// Waits until the end of the frame so the grid lays out the items that MakeCardList has just
    /// shown or hidden, and then puts the scroll view back at its start.
    /// </summary>
    IEnumerator CoReposition()
    {
        yield return new WaitForEndOfFrame();

        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// Hides the popup only after the out animation ends, then resets the scale for the next open
    /// and gives drag input back to the owner.
    /// </summary>
    IEnumerator CoClose()
    {
        yield return StartCoroutine(util.WaitAnimation(GetComponent<Animation>(), "common_popup_out"));

        gameObject.SetActive(false);
        transform.localScale = UIDefine.CommonPopupInAniStartScale;
        _owner._DragEventReceiver.enabled = true;
    }

    #region EVENT

    void OnButton_btn_close(GameObject goBtn)
    {
        StartCoroutine(CoClose());
    }

    void OnButton_btn_desc_link(GameObject goBtn)
    {
        var descLink = GetDescLink();
        Application.OpenURL(descLink);
    }

    /// <summary>
    /// A dead misc server and the unowned, unrated case each show an error toast. Otherwise the
    /// rating popup opens in re-rate mode when a rating already exists.
    /// </summary>
    void OnButton_btn_star_point(GameObject goBtn)
    {
        if (_owner._IsMiscServerDead)
        {
            PopupManager.ShowToastID("ERROR_SKILLCARD_RATING_FAIL3");
            return;
        }

        if (!_hasSkillType && _ownerRating == 0)
        {
            PopupManager.ShowToastID("ERROR_SKILLCARD_RATING_FAIL1");
            return;
        }

        _owner._PopupRating.Show(_skillType, Convert.ToInt32(_skillSeason), _ownerRating > 0);
    }

    /// <summary>
    /// Opens the web help popup with the entry's web parameter; the help button itself is kept
    /// hidden by RefreshBtns.
    /// </summary>
    void OnButton_btn_web_help(GameObject go)
    {
        var item = DataManager.instance._skillCardBookInfoList.Find(x => x.type == _skillType && x.season == _skillSeason);
        if (item == null || string.IsNullOrEmpty(item.web_desc_param))
            return;

        PopupInfo popInfo = new PopupInfo();
        popInfo.popupType = PopupManager.POPUPTYPE.ITEM_WEB_HELP;
        popInfo.arg = item.web_desc_param;

        PopupManager.ShowPopupEx(popInfo);
    }

    /// <summary>
    /// The URL has the form web parameter, then language, then "/skill_s", season, "_", type, "_",
    /// language, ".mp4". The flag is set before the web view opens and cleared only by
    /// closeSkillMovie.
    /// </summary>
    void OnButton_btn_skill_view(GameObject go)
    {
        if(_isShowWebView)
        {
            MLog.Log("[POPUP_skillcard_popup_book_detail] alrease show");
            return;
        }

        var item = DataManager.instance._skillCardBookInfoList.Find(x => x.type == _skillType && x.season == _skillSeason);
        if (item == null || string.IsNullOrEmpty(item.web_desc_param))
            return;

        string language = ResourceManager.GetLanguage(ResourceManager.LangType, false);
        string url = item.web_desc_param + string.Format("{0}/skill_s{1}_{2}_{0}.mp4", language, item.season, item.type);
        _isShowWebView = true;
        Welmeza.DradevoManager.ShowWebview(url, closeSkillMovie);
          
    }

    /// <summary>
    /// Close callback from the web view; it allows the movie to be opened again.
    /// </summary>
    void closeSkillMovie()
    {
        _isShowWebView = false;
        MLog.Log("[POPUP_skillcard_popup_book_detail] closeSkillMovie");
    }

    #endregion
}
