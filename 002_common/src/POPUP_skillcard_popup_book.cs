/*
 * Skill card collection book popup. It groups book entries from the data tables by season and
 * shows them 24 per page in a pool of reused slots. Arrow buttons, swipes and page dots handle
 * paging, and a dropdown picks the season. A persisted toggle shows or hides names. A request for
 * the user's rating points sets the blind and "on" markers and unlocks item clicks once it
 * answers. In gacha mode the season picker, count and markers are hidden. InitComponent must run
 * first because the season setup reads _arg and the found controls. SetCurrentSkillCardBookList
 * must fill the lists and _maxPage before Refresh reads them.
 */
using UnityEngine;
using System.Collections.Generic;
using GodLib;
using ObveVik.Packet;

public class POPUP_skillcard_popup_book : POPUP_Base {
    
    /// <summary>
    /// Comes from the popup argument in InitComponent. _CurrentSeason is rewritten whenever the
    /// book list is rebuilt for a season.
    /// </summary>
    public ARG _arg;

    /// <summary>
    /// Pool of _pageItemCount slots, created once in OnInitialized and reinitialized by every
    /// Refresh.
    /// </summary>
    private List<ITEM_skillcard_small_list> _lstItem = new List<ITEM_skillcard_small_list>();
    /// <summary>
    /// Index-aligned with _lstCurrentSkillCardBook: entry i holds the cards that passed the filters
    /// for book entry i.
    /// </summary>
    private List<List<ITEM_SKILLCARD>> _bigListItemSkillCard = new List<List<ITEM_SKILLCARD>>();
    private List<SkillCardBookInfo> _lstCurrentSkillCardBook = new List<SkillCardBookInfo>();
    private List<Skillcard_popup_book_SeasonBtn> _lstSeasonBtn = new List<Skillcard_popup_book_SeasonBtn>();
    private List<PageDot> _lstPageDot = new List<PageDot>();

    /// <summary>
    /// Holds the whole table count while seasons are collected, then the number of entries in the
    /// selected season.
    /// </summary>
    private int _maxBook;
    private int _maxPage;
    private int _curPage = 1;

    /// <summary>
    /// Set by any rating response, successful or not. OnClickItem ignores clicks until then.
    /// </summary>
    private bool _isSkillCardRatingItemReceived = false;
    /// <summary>
    /// Starts true and is cleared only by a successful rating response. While it is true the "on"
    /// marker stays hidden.
    /// </summary>
    public bool _IsMiscServerDead = true;

    /// <summary>
    /// Slots per page and also the size of the slot pool.
    /// </summary>
    private int _pageItemCount {
        get {
            return 24;
        }
    }

    private List<string> _lstSeason = new List<string>();
    private GameObject _goAni;
    private GameObject _goLeftArrow;
    private GameObject _goRightArrow;
    private GameObject _goCount;
    private GameObject _goSeason;
    private GameObject _goSeasonGrid;
    private UIGrid _gridItem;
    private UIGrid _gridPage;
    private UIGrid _gridSeason;
    private UIToggle _tgShowName;
    private UILabel _lblCount;
    private UILabel _lblTitle;
    public POPUP_skillcard_popup_book_detail _PopupDetail;
    public POPUP_skillcard_popup_book_rating _PopupRating;
    public DragEventReceiver _DragEventReceiver;

