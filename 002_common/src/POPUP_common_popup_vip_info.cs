/*
 * Shows a VIP card and the benefit list for one grade, either as a preview of that grade or with
 * general titles, and closes on OK, the back button or the back board. InitComponent wraps each
 * existing child of the benefit grid as a BenefitItem. SetVipReward then fills those fixed rows
 * from the open rewards sorted by display order. ARG chooses the grade, the title texts and
 * whether the attached sound is turned on.
 */
using System.Collections.Generic;
using UnityEngine;

public class POPUP_common_popup_vip_info : POPUP_Base
{
    public class ARG
    {
        /// <summary>
        /// When true, the titles include the grade's display level; otherwise fixed title strings
        /// are used.
        /// </summary>
        public bool _IsPreview = false;
        public int _Grade = 0;
        /// <summary>
        /// When true, the AttachSound component is enabled; when false, it stays as the prefab sets
        /// it.
        /// </summary>
        public bool _PlayLevelUp = true;
    }

    ARG _arg;

    ITEM_VipCardSmall _itemVipCardSmall;

    UILabel _lblTitle;
    UILabel _lblTitleDesc;

    AttachSound _attachSound;

    void InitComponent()
    {
        _attachSound = util.GetComponent<AttachSound>(gameObject);
        var componentVipCardSmall = util.GetComponent<PrefabInstance>(gameObject, "PI_ITEM_CARD");
        _itemVipCardSmall = util.GetOrAddComponent<ITEM_VipCardSmall>(componentVipCardSmall.Instance);

        GameObject goGrid = util.Find(gameObject, "info/vip_benefit/ScrollView/Grid");
        // Rows are the grid's existing children and none are created, so the number of benefits
        // shown is capped by how many rows the layout holds.
        for (int i = 0; i < goGrid.transform.childCount; ++i)
        {
            BenefitItem benefitItem = new BenefitItem();
            GameObject go = goGrid.transform.GetChild(i).gameObject;
            benefitItem.Init(go);

            _lstBenefitItem.Add(benefitItem);
        }

        _lblTitle = util.GetComponent<UILabel>(gameObject, "title/Label");
        _lblTitleDesc = util.GetComponent<UILabel>(gameObject, "lblLevelDesc");

        UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0);
        _cbClickBackBoard = OnButton_btn_close;
    }

    List<BenefitItem> _lstBenefitItem = new List<BenefitItem>();

    class BenefitItem
    {
        public GameObject _go;
        public UITexture _texIcon;
        public UILabel _lblDesc;

        public void Init(GameObject go)
        {
            _go = go;
            _texIcon = util.GetComponent<UITexture>(go, "icon");
            _lblDesc = util.GetComponent<UILabel>(go, "Label");
        }
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // _PopupInfo.arg must be an ARG, because _arg is used below without a null check.
        _arg = _PopupInfo.arg as ARG;

        if (_arg._IsPreview)
        {
            _lblTitle.text = StringManager.Instance().GetSpecialString("VIP_LEVEL_UP", util.GetVipDispLevel(_arg._Grade));
            _lblTitleDesc.text = StringManager.Instance().GetString("s2309");
        }
        else
        {
            _lblTitle.text = StringManager.Instance().GetString("s1411");
            _lblTitleDesc.text = StringManager.Instance().GetString("s2205");
        }

        if (_arg._PlayLevelUp)
        {
            _attachSound.enabled = true;
        }

        //// 카드 셋
        _itemVipCardSmall.Initialize(_arg._Grade);

        //// 혜택
        SetVipReward(_arg._Grade);
    }

    void SetVipReward(int grade)
    {
        List<VipRewardsInfo> vipRewardsList = new List<VipRewardsInfo>();
        // 유효한 VIP Reward만 추가
        for (int i = 0; i < DataManager.instance._vipRewardsList.Count; ++i)
        {
            // 미오픈 혜택
            if (DataManager.instance._vipRewardsList[i].display_order == -1)
                continue;

            vipRewardsList.Add(DataManager.instance._vipRewardsList[i]);
        }

        //VIP Display Order대로 소트
        vipRewardsList.Sort((lhs, rhs) =>
        {
            return lhs.display_order.CompareTo(rhs.display_order);
        });

        // Example: with eight rows and five open rewards, rows 0 to 4 are filled in display order
        // and rows 5 to 7 are hidden. Rewards beyond the row count are not shown.
        for (int i = 0; i < _lstBenefitItem.Count; ++i)
        {
            var benefitItem = _lstBenefitItem[i];
            if (vipRewardsList.Count > i)
            {
                var info = vipRewardsList[i];
                benefitItem._go.SetActive(true);

                string iconName = string.Format("Sprite{0}", info.display_resource);
                UtilForNGUI.SetTexture2(benefitItem._texIcon, iconName);
                benefitItem._lblDesc.text = StringManager.Instance().GetVipBenefitDesc(info, grade);

                // 해당 등급 미만 -> 회색
                bool isRewardEnabled = util.IsVipRewardEnabled(info.vip_reward_type, grade);
                // A benefit enabled at this grade is drawn white, and any other is drawn gray.
                if(isRewardEnabled == true)
                {
                    benefitItem._lblDesc.color = Color.white;
                    benefitItem._texIcon.color = Color.white;
                }
                else
                {
                    benefitItem._lblDesc.color = Color.gray;
                    benefitItem._texIcon.color = Color.gray;
                }
            }
            else
            {
                benefitItem._go.SetActive(false);
            }
        }
    }

    void Close()
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    public void OnButton_btn_close(GameObject btnobj)
    {
        Close();
    }
}
