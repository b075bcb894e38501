/*
 * Shows the player's VIP screen: profile picture, level and nickname, progress toward the next
 * grade, the VIP card, and a benefit list that the arrows page through by grade. OnInitialized
 * binds widgets through Comp, copies the open benefits sorted by display order, and calls Refresh.
 * Refresh redraws everything from global player state and the browsed grade in _curVipGrade, and
 * the grid fills each row through OnGridItemActive. Buttons open the nickname, level-up and shop
 * flows, while the profile button runs a coroutine that waits on two asynchronous profile calls.
 */
using GodLib;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class POPUP_common_popup_vip : POPUP_Base
{
    /// <summary>
    /// Comp is a struct held in the field _c, so calling Initialize on _c fills the field itself.
    /// Working on a copy of _c would leave the field's widgets unset.
    /// </summary>
    private struct Comp
    {
        // 유저 이미지 / 유저 레벨 텍스트 / 유저 닉네임 텍스트
        public ITEM_UserPic _itemUserPic;
        public UILabel _lblUserLevel;
        public UILabel _lblUserNick;

        public UITexture _texIcoCurVip;
        public UITexture _texIcoNextVip;
        public UILabel _lblVipExpCur;
        public UILabel _lblVipExpMax;
        public UIProgressBar _pgbVipExp;
        public MojitoLocalize _mllNextVipChargePrice;
        public GameObject _goNextVipCharge;

        public ITEM_VipCardSmall _itemVipCardSmall;

        public UIGridReuse _gridReuse;
        public UILabel _lblBenefitTitle;
        public GameObject _goLeftArrow;
        public GameObject _goRightArrow;

        /// <summary>
        /// Widgets are found by path under the popup root. The profile picture's PrefabInstance has
        /// Initialize called before its Instance is read.
        /// </summary>
        public void Initialize(GameObject go)
        {
            var piItemUserPic = util.GetComponent<PrefabInstance>(go, "vip_info/my_info/PI_USER_PIC");
            piItemUserPic.Initialize();
            _itemUserPic = util.GetOrAddComponent<ITEM_UserPic>(piItemUserPic.Instance);
            _itemUserPic.Initialize();
            _lblUserLevel = util.GetComponent<UILabel>(go, "vip_info/my_info/Lv/Label");
            _lblUserNick = util.GetComponent<UILabel>(go, "vip_info/my_info/name_label");

            _texIcoCurVip = util.GetComponent<UITexture>(go, "vip_info/my_status/Texture");
            _texIcoNextVip = util.GetComponent<UITexture>(go, "vip_info/my_status/alram/TextureVIP");
            _lblVipExpCur = util.GetComponent<UILabel>(go, "vip_info/my_status/progress/label_y");
            _lblVipExpMax = util.GetComponent<UILabel>(go, "vip_info/my_status/progress/label");
            _pgbVipExp = util.GetComponent<UIProgressBar>(go, "vip_info/my_status/progress");
            _mllNextVipChargePrice = util.GetComponent<MojitoLocalize>(go, "vip_info/my_status/alram/num");
            _goNextVipCharge = util.Find(go, "vip_info/my_status/alram");

            var componentVipCardSmall = util.GetComponent<PrefabInstance>(go, "VIP_card/PI_ITEM_CARD");
            _itemVipCardSmall = util.GetOrAddComponent<ITEM_VipCardSmall>(componentVipCardSmall.Instance);

            _gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(go, "vip_benefit/VIP_info/ScrollView/grid"));
            _gridReuse._Prefab = util.Find(go, "vip_benefit/VIP_info/item");

            _lblBenefitTitle = util.GetComponent<UILabel>(go, "vip_benefit/VIP_info/bg/LabelTitle");

            _goLeftArrow = util.Find(go, "vip_benefit/VIP_info/arrow_btn_L");
            _goRightArrow = util.Find(go, "vip_benefit/VIP_info/arrow_btn_R");
        }
    }

    Comp _c = new Comp();
    public bool _isGridItemSizeFixed = false;
    /// <summary>
    /// The grade whose benefits the list shows. It starts at the player's grade, and the arrows
    /// keep it between 1 and the count of VIP info entries.
    /// </summary>
    int _curVipGrade = 1;
    /// <summary>
    /// Holds the open benefits in ascending display_order, and grid row indexes map directly into
    /// this list.
    /// </summary>
    List<VipRewardsInfo> _vipRewardsList = new List<VipRewardsInfo>();

    void InitComponent()
    {
        _c.Initialize(gameObject);
        // The row callback is handed to the grid here, before Refresh first asks the grid to lay
        // out rows.
        _c._gridReuse.Initialize(OnGridItemActive);

        GameObject goBtn = util.Find(gameObject, "vip_info/my_info/btn_change_profile");
        // The change-profile button is optional in the layout; when it exists, it is switched on
        // and wired.
        if (goBtn != null)
        {
            goBtn.SetActive(true);
            UIEventListener.Get(goBtn).onClick = OnButton_btn_change_profilepic;
        }

        UIEventListener.Get(_c._goLeftArrow).onClick = OnButton_btn_left;
        UIEventListener.Get(_c._goRightArrow).onClick = OnButton_btn_right;
        UIEventListener.Get(util.Find(gameObject, "vip_info/my_info/btn_change_nick")).onClick = OnButton_btn_change_nickname;
        UIEventListener.Get(util.Find(gameObject, "vip_info/my_status/Button")).onClick = OnButton_btn_charge;
        UIEventListener.Get(util.Find(gameObject, "VIP_card")).onClick = OnButton_btn_vip_card;

        _cbClickBackBoard = OnButton_btn_close;
        UIEventListener.Get(util.Find(gameObject, "vip_benefit/btn_close")).onClick = OnButton_btn_close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0);
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        _curVipGrade = GameGlobal.Instance().curUserVipInfo.grade;

        for (int i = 0; i < DataManager.instance._vipRewardsList.Count; ++i)
        {
            // 미오픈 혜택
            if (DataManager.instance._vipRewardsList[i].display_order == -1)
                continue;

            _vipRewardsList.Add(DataManager.instance._vipRewardsList[i]);
        }

        // vip 리워드 리스트 정렬
        _vipRewardsList.Sort((lhs, rhs) =>
        {
            return lhs.display_order.CompareTo(rhs.display_order);
        });

        Refresh();
    }

    /// <summary>
    /// The grid passes a row index into _vipRewardsList and the row object. The row gets a
    /// POPUP_common_popup_vip_Item component if it lacks one and is redrawn for the browsed grade.
    /// </summary>
    void OnGridItemActive(int index, GameObject go)
    {
        if (go.activeSelf == false)
            go.SetActive(true);

        var vipItem = util.GetOrAddComponent<POPUP_common_popup_vip_Item>(go);
        vipItem.Initialize(_vipRewardsList[index], _curVipGrade);
    }

    public void Refresh()
    {
        USER_PRIVILEGE_INFO privInfo = GameGlobal.Instance().privileageInfo;
        USER_INFO userInfo = GameGlobal.Instance().OwnerInfo;

        VIP_INFO curUserVipInfo = GameGlobal.Instance().curUserVipInfo;

        // The target is the grade after the player's. If no entry has that grade, the last entry
        // of _vipInfoList is used instead.
        VIP_INFO determinedShowVipInfo = LinqEx.FirstOrDefault(DataManager.instance._vipInfoList, x => x.grade == curUserVipInfo.grade + 1);
        VIP_INFO maxVipInfo = LinqEx.LastOrDefault(DataManager.instance._vipInfoList);

        // 유저 이미지 / 유저 레벨 텍스트 / 유저 닉네임 텍스트
        _c._lblUserLevel.text = util.GetUserLevel(userInfo.exp).ToString();
        _c._lblUserNick.text = Utility.ByteToString(userInfo.nickName);
        _c._itemUserPic.Refresh(GameGlobal.Instance()._account_Seq, GameGlobal.Instance().OwnerInfo.mcc);

        string textureNameVipCur = StringManager.Instance().GetTextureNameVIP(-1);
        UtilForNGUI.SetTexture2(_c._texIcoCurVip, textureNameVipCur);

        VIP_INFO determinedVipInfo = (determinedShowVipInfo == null) ? maxVipInfo : determinedShowVipInfo; 
        // At the top limit, the next-grade icon and the charge prompt are hidden, and the max
        // label shows a fixed string instead of the exp fraction.
        if (curUserVipInfo.limitVipExp == maxVipInfo.limitVipExp)
        {
            _c._texIcoNextVip.mainTexture = null;
            _c._goNextVipCharge.SetActive(false);
            _c._lblVipExpCur.text = string.Empty;
            _c._lblVipExpMax.text = StringManager.Instance().GetString("s2310");
        }
        else
        {
            string textureNameVipNext = StringManager.Instance().GetTextureNameVIP(determinedVipInfo.grade);
            UtilForNGUI.SetTexture2(_c._texIcoNextVip, textureNameVipNext);
            _c._goNextVipCharge.SetActive(true);

            // Example: with 1,500 exp and a next grade needing 5,000, the prompt shows 3,500. The
            // labels read 1,500 and / 5,000, and the bar below is set to 0.3.
            long vipExpRemain = determinedVipInfo.limitVipExp - privInfo.vip_exp;

            _c._mllNextVipChargePrice.Set(new object[] { vipExpRemain.ToString("N0", ResourceManager.GetCultureInfo()) });
            _c._lblVipExpCur.text = privInfo.vip_exp.ToString("N0", ResourceManager.GetCultureInfo());
            _c._lblVipExpMax.text = string.Format("/ {0}", determinedVipInfo.limitVipExp.ToString("N0", ResourceManager.GetCultureInfo()));
        }
        // The bar is exp over the target grade's limit, with a float cast so the result is not cut
        // down to an integer.
        _c._pgbVipExp.value = (float)privInfo.vip_exp / determinedVipInfo.limitVipExp;
        
        // VIP 카드
        _c._itemVipCardSmall.Initialize(curUserVipInfo.grade);
        
        // The benefit rows are redrawn for _curVipGrade, so paging only has to change that field
        // and call Refresh.
        _c._gridReuse.Refresh(_vipRewardsList.Count);

        // The right arrow hides once the browsed grade reaches the count of VIP info entries, and
        // the left arrow hides at grade 1.
        _c._goRightArrow.SetActive(!IsMaxVipGrade());
        _c._goLeftArrow.SetActive(_curVipGrade > 1);
        _c._lblBenefitTitle.text = StringManager.Instance().GetSpecialString("s1515", util.GetVipDispLevel(_curVipGrade));
    }

    bool IsMaxVipGrade()
    {
        return _curVipGrade >= DataManager.instance._vipInfoList.Count;
    }

    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnButton_btn_left(GameObject go)
    {
        _curVipGrade--;
        // The clamp keeps repeated taps from going below grade 1.
        _curVipGrade = Mathf.Max(1, _curVipGrade);
        Refresh();
    }

    void OnButton_btn_right(GameObject go)
    {
        _curVipGrade++;
        _curVipGrade = Mathf.Min(DataManager.instance._vipInfoList.Count, _curVipGrade);
        Refresh();
    }

    void OnButton_btn_vip_card(GameObject btnObj)
    {
        var vipInfo = GameGlobal.Instance().curUserVipInfo;
        // At grade 1 there is no lower grade to animate from, so the card tap does nothing.
        if (vipInfo.grade == 1)
            return;

        PopupInfo popupInfo = new PopupInfo();
        popupInfo.popupType = PopupManager.POPUPTYPE.VIP_LEVEL_UP;

        POPUP_common_popup_vip_level_up.ARG castedArg = new POPUP_common_popup_vip_level_up.ARG();
        // The level-up popup replays the step from the grade below the player's to the player's
        // current grade.
        castedArg._PrevGrade = vipInfo.grade - 1;
        castedArg._Grade = vipInfo.grade;
        popupInfo.arg = castedArg;

        var popupObj = PopupManager.ShowPopupEx(popupInfo);
        util.AddLockInput(popupObj);
    }

    public void OnButton_btn_change_nickname(GameObject btnobj)
    {
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.NICKNAME_INPUT,
            arg = new POPUP_common_nicknameinputpopup.ARG()
            {
                _SceneType = GameGlobal.SCENE.SCENE_LOBBY,
            }
        });
    }

    void OnButton_btn_charge(GameObject btnobj)
    {
        // This popup is closed first, and then the move to the shop starts.
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
        DirectMoveManager.Instance.StartMove(DirectMoveManager.TYPE.COMMON, UIDefine.DIRECT_MOVE_TYPE.SHOP, string.Empty);
    }

    bool _waitUpdateProfile;
    bool _isSuccessUpdate;
    void OnButton_btn_change_profilepic(GameObject go)
    {
        _waitUpdateProfile = false;
        StartCoroutine(ChangeProfileImage());
    }

    IEnumerator ChangeProfileImage()
    {
        // This callback clears the wait flag and stores the result. On failure it logs the error
        // code, and only for code -501 it also shows a toast.
        System.Action<bool, DradevoException> updateProfileImage = (success, exception) =>
        {
            _waitUpdateProfile = false;
            _isSuccessUpdate = success;

            if (success == false)
            {
                MLog.LogError("UpdateProfileImage error: " + exception.getErrorCode());
                if (exception.getErrorCode() == -501)
                    PopupManager.ShowToastID("UPDATE_PROFILE_IMG_FAIL");

                return;
            }
        };

        _waitUpdateProfile = true;
        _isSuccessUpdate = false;
        DradevoController.instance.ChangeProfile(updateProfileImage);

        // Polls once per frame until the callback clears the flag.
        while (_waitUpdateProfile == true)
        {
            yield return null;
        }

        // After a successful change, the profile is fetched under the waiting lock, and the
        // picture is refreshed once profileWaiting turns false.
        if (_isSuccessUpdate)
        {
            PopupManager.ShowWaitLockPacket();
            DradevoController.instance.GetProfile();
            while (DradevoController.instance.profileWaiting)
            {
                yield return null;
            }
            PopupManager.HideWaitLockPacket();

            GameGlobal.Instance()._IsDradevoProfileBtnClicked = true;
            _c._itemUserPic.Refresh(GameGlobal.Instance()._account_Seq, GameGlobal.Instance().OwnerInfo.mcc);
        }
    }

    /// <summary>
    /// Component added to each benefit row. It looks up its icon and label, sets the text for the
    /// given grade, and grays both out when the benefit is not enabled at that grade.
    /// </summary>
    class POPUP_common_popup_vip_Item : MonoBehaviour
    {
        public UITexture _texIcon;
        public UILabel _lblDesc;
        bool initialized;

        public void Initialize(VipRewardsInfo vipRewardsInfo, int vipGrade)
        {
            if (initialized == false)
            {
                _texIcon = util.GetComponent<UITexture>(this.gameObject, "icon");
                _lblDesc = util.GetComponent<UILabel>(this.gameObject, "Label");
            }

            // Example: display_resource 3 gives the texture name Sprite3.
            string iconName = string.Format("Sprite{0}", vipRewardsInfo.display_resource);
            UtilForNGUI.SetTexture2(_texIcon, iconName);
            _lblDesc.text = StringManager.Instance().GetVipBenefitDesc(vipRewardsInfo, vipGrade);

            // 해당 등급 미만 -> 회색
            bool isRewardEnabled = util.IsVipRewardEnabled(vipRewardsInfo.vip_reward_type, vipGrade);
            if (isRewardEnabled == true)
            {
                _lblDesc.color = Color.white;
                _texIcon.color = Color.white;
            }
            else
            {
                _lblDesc.color = Color.gray;
                _texIcon.color = Color.gray;
            }
        }
    }
}