    private void InitComponent() {
        _arg = _PopupInfo.arg as ARG;

        // The detail and rating subpopups attach to existing child objects, take this popup as
        // owner, and start hidden.
        _PopupDetail = util.Find(this.gameObject, "popup_detail").AddComponent<POPUP_skillcard_popup_book_detail>();
        _PopupDetail.Initialize(this);
        _PopupDetail.gameObject.SetActive(false);

        _PopupRating = util.Find(this.gameObject, "popup_rating").AddComponent<POPUP_skillcard_popup_book_rating>();
        _PopupRating.Initialize(this);
        _PopupRating.gameObject.SetActive(false);

        // Swipes anywhere on the popup go to OnTouch_Dragged for paging.
        _DragEventReceiver = util.GetOrAddComponent<DragEventReceiver>(this.gameObject);
        _DragEventReceiver._cbDrag = OnTouch_Dragged;
                
        _goAni = util.Find(this.gameObject, "item_panel/aniPivot");
        _goLeftArrow = util.Find(this.gameObject, "btn_left");
        _goRightArrow = util.Find(this.gameObject, "btn_right");
        _goCount = util.Find(this.gameObject, "count");
        _goSeason = util.Find(this.gameObject, "bt_season");
        _goSeasonGrid = util.Find(this.gameObject, "grid_season");

        _gridItem = util.GetComponent<UIGrid>(this.gameObject, "item_panel/aniPivot/grid_item");
        _gridPage = util.GetComponent<UIGrid>(this.gameObject, "grid_page");
        _gridSeason = util.GetComponent<UIGrid>(this.gameObject, "grid_season/grid");

        _tgShowName = util.GetComponent<UIToggle>(this.gameObject, "name_check/checkbox");
        _lblCount = util.GetComponent<UILabel>(this.gameObject, "count/Label");
        _lblTitle = util.GetComponent<UILabel>(this.gameObject, "Pop_tit_bg/label");

        UIEventListener.Get(_goSeason).onClick = OnButton_btn_Season;
        UIEventListener.Get(_tgShowName.gameObject).onClick = OnButton_btn_tg_show_name;
        UIEventListener.Get(_goLeftArrow).onClick = OnButton_btn_left;
        UIEventListener.Get(_goRightArrow).onClick = OnButton_btn_right;
        UIEventListener.Get(util.Find(this.gameObject, "btn_close")).onClick = OnButton_btn_close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        this._cbClickBackBoard = OnButton_btn_close;
    }

    public override void OnInitialized() {
        base.OnInitialized();

        InitComponent();

        SetSeasonList();

        // Name display is stored as 1 or 0. With nothing stored it defaults to 1, so names are
        // shown.
        int nCachedShowName = PlayerPrefs.GetInt("SKILL_BOOK_SHOW_NAME", 1);
        _tgShowName.value = (nCachedShowName == 1) ? true : false;

        // The answer arrives through a callback and updates the markers through RefreshRatingIcon.
        SendMiscSkillCardRatingUserPointListAndRefreshIcon();
        
        GameObject goSmall = (GameObject)ResourceManager.Load("Prefab/SKILLCARD_SMALL_LIST");
        // Slots start empty and non-draggable; Refresh fills the ones the current page needs.
        for (int i = 0; i < _pageItemCount; i++) {
            GameObject go = ResourceManager.Instantiate(goSmall, _gridItem.transform, _gridItem.gameObject.layer);

            ITEM_skillcard_small_list item = go.AddComponent<ITEM_skillcard_small_list>();
            item.Initialize(null, 0, null, string.Empty);
            item.SetDraggable(false);

            _lstItem.Add(item);
        }

        if (_arg._skillGacha) {
            _goCount.SetActive(false);
            _lblTitle.text = StringManager.Instance().GetString("b1363");
        }

        _curPage = 1;
        Refresh(_arg._CurrentSeason);
        _gridItem.Reposition();

        WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(5005L, "none", -1, -1);
    }

