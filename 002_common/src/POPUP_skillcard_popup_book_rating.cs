/*
 * Runs the star-rating popup that the detail popup opens for one skill type and season. Show loads
 * the player's current rating and picks either the first-time rate button, with its reward, or the
 * re-rate button. Clicking a star sets a whole-number rating, and the rate button sends it to the
 * matching server call. On success the new rating is written to the inventory, the owner's icon,
 * the detail popup and any skill screen are refreshed, and the popup closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObveVik.Packet;


public class POPUP_skillcard_popup_book_rating : MonoBehaviour
{
    List<UISprite> _lstSpStarPoint = new List<UISprite>();
    /// <summary>
    /// True when a rating already exists, so that submitting uses the update request instead of the
    /// first-time request.
    /// </summary>
    bool _re = false;
    float _curRating = 0;
    int _skillType;
    int _season;
    POPUP_skillcard_popup_book _owner;

    GameObject _goBtnRating;
    GameObject _goBtnRatingRe;

    UITexture _texRewardIco;
    UILabel _lblRewardValue;

    /// <summary>
    /// Set from the start of Close until the out animation ends; it blocks a second close and any
    /// new submit while closing.
    /// </summary>
    bool _isClosing;

    bool _initiazlied;


    /// <summary>
    /// Each star's click target is the parent of its foreground sprite, named "1" to "5" by its
    /// hierarchy path, and OnButton_btn_star reads the rating from that name.
    /// </summary>
    void InitComponent()
    {
        for (int idx = 1; idx <= 5; ++idx)
        {
            var sp = util.GetComponent<UISprite>(gameObject, string.Format("background/5star/{0}/Foreground", idx));
            _lstSpStarPoint.Add(sp);
            UIEventListener.Get(sp.transform.parent.gameObject).onClick = OnButton_btn_star;
        }

        _goBtnRating = util.Find(gameObject, "background/btn_rating");
        _goBtnRatingRe = util.Find(gameObject, "background/btn_re");

        _texRewardIco = util.GetComponent<UITexture>(_goBtnRating, "gem/Texture");
        _lblRewardValue = util.GetComponent<UILabel>(_goBtnRating, "gem/Label");

        // event
        GameObject closeBackground = util.AddLockBack(gameObject);
        UIEventListener.Get(closeBackground).onClick = OnButton_btn_close;
        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
        UIEventListener.Get(_goBtnRating).onClick = OnButton_btn_rating;
        UIEventListener.Get(_goBtnRatingRe).onClick = OnButton_btn_rating_re;
    }

    public void Initialize(POPUP_skillcard_popup_book owner)
    {
        if (!_initiazlied)
        {
            InitComponent();

            _initiazlied = true;
        }

        _owner = owner;
    }

    /// <summary>
    /// Starts from the player's saved rating, so a re-rate shows the old stars until a new one is
    /// picked.
    /// </summary>
    public void Show(int skillType, int season, bool re)
    {
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

        _skillType = skillType;
        _season = season;

        _re = re;

        gameObject.SetActive(true);

        _curRating = _owner.GetOwnerRating(skillType, season);
        RefreshRating();

        _goBtnRating.SetActive(!_re);
        _goBtnRatingRe.SetActive(_re);

        if (_goBtnRating.activeSelf)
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
    /// Same fill rule as the detail popup's star bars, applied to sprite fill amounts; a star-click
    /// rating of 4 fills stars 0 to 3 and leaves star 4 empty.
    /// </summary>
    void RefreshRating()
    {
        for (int idx = 0; idx < _lstSpStarPoint.Count; ++idx)
        {
            var sp = _lstSpStarPoint[idx];

            var currentIdx = (float)(idx);
            var currentIdxNext = currentIdx + 1;
            if (currentIdxNext <= _curRating)
            {
                sp.fillAmount = 1;
            }
            else if (currentIdx >= _curRating)
            {
                sp.fillAmount = 0;
            }
            else
            {
                var diff = _curRating - currentIdx;
                sp.fillAmount = diff;
            }
        }
    }

    /// <summary>
    /// The server key may come back quoted, so quotes are removed before splitting on ':'. For
    /// example "\"3:12\"" gives type 3 and season 12. The inventory is updated first because the
    /// owner icon and the detail buttons read their rating from it.
    /// </summary>
    void RefreshOwner(string skilltypeSeason , float rating)
    {
        skilltypeSeason = skilltypeSeason.Replace("\"", string.Empty);

        int type = Convert.ToInt32(skilltypeSeason.Split(':')[0]);
        int season = Convert.ToInt32(skilltypeSeason.Split(':')[1]);
        GameGlobal.Instance().Inventory.AddOrUpdateSkillCardRating(type, season, rating);

        _owner.RefreshRatingIcon(_owner._arg._CurrentSeason);
        _owner._PopupDetail.SendAndRefreshAveragePoint();
        _owner._PopupDetail.RefreshBtns();

        var cs = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIskill>();
        if (cs != null)
        {
            cs.RefreshSkillBookNew();
        }
    }

    /// <summary>
    /// A rating of zero, meaning no star picked, is rejected with a toast. In both branches the
    /// popup closes only after a successful reply from a still-connected object; a failed reply
    /// leaves it open.
    /// </summary>
    void SendRating(bool re)
    {
        if (_isClosing)
            return;

        if (_curRating == 0)
        {
            PopupManager.ShowToastID("ERROR_SKILLCARD_RATING_FAIL2");
            return;
        }            

        var typeSeason = _skillType + ":" + _season;

        if (!re)
        {
            WebNetworkMgr.instance.SendMiscSkillCardRatingAndReward((ObveVik.PacketWrapper pw) =>
            {
                if (util.Disconnected(this))
                    return;

                if (!pw._Success)
                    return;

                PopupManager.ShowToastID("SKILLCARD_RATING_SUCCESS");
                PacketReceiveMiscSkillCardRatingAndReward packet = pw._ReceivePacket as PacketReceiveMiscSkillCardRatingAndReward;

                RefreshOwner(packet.item.typeSeason, packet.item.rating);

                Close();
            }, typeSeason, _curRating, true);
        }
        else
        {
            WebNetworkMgr.instance.SendMiscSkillCardRatingUpdate((ObveVik.PacketWrapper pw) =>
            {
                if (util.Disconnected(this))
                    return;

                if (!pw._Success)
                    return;
                
                PopupManager.ShowToastID("SKILLCARD_RATING_SUCCESS");
                PacketReceiveMiscSkillCardRatingUpdate packet = pw._ReceivePacket as PacketReceiveMiscSkillCardRatingUpdate;

                RefreshOwner(packet.item.typeSeason, packet.item.rating);

                Close();
            }, typeSeason, _curRating, true);
        }
           
    }

    #region EVENT

    void OnButton_btn_close(GameObject goBtn)
    {
        Close();
    }

    void OnButton_btn_rating(GameObject goBtn)
    {
        SendRating(false);
    }

    void OnButton_btn_rating_re(GameObject goBtn)
    {
        SendRating(true);
    }

    /// <summary>
    /// A name that does not parse leaves index at zero, which SendRating then rejects.
    /// </summary>
    void OnButton_btn_star(GameObject goBtn)
    {
        int index;
        int.TryParse(goBtn.name, out index);

        _curRating = index;
        RefreshRating();
    }

    #endregion

    IEnumerator CoClose()
    {
        yield return StartCoroutine(util.WaitAnimation(GetComponent<Animation>(), "common_popup_out"));

        gameObject.SetActive(false);
        _isClosing = false;
    }

    /// <summary>
    /// Re-entry guard: CoClose clears the flag once the popup is hidden.
    /// </summary>
    void Close()
    {
        if (_isClosing)
            return;
        _isClosing = true;

        StartCoroutine(CoClose());
    }
}
