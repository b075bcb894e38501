/** 
 * @brief @~korean 굿즈 씬에서 발생하는 메시지를 처리하는 클래스 
 * @~english Class that process message received on goods Scene
 * @~chinese 物品场景消息处理类
 * @~japanese 交換アイテムシーンにおけるメッセージを処理するクラスです。 
 * @~other Local Language 
 */
public class GoodsSceneMessage : SceneMessageEx
{
    /** 
* @brief @~korean 생성자 
    * @~english constructor 
    * @~chinese 构造函数 
    * @~japanese コンストラクタ 
        * @~other Local Language 
    */
    public GoodsSceneMessage()
    {
    }

    ///SCENE타입 정보 
    public override GameGlobal.SCENE 		_SceneType { get { return GameGlobal.SCENE.SCENE_GOODS;} }

    ///해당 UI Root 컴포넌트 타입 정보 
    public override string _ComponentName 		{ get {return "GUIgoods";} }

    ///해당 UI Root 프리팹 정보 
    public override string _PrefabName			{ get {return "Prefab/GOODS_UI_ROOT";} }

    /// <summary>
    /// On each enable the scene initializes, rebuilds its phase actions, plays the Init phase and
    /// registers ReceiverObj. It then tries at most one guide tutorial before the remaining action
    /// phase, and finally loads the goods-scene ad.
    /// </summary>
    void OnEnable()
    {
        Initialize();
        SetAction();
        PlayActionInit();
        NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);

        // Guide tutorials are checked in the order gacha, enchant, smelt, and only the first one
        // allowed is tried. If ProcessTutorial returns false for it, PlayActionPhase runs instead;
        // when no tutorial is allowed, PlayActionPhase runs directly.
        if (util.CanGuideMissionTutorial("tutorial_goods_gacha"))
        {
            if (!ProcessTutorial("tutorial_goods_gacha"))
                PlayActionPhase();
        }
        else if (util.CanGuideMissionTutorial("tutorial_goods_enchant"))
        {
            if (!ProcessTutorial("tutorial_goods_enchant"))
                PlayActionPhase();
        }
        else if (util.CanGuideMissionTutorial("tutorial_goods_smelt"))
        {
            if (!ProcessTutorial("tutorial_goods_smelt"))
                PlayActionPhase();
        }
        else
        {
            PlayActionPhase();
        }