    private void SetSeasonList() {
        // Temporary use of _maxBook as the table size; SetCurrentSkillCardBookList later
        // overwrites it with the season's entry count.
        _maxBook = DataManager.instance._skillCardBookInfoList.Count;
        for (int i = 0; i < _maxBook; i++) {
            if (DataManager.instance._skillCardBookInfoList[i].season == null) {
                continue;
            }

            if (_lstSeason.Contains(DataManager.instance._skillCardBookInfoList[i].season) == false) {
                _lstSeason.Add(DataManager.instance._skillCardBookInfoList[i].season);
            }
        }
        // Season strings are compared as numbers, highest first. For example "2", "10", "3"
        // becomes "10", "3", "2", so index 0 is the highest season.
        _lstSeason.Sort((lhs, rhs) => {
            return int.Parse(rhs).CompareTo(int.Parse(lhs));
        });

        // Outside gacha mode the book always opens on the highest season, overriding the argument.
        if (_arg._skillGacha == false) {
            _arg._CurrentSeason = _lstSeason[0];
        }

        if (_arg._skillGacha) {
            _goSeason.SetActive(false);
        }
        
        for (int i = 0; i < _lstSeason.Count; i++) {
            GameObject goBtn = (GameObject)ResourceManager.Load("Prefab/SKILLCARD_POPUP_BOOK_SeasonBtn");
            GameObject go = ResourceManager.Instantiate(goBtn, _gridSeason.transform, _gridSeason.gameObject.layer);

            Skillcard_popup_book_SeasonBtn item = go.AddComponent<Skillcard_popup_book_SeasonBtn>();
            item._season = _lstSeason[i];
            item.InitBtnComponent();

            _lstSeasonBtn.Add(item);
        }

        // The dropdown background grows 66 per season over a base of 60. For example, three
        // seasons give 218 x 258.
        util.Find(_goSeasonGrid, "list_bg").GetComponent<UISprite>().SetDimensions(218, 60 + 66 * _lstSeason.Count);
        
        // candidate on create
        SetCurrentSkillCardBookList(_arg._CurrentSeason);
    }

    public void SetCurrentSkillCardBookList(string season) {
        _curPage = 1;
        _lstCurrentSkillCardBook.Clear();
        _bigListItemSkillCard.Clear();
        _lstPageDot.Clear();

        // For each book entry, collects the cards of its type whose level lies within [min_level,
        // max_level] and whose id is on neither ban list.
        for (int i = 0; i < DataManager.instance._skillCardBookInfoList.Count; i++) {
            List<ITEM_SKILLCARD> lstItemSkillCard = new List<ITEM_SKILLCARD>();

            Dictionary<int, ITEM_SKILLCARD>.Enumerator e = DataManager.instance._itemSkillCardMap.GetEnumerator();
            while (e.MoveNext()) {
                if (e.Current.Value.type != DataManager.instance._skillCardBookInfoList[i].type) {
                    continue;
                }

                if (DataManager.instance._skillCardBookInfoList[i].min_level > e.Current.Value.level) {
                    continue;
                }

                if (DataManager.instance._skillCardBookInfoList[i].max_level < e.Current.Value.level) {
                    continue;
                }

                // In gacha mode the ticket's per-season ban list, looked up by the argument's
                // season number, removes more cards.
                if (_arg._skillGacha) {
                    if (DataManager.instance._ticketDetailSkillGachaList[int.Parse(_arg._CurrentSeason)].lstSeasonBanList.Contains(e.Current.Value.id)) {
                        continue;
                    }
                }

                if (DataManager.instance._skillCardBookInfoList[i].lst_ban_id != null) {
                    if (DataManager.instance._skillCardBookInfoList[i].lst_ban_id.Contains(e.Current.Value.id)) {
                        continue;
                    }
                }

                lstItemSkillCard.Add(e.Current.Value);
            }

            // Entries with no remaining cards or no season are dropped, even when they belong to
            // the selected season.
            if (lstItemSkillCard.Count == 0) {
                continue;
            }

            if (DataManager.instance._skillCardBookInfoList[i].season == null) {
                continue;
            }

            if (DataManager.instance._skillCardBookInfoList[i].season == season) {
                _lstCurrentSkillCardBook.Add(DataManager.instance._skillCardBookInfoList[i]);
                _bigListItemSkillCard.Add(lstItemSkillCard);
            }
        }
        _arg._CurrentSeason = season;
        
        _maxBook = _lstCurrentSkillCardBook.Count;
        // Rounds up: 50 entries give 50/24+1 = 3 pages, 48 give 2, and 0 entries give 0 pages.
        _maxPage = _maxBook % _pageItemCount == 0 ? _maxBook / _pageItemCount : _maxBook / _pageItemCount + 1;
        for (int i = 0; i < _gridPage.transform.childCount; i++) {
            GameObject go = _gridPage.transform.GetChild(i).gameObject;
            PageDot pageDot = new PageDot();
            pageDot.Init(go);
            // One dot per child of the page grid, shown only for the first _maxPage children.
            pageDot._Go.SetActive(i + 1 <= _maxPage); // on/off
            _lstPageDot.Add(pageDot);
        }

        if (_maxPage == 1) {
            _goLeftArrow.SetActive(false);
            _goRightArrow.SetActive(false);
        } else {
            _goLeftArrow.SetActive(true);
            _goRightArrow.SetActive(true);
        }

        // Puts the season into the dropdown button's label and closes the dropdown after a season
        // is chosen.
        util.Find(_goSeason, "on").GetComponent<UILabel>().text = StringManager.Instance().Format("s3033", season);
        _goSeasonGrid.SetActive(false);
        _gridPage.Reposition();
    }

