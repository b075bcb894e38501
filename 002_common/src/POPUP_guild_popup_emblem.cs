/*
 * Shows the guild emblem charge popup: a gauge of the guild's current charge points against a cap
 * from global data, three emblem sockets, and a guide panel that can be toggled. OnInitialized
 * finds the components, then RefreshUI fills the labels and gauge and binds each socket to a
 * GUIGuildEmblemInfo built from the emblem data list. Tapping the charge button checks guild
 * activity, the cap and the guild coin count before sending the charge request. OnReceiveGCPacket
 * handles the server replies, refreshing the UI and playing the charge or emblem effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class POPUP_guild_popup_emblem : POPUP_Base
{
    private GameObject _goBtnCharge;

    private GameObject _goFXChage;

    private GameObject _goBtnGuide;

    private GameObject _goGuide;

    private UILabel _lblEmblemChargePoint;

    private UILabel _lblEmblemChargeMaxPoint;

    private UISprite _spriteEmblemGauge;

    /// <summary>
    /// Socket components added by RefreshUI in socket order. The use-emblem packet handler reads
    /// the first three entries to find the socket whose emblem was used.
    /// </summary>
    private List<GUIGuildEmblemInfo> _lstGuildEmblemInfo = new List<GUIGuildEmblemInfo>();

    /// <summary>
    /// Stays false until a GC_CHARGE_GUILD_EMBLEM reply is handled. While it is false, the charge
    /// button asks for confirmation before sending. After that, later taps in this popup send the
    /// request directly.
    /// </summary>
    private bool _isFirstCharge;

    public override void OnInitialized()
    {
        base.OnInitialized();
        // InitComponent has to run before RefreshUI and the guide toggle, because both use the
        // references it looks up.
        this.InitComponent();
        this._isFirstCharge = false;
        this.RefreshUI();
        this._goGuide.SetActive(false);
    }

    private void InitComponent()
    {
        this._goBtnCharge = util.Find(this.gameObject, "ArtCam_1/btn_charge_gauge", false);
        UIEventListener.Get(this._goBtnCharge).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_DonateCoin);
        this._goFXChage = util.Find(this.gameObject, "ArtCam_1/btn_charge_gauge/FX_Charge", false);
        this._lblEmblemChargePoint = util.GetComponent<UILabel>(this.gameObject, "ArtCam_1/btn_charge_gauge/gauge_num/label", false);
        this._lblEmblemChargeMaxPoint = util.GetComponent<UILabel>(this.gameObject, "ArtCam_1/btn_charge_gauge/gauge_num/label_max", false);
        UIEventListener.Get(util.Find(this.gameObject, "ArtCam_1/btn_close", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
        // The back board, the close button and the hardware back button all lead to the same close
        // handler.
        this._cbClickBackBoard = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f, null);
        this._spriteEmblemGauge = util.GetComponent<UISprite>(this.gameObject, "ArtCam_1/btn_charge_gauge/gauge", false);
        this._goBtnGuide = util.Find(this.gameObject, "ArtCam_1/btn_guide", false);
        UIEventListener.Get(this._goBtnGuide).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_Guilde);
        this._goGuide = util.Find(this.gameObject, "ArtCam_2/Guide", false);
        // The guide panel itself also toggles, so tapping the open guide hides it again.
        UIEventListener.Get(this._goGuide).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_Guilde);
    }

    private void RefreshUI()
    {
        // The charge effect is hidden on every refresh. The charge reply handler therefore calls
        // SetActiveFx after RefreshUI, so the effect stays visible.
        this._goFXChage.SetActive(false);
        this._lblEmblemChargePoint.text = GuildManager.instance._guildEmblemInfo.emblemChargePoint.ToString();
        // The same global data value serves as this label's maximum, the gauge denominator and the
        // full check in OnButton_btn_DonateCoin.
        this._lblEmblemChargeMaxPoint.text = "/" + DataManager.instance._globalDataList[15].value;
        for (int i = 0; i < 3; i++)
        {
            // Child names are built as "socket_01" to "socket_03". Each socket takes the emblem
            // data at the same index as its position.
            GameObject go = util.Find(this.gameObject, "ArtCam_1/socket_0" + (i + 1), false);
            GUIGuildEmblemInfo guildEmblemInfo = util.GetOrAddComponent<GUIGuildEmblemInfo>(go);
            guildEmblemInfo.emblemInfo = DataManager.instance._guildEmblemList[i];
            guildEmblemInfo._owner = this;
            guildEmblemInfo._index = i;
            guildEmblemInfo.Initialize();
            this._lstGuildEmblemInfo.Add(guildEmblemInfo);
        }
        // The float casts avoid integer division, which would give 0 for any value below the cap.
        // For example, 30 points with a value of 100 gives a fill of 0.3.
        this._spriteEmblemGauge.fillAmount = (float)GuildManager.instance._guildEmblemInfo.emblemChargePoint / (float)DataManager.instance._globalDataList[15].value;
    }

    private void SetActiveFx()
    {
        this._goFXChage.SetActive(true);
    }

    private void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(this._PopupInfo, this.gameObject);
    }

    private void OnButton_btn_DonateCoin(GameObject go)
    {
        if (!GuildManager.instance.ProcessIsGuildActivityPossible(true))
        {
            return;
        }
        // Only an exact match with the cap blocks the donation, and a toast is shown instead.
        if (GuildManager.instance._guildEmblemInfo.emblemChargePoint == DataManager.instance._globalDataList[15].value)
        {
            PopupManager.ShowToastID("s_guild_emblem_full", new object[0]);
            return;
        }
        // The common reward entry whose type is 5 supplies the donation cost (item type, ID and
        // value) and the charge points quoted in the confirmation.
        GUILD_COMMON_REWARD reward = DataManager.instance._guildCommonRewardList.Find((GUILD_COMMON_REWARD x) => x.type == 5);
        if (GameGlobal.Instance().Inventory.GetGuildCoinCount() < reward.donate_ItemValue)
        {
            PopupManager.ShowToastID("s_guild_coin_lack", new object[0]);
            return;
        }
        // The formatted cost string is only used in the confirmation message.
        string itemCountString = StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)reward.donate_ItemType, reward.donate_ItemValue, reward.donate_ItemID, false);
        if (!this._isFirstCharge)
        {
            PopupInfo popupInfo = new PopupInfo();
            popupInfo.popupType = PopupManager.POPUPTYPE.OKCANCEL;
            popupInfo.message = StringManager.Instance().Format("s_guild_emblem_charge_check", new object[]
            {
                itemCountString,
                reward.emblemChargePoint
            });
            // Only OK sends the request. Cancelling closes the confirmation and sends nothing.
            popupInfo.okAction = delegate
            {
                this.SendChargeEmblem();
            };
            PopupManager.ShowPopupEx(popupInfo);
            return;
        }
        this.SendChargeEmblem();
    }

    private void SendChargeEmblem()
    {
        // The request carries the guild coin sequence from the inventory. The result comes back as
        // GC_CHARGE_GUILD_EMBLEM in OnReceiveGCPacket.
        NetworkProcess.Instance().Send_CG_CHARGE_GUILD_EMBLEM(GameGlobal.Instance().Inventory.GetGuildCoinSeq());
    }

    private void OnButton_btn_Guilde(GameObject go)
    {
        this._goGuide.SetActive(!this._goGuide.activeSelf);
    }

    public override void OnReceiveGCPacket(Packet_GC.PACKET_GC packetType, object packetObj)
    {
        base.OnReceiveGCPacket(packetType, packetObj);
        switch (packetType)
        {
            // The use-emblem reply refreshes the UI and stores a PlayerPrefs flag of 1 under a key
            // derived from the emblem ID. It then plays the effect on the socket whose emblem
            // matches the packet.
            case Packet_GC.PACKET_GC.GC_USE_GUILD_EMBLEM:
            {
                P_GC_USE_GUILD_EMBLEM packet = packetObj as P_GC_USE_GUILD_EMBLEM;
                this.RefreshUI();
                PlayerPrefs.SetInt(PlayerPrefsKey.GUILD_EMBLEM_ACTIVE_POPUP_VIEW(packet.emblemID), 1);
                for (int i = 0; i < 3; i++)
                {
                    if (this._lstGuildEmblemInfo[i].emblemInfo.emblemID == packet.emblemID)
                    {
                        this._lstGuildEmblemInfo[i].SetFX_Active();
                    }
                }
                break;
            }
            case Packet_GC.PACKET_GC.GC_CHARGE_GUILD_EMBLEM:
                // This is set first, so every later charge tap skips the confirmation popup.
                this._isFirstCharge = true;
                this.RefreshUI();
                this.SetActiveFx();
                break;
        }
    }
}