        // The goods ad load is requested on every enable, after the tutorial or action phase has
        // been started.
        AdManager.Instance.LoadAd(AdManager.ADTYPE.GOODS);
    }

    /// <summary>
    /// Before the base release, the new mark is cleared on every goods item in the inventory.
    /// </summary>
    public override void Release()
    {
        // '신규' 마크 해제
        for (int i = 0; i < GameGlobal.Instance().Inventory._lstGoods.Count; ++i)
        {
            GameGlobal.Instance().Inventory._lstGoods[i]._isNew = false;
        }

        base.Release();
    }

    public void ReceiverObj(int packetType, object packetObj)
    {
        // The current root is taken as GUIgoods once per packet, before the packet type is
        // checked, and every handler below uses it.
        GUIgoods guiComponent = _CurrentRoot as GUIgoods;

        switch ((Packet_GC.PACKET_GC)packetType)
        {
            case Packet_GC.PACKET_GC.GC_BUY_GOODS_INVENTORY:
                {
                    P_GC_BUY_GOODS_INVENTORY result = (P_GC_BUY_GOODS_INVENTORY)packetObj;
                    guiComponent.OnReceive_GC_BUY_GOODS_INVENTORY(result);

                    // 가챠 재시도 버튼 때문에...
                    if (guiComponent._popupGacha != null)
                    {
                        guiComponent._popupGacha.Refresh();
                    }
                }
                break;
            case Packet_GC.PACKET_GC.GC_LOCK_USER_ITEM_GOODS:
                {
                    P_GC_LOCK_USER_ITEM_GOODS result = packetObj as P_GC_LOCK_USER_ITEM_GOODS;
                    guiComponent.OnReceive_GC_LOCK_USER_ITEM_GOODS(result);
                }
                break;
            case Packet_GC.PACKET_GC.GC_BUY_GACHA_MALL_GOODS:
                {
                    P_GC_BUY_GACHA_MALL_GOODS result = packetObj as P_GC_BUY_GACHA_MALL_GOODS;
                    // The shop gacha passes its product id; the VIP and advertising paths below
                    // pass -1 instead, and all three finish through OnFinishGacha.
                    guiComponent.OnFinishGacha(result.userItemInfo, result.productID, result.minRateGoodsId, result.lowestGoodsId);
                }
                break;
            case Packet_GC.PACKET_GC.GC_USE_VIP_PRIVILEGE:
                {
                    P_GC_USE_VIP_PRIVILEGE result = packetObj as P_GC_USE_VIP_PRIVILEGE;

                    guiComponent.OnFinishGacha(result.userItemInfo_goods, -1, result.minRateGoodsId, result.lowestGoodsId);
                }
                break;
            case Packet_GC.PACKET_GC.GC_USE_ADVERTISING:
                {
                    P_GC_USE_ADVERTISING result = packetObj as P_GC_USE_ADVERTISING;
                    // The advertising reply carries a single goods item, so it is wrapped in a
                    // one-element array to match OnFinishGacha's array parameter.
                    System.Collections.Generic.List<USER_ITEM_GOODS> goodsList = new System.Collections.Generic.List<USER_ITEM_GOODS>();
                    goodsList.Add(result.userItemInfo_goods);

                    guiComponent.OnFinishGacha(goodsList.ToArray(), -1, result.minRateGoodsId, result.lowestGoodsId);

                    // 가챠 재시도 버튼 때문에...
                    if (guiComponent._popupGacha != null)
                    {
                        guiComponent._popupGacha.Refresh();
                    }
                }
                break;
            case Packet_GC.PACKET_GC.GC_EQUIP_USER_ITEM_GOODS:
                {
                    P_GC_EQUIP_USER_ITEM_GOODS result = (P_GC_EQUIP_USER_ITEM_GOODS)packetObj;

                    // The reply lists four equip slots. A seq of 0 or less clears the slot with a
                    // new empty USER_ITEM_GOODS; any other seq is looked up in the inventory,
                    // loses its new mark and has its user item data stored in the slot.
                    for (int i = 0; i < 4; ++i)
                    {
                        if (result.userItemSeq[i] <= 0)
                        {
                            GameGlobal.Instance().EquipInfo.goodsList.goodsList[i] = new USER_ITEM_GOODS();
                        }
                        else
                        {
                            Goods equipGoods = GameGlobal.Instance().Inventory.GetGoods(result.userItemSeq[i]);
                            equipGoods._isNew = false;
                            GameGlobal.Instance().EquipInfo.goodsList.goodsList[i] = equipGoods._userItemGoods;
                        }
                    }
                    // The equip panel is updated only after all four slots are written.
                    guiComponent._guiGoodsEquip.OnReceive_GC_EQUIP_USER_ITEM_GOODS();

                    // The equip reply is also forwarded to an active direction tutorial.
                    if (_directionTutorial != null)
                    {
                        _directionTutorial.OnRecvPacket(result);
                    }
                }
                break;
            case Packet_GC.PACKET_GC.GC_RESELL_GOODS:
                {
                    P_GC_RESELL_GOODS result = packetObj as P_GC_RESELL_GOODS;
                    // After a sale the goods view is sorted again.
                    guiComponent._guiGoodsSell.OnFinishSell(result.userItemSeq);
                    guiComponent.Sort();
                }
                break;
            case Packet_GC.PACKET_GC.GC_ENCHANT_GOODS:
                {
                    P_GC_ENCHANT_GOODS result = (P_GC_ENCHANT_GOODS)packetObj;

                    guiComponent._guiGoodsEnchant._enchantStateObj.OnReceive_GC_ENCHANT_GOODS(result);
                }
                break;
            case Packet_GC.PACKET_GC.GC_SMELT_GOODS:
                {
                    P_GC_SMELT_GOODS result = (P_GC_SMELT_GOODS)packetObj;
                    guiComponent.OnReceive_GC_SMELT_GOODS(result);
                }
                break;
            case Packet_GC.PACKET_GC.GC_TRANSCEND_GOODS:
                {
                    P_GC_TRANSCEND_GOODS result = (P_GC_TRANSCEND_GOODS)packetObj;

                    guiComponent._guiGoodsTranscend._transcendProcess.OnReceive_GC_TRANSCEND_GOODS(result);
                }
                break;
            case Packet_GC.PACKET_GC.GC_TRANSCEND_ABILITY_CHANGE_GOODS:
                {
                    P_GC_TRANSCEND_ABILITY_CHANGE_GOODS result = (P_GC_TRANSCEND_ABILITY_CHANGE_GOODS)packetObj;
                    guiComponent._guiGoodsTranscend._transcendFinish.OnReceive_GC_TRANSCEND_ABILITY_CHANGE_GOODS(result);
                }
                break;
            case Packet_GC.PACKET_GC.GC_USE_TUTORIAL:
                {
                    P_GC_USE_TUTORIAL result = packetObj as P_GC_USE_TUTORIAL;
                    if (_directionTutorial != null)
                    {
                        _directionTutorial.OnRecvPacket(result);
                    }
                }
                break;
            case Packet_GC.PACKET_GC.GC_REFRESH_WEB_DATA: // 웹데이터 갱신
            {
                P_GC_REFRESH_WEB_DATA result = packetObj as P_GC_REFRESH_WEB_DATA;

                // Only refresh types 0 and 1 act here, and only while the gacha popup is enabled:
                // all popups are destroyed, the view returns to the EQUIP state and an OK message
                // with no action is shown.
                if (result.webRefreshType == 0 || result.webRefreshType == 1)
                {
                    if(guiComponent.IsEnableGachaPopup())
                    {
                        GUIManager.Instance.DestroyAllPopup();
                        guiComponent.SetState(GUIgoods.GOODS_STATE.EQUIP);
                        PopupManager.ShowPopupEx(new PopupInfo
                        {
                            popupType = PopupManager.POPUPTYPE.OK,
                            message = StringManager.Instance().GetString("s2839"),
                            okAction = null,
                        });
                    }
                }
            }
            break;
        }
    }


    void SetAction()
    {
        // ClearAction runs first, so calling SetAction on each enable starts from an empty action
        // list.
        ClearAction();

        // The Init action binds the GUIgoods controls before initializing them.
        AddAction(SceneMessageEx.PhaseType.Init, () =>
        {
            GUIgoods guiGoods = _CurrentRoot as GUIgoods;
            guiGoods. GUIBind();
            guiGoods. GUIInitialize();
        });

        // The Else action runs queued direct-move work if there is any, and otherwise shows the
        // entry store popup.
        AddAction(SceneMessageEx.PhaseType.Else, () =>
        {
            if (DirectMoveManager.Instance.HasWork())
            {
                DirectMoveManager.Instance.DoWork();
            }
            else
            {
                IapPopupStoreHelper.ShowPopup(IapPopupStoreHelper.CHECK_TYPE.ENTER_SCENE);
            }
        });
    }

    public override bool ProcessTutorial(string name)
    {
        // The gacha tutorial is refused with false when any equip slot already holds goods with a
        // seq above 0; OnEnable then plays the action phase instead.
        if (name.Equals("tutorial_goods_gacha"))
        {
            for (int i = 0; i < GameGlobal.Instance().EquipInfo.goodsList.goodsList.Length; i++)
            {
                if (GameGlobal.Instance().EquipInfo.goodsList.goodsList[i] != null && GameGlobal.Instance().EquipInfo.goodsList.goodsList[i].seq > 0)
                {
                    return false;
                }
            }
        }

        // Any other name, and the gacha tutorial when no goods are equipped, goes to the generic
        // helper with the goods-scene tutorial type.
        return ProcessTutorial<DirectionTutorialOutGame_GoodsScene>(name);
    }
}