    private void SendMiscSkillCardRatingUserPointListAndRefreshIcon() {
        WebNetworkMgr.instance.SendMiscSkillCardRatingUserPointList(delegate(ObveVik.PacketWrapper pw) {
            if (util.Disconnected(this) == true) {
                return;
            }

            // Set before the success check so a failed request doesn't leave item clicks blocked.
            _isSkillCardRatingItemReceived = true; // not affected by success

            if (pw._Success == false) {
                return;
            }
            _IsMiscServerDead = false;

            ObveVik.Packet.PacketReceiveMiscSkillCardRatingUserPointList ptc_misc_skillcard = (pw._ReceivePacket as ObveVik.Packet.PacketReceiveMiscSkillCardRatingUserPointList);
            // The inventory keeps its own list built from the packet's items; GetOwnerRating reads
            // it from there.
            GameGlobal.Instance().Inventory._lstSkillCardRatingItem = new List<SkillCardRatingItem>(ptc_misc_skillcard.lstItem);

            RefreshRatingIcon(_arg._CurrentSeason);
        }, false);
    }

    /// <summary>
    /// Returns the first card in the map that matches type, level and season, or null. Refresh uses
    /// the entry's max level to pick the card it shows.
    /// </summary>
    private ITEM_SKILLCARD GetItemSkillCard(int type, int level, int season) {
        Dictionary<int, ITEM_SKILLCARD>.Enumerator e = DataManager.instance._itemSkillCardMap.GetEnumerator();
        while (e.MoveNext()) {
            if (e.Current.Value.type == type) {
                if (e.Current.Value.level == level) {
                    if (e.Current.Value.season == season) {
                        return e.Current.Value;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the card whose id matches, or null. Refresh uses it to get the sprite of the entry's
    /// display card.
    /// </summary>
    private ITEM_SKILLCARD GetItemSkillCard_ID(int type, int id) {
        Dictionary<int, ITEM_SKILLCARD>.Enumerator e = DataManager.instance._itemSkillCardMap.GetEnumerator();
        while (e.MoveNext()) {
            if (e.Current.Value.id == id) {
                return e.Current.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Builds a key such as "302001:3" from type 302001 and season 3. It matches that key against
    /// stored typeSeason strings wrapped in double quotes. A missing list or no match returns 0, so
    /// 0 means the user has no rating.
    /// </summary>
    public float GetOwnerRating(int skillcardType, int season) {
        if (GameGlobal.Instance().Inventory._lstSkillCardRatingItem == null) {
            return 0f;
        }

        string key = skillcardType + ":" + season;
        SkillCardRatingItem item = null;
        for (int i = 0; i < GameGlobal.Instance().Inventory._lstSkillCardRatingItem.Count; i++) {
            string typeSeason = GameGlobal.Instance().Inventory._lstSkillCardRatingItem[i].typeSeason;

            // typeSeason format - "302001:3"
            if (typeSeason == string.Format("\"{0}\"", key)) {
                item = GameGlobal.Instance().Inventory._lstSkillCardRatingItem[i];
                break;
            }
        }

        if (item == null) { // == not get
            return 0;
        }
        return item.rating;
    }
    
    /// <summary>
    /// Counts entries of the current season that the user has neither rated nor owns; the count
    /// label subtracts this from the total.
    /// </summary>
    private int GetBlindCount() {
        int count = 0;
        for (int i = 0; i < _lstCurrentSkillCardBook.Count; i++) {
            SkillCardBookInfo info = _lstCurrentSkillCardBook[i];

            float rating = GetOwnerRating(info.type, System.Convert.ToInt32(info.season));
            bool isExistSkillCard = GameGlobal.Instance().Inventory.HasSkillTypeSeason(info.type, System.Convert.ToInt32(info.season));
            if (rating == 0f && isExistSkillCard == false) {
                count++;
            }
        }
        return count;
    }

    public void RefreshRatingIcon(string season) {
        int itemCount = _lstItem.Count;
        // With fewer entries than slots, only the first _maxBook slots are examined.
        if (_pageItemCount > _maxBook) {
            itemCount = _maxBook;
        }

        for (int i = 0; i < itemCount; i++) {
            if (_lstItem[i]._SkillCard == null) {
                continue;
            }
            
            // rating
            float rating = GetOwnerRating(_lstItem[i]._SkillCard.skillCardInfo.type, _lstItem[i]._SkillCard.skillCardInfo.season);
            string skillCardName = StringManager.Instance().GetString(_lstItem[i]._SkillCard.skillCardInfo.nameStrID);
            GameObject go = util.Find(_lstItem[i].gameObject, "skillcard_book");
            go.SetActive(true);

            bool isExistSkillCard = GameGlobal.Instance().Inventory.HasSkillTypeSeason(_lstItem[i]._SkillCard.skillCardInfo.type, System.Convert.ToInt32(season));
            // "On" appears when the server answered, the card is unrated, and the user owns that
            // type in the season.
            util.Find(go, "on").SetActive(!_IsMiscServerDead && rating == 0f && isExistSkillCard); // true -> not yet. not false -> already have
            util.Find(go, "on_2").SetActive(false);

            // The name is blinded when the card is unrated and not owned.
            _lstItem[i].SetBlind(rating == 0f && isExistSkillCard == false); // name text blind

            // Gacha mode clears both markers and the blind, whatever the rating.
            if (_arg._skillGacha) {
                util.Find(go, "on").SetActive(false);
                util.Find(go, "on_2").SetActive(false);
                _lstItem[i].SetBlind(false);
            }

            UILabel lbl = util.Find(go, "name").GetComponent<UILabel>();
            lbl.text = skillCardName;
            lbl.gameObject.SetActive(_tgShowName.value);

            // for forcusing - set star on default
            for (int j = 2; j < 7; j++) {
                util.Find(_lstItem[i].gameObject, SkillCard.GetStarString(j)).SetActive(false);
            }

            // Slots whose card list is empty are hidden.
            if (_lstItem[i]._lstItemSkillCard.Count == 0) {
                _lstItem[i].gameObject.SetActive(false);
            }
        }
    }

    public void Refresh(string season) {
        // Page 2 of 30 entries covers indices 24 through 29, shown in slots 0 through 5.
        int startIndex = (_curPage - 1) * _pageItemCount;
        int maxIndex = Mathf.Min(_maxBook, startIndex + _pageItemCount);

        int idx = 0;
        for (int i = startIndex; i < maxIndex; i++) {
            int type = _lstCurrentSkillCardBook[i].type;
            int maxLevel = _lstCurrentSkillCardBook[i].max_level;
            string spriteName = string.Empty;

            int displaySeq;
            // The sprite stays empty when displaySeq isn't numeric.
            if (int.TryParse(_lstCurrentSkillCardBook[i].displaySeq, out displaySeq)) {
                spriteName = GetItemSkillCard_ID(type, displaySeq).spriteName;
            }

            ITEM_SKILLCARD item = GetItemSkillCard(type, maxLevel, System.Convert.ToInt32(season));
            // A skipped entry doesn't advance idx, so later entries move up one slot.
            if (item == null) {
                MLog.LogError(string.Format("Invalid skill card. type:{0}, level:{1}", type, maxLevel));
                continue;
            }

            SkillCard sc = SkillCard.Create(new USER_ITEM_SKILL() { iteminfo_skill_ID = item.id });

            _lstItem[idx].gameObject.SetActive(true);
            _lstItem[idx].Initialize(sc, idx, _bigListItemSkillCard[i], spriteName);
            _lstItem[idx].SetDraggable(false);
            _lstItem[idx].SetClickCb(OnClickItem);
            _lstItem[idx].SetWaterMark(0, null);
            idx++;
        }
        // Hides any slots the page didn't fill.
        for (int i = idx; i < _lstItem.Count; i++) {
            _lstItem[i].gameObject.SetActive(false);
        }

        // season btn
        for (int i = 0; i < _lstSeasonBtn.Count; i++) {
            _lstSeasonBtn[i].LightLabel(_arg._CurrentSeason);
        }
        RefreshRatingIcon(season);
        
        // Shows known entries over the total in highlight colour. For example, 30 entries with 5
        // blind give "25 / 30".
        _lblCount.text = string.Format("[ffd941]{0}[-] / {1}"
            , _maxBook - GetBlindCount()
            , _maxBook
        );

        // page dot
        for (int i = 0; i < _lstPageDot.Count; i++) {
            _lstPageDot[i].SetOn(_curPage == i + 1);
        }

        _gridItem.Reposition();
    }

    private void OnClickItem(ITEM_skillcard_small_list item) {
        // Ignored until the rating response has arrived, so the detail popup only opens after the
        // ratings have loaded.
        if (_isSkillCardRatingItemReceived == false) {
            return;
        }
        
        _PopupDetail.Show(item._SkillCard.skillCardInfo.type, _arg._CurrentSeason, item._lstItemSkillCard);
    }

    private void OnButton_btn_close(GameObject goBtn) {
        PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);

        // Sends the skill-card-book mission notice after closing.
        GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_SKILL_CARD_BOOK);
    }

    private void OnButton_btn_left(GameObject goBtn) {
        // Wraps from page 1 to the last page, or to page 1 when there are no pages.
        _curPage--;
        if (_curPage <= 0) {
            _curPage = Mathf.Max(1, _maxPage);
        }

        Refresh(_arg._CurrentSeason);

        _goAni.GetComponent<Animation>().Play("skillcard_book_left_to_right");
    }

    private void OnButton_btn_right(GameObject goBtn) {
        // Wraps from the last page back to page 1.
        _curPage++;
        if (_curPage > _maxPage) {
            _curPage = 1;
        }

        Refresh(_arg._CurrentSeason);

        _goAni.GetComponent<Animation>().Play("skillcard_book_right_to_left");
    }

    private void OnButton_btn_tg_show_name(GameObject goBtn) {
        // Saves the toggle state first, then redraws so the name labels follow it.
        int cachedShowName = _tgShowName.value ? 1 : 0;
        PlayerPrefs.SetInt("SKILL_BOOK_SHOW_NAME", cachedShowName);

        Refresh(_arg._CurrentSeason);
    }

    private void OnButton_btn_Season(GameObject goBtn) {
        _goSeasonGrid.gameObject.SetActive(!_goSeasonGrid.gameObject.activeSelf);
    }

    /// <summary>
    /// A leftward swipe goes to the next page, like the right arrow. Swipes do nothing with one
    /// page or none.
    /// </summary>
    private void OnTouch_Dragged(DragEventReceiver.DIRECTION direction) {
        if (_maxPage > 1) {
            if (direction == DragEventReceiver.DIRECTION.TOLEFT) {
                OnButton_btn_right(null);
            } else if (direction == DragEventReceiver.DIRECTION.TORIGHT) {
                OnButton_btn_left(null);
            }
        }
    }

    #region // class - ARG
    /// <summary>
    /// _CurrentSeason is a numeric season string. Outside gacha mode it is replaced by the highest
    /// season.
    /// </summary>
    public class ARG {
        public string _CurrentSeason;
        public bool _skillGacha;
    }
    #endregion

    #region // class - PageDot
    /// <summary>
    /// Wraps one child of the page grid and shows either its on or its off object.
    /// </summary>
    private class PageDot {
        public GameObject _Go;

        public GameObject _GoOn;
        public GameObject _GoOff;
        
        public void Init(GameObject go) {
            _Go = go;
            _GoOn = util.Find(go, "on");
            _GoOff = util.Find(go, "off");
        }

        public void SetOn(bool flag) {
            _GoOn.SetActive(flag);
            _GoOff.SetActive(!flag);
        }
    }
    #endregion
}
