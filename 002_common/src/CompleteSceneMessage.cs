/*
 * Handles server replies while the completion scene is active. OnEnable registers ReceiverObj as
 * the scene's packet delegate, initializes, then starts the completion tutorial or, failing that,
 * runs queued direct-move work or the entry store popup. ReceiverObj loads the completion and
 * make-item lists into the shared complete item manager in pages of up to 20 entries, asking the
 * server for each next page from the manager's last sequence id. On use replies it removes or
 * updates consumed inventory items, adds reward mail and tells the GUIcomplete root to show the
 * reward. Tutorial packets go to the active direction tutorial.
 */
using GodLib;
/** 
 * @brief @~korean 컴플리트 씬에서 발생하는 메시지를 처리하는 클래스 
 * @~english Class that process message received on completed scene
 * @~chinese 完成场景消息处理类
 * @~japanese 完成場面におけるメッセージを処理するクラスです。 
 * @~other Local Language 
 */
public class CompleteSceneMessage : SceneMessageEx 
{
    
    /**
	 * @~korean 생성자 
     * @~english constructor 
	 * @~chinese 构造函数 
	 * @~japanese コンストラクタ 
         * @~other Local Language 
	 */
	public	CompleteSceneMessage ()
        {
        }

        ///SCENE타입 정보 
        public override GameGlobal.SCENE 		_SceneType { get { return GameGlobal.SCENE.SCENE_COMPLETE;} }

        ///해당 UI Root 컴포넌트 타입 정보 
        public override string _ComponentName 		{ get {return "GUIcomplete";} }

        ///해당 UI Root 프리팹 정보 
        public override string _PrefabName			{ get {return "Prefab/COMPLETE_UI_ROOT";} }

        void OnEnable()
        {
            // Registered before Initialize and the tutorial or direct-move steps, so replies to
            // any requests those steps send are routed to ReceiverObj.
            NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);

            Initialize();
            // ProcessTutorial returns false when the completion tutorial does not run; only then
            // does the scene carry out queued direct-move work, and the entry store popup is shown
            // only when no such work is queued.
            if (!ProcessTutorial("tutorial_complete_scene"))
            {
                if (DirectMoveManager.Instance.HasWork())
                {
                    DirectMoveManager.Instance.DoWork();
                }
                else
                {
                    IapPopupStoreHelper.ShowPopup(IapPopupStoreHelper.CHECK_TYPE.ENTER_SCENE);
                }
            }
        }

        public override bool ProcessTutorial(string name)
        {
            // Runs the named tutorial through the generic base helper with the out-game direction
            // tutorial type and passes its result back.
            return ProcessTutorial<DirectionTutorialOutGame>(name);
        }

        public void ReceiverObj(int packetType, object packetObj)
        {
            // Packet types not listed in this switch are ignored by this scene.
            switch ((Packet_GC.PACKET_GC)packetType)
            {
                case Packet_GC.PACKET_GC.GC_USER_MISSION_COMPLETE_ITEM_LIST:
                    {
                        // 완성 아이템 리스트 
                        P_GC_USER_MISSION_COMPLETE_ITEM_LIST result = packetObj as P_GC_USER_MISSION_COMPLETE_ITEM_LIST;
                        MLog.Log("GC_USER_MISSION_COMPLETE_ITEM_LIST: maxCount: " + result.maxCount);

                        // A maxCount of 0 or less stores nothing and requests no further page.
                        if (result.maxCount > 0)
                        {
                            // A total of 20 or fewer fits in this one packet: the first maxCount
                            // entries are stored and no more pages are requested, e.g. maxCount 7
                            // stores entries 0 to 6.
                            if (result.maxCount <= 20)
                            {
                                for (int i = 0; i < result.maxCount; i++)
                                {
                                    // Entries whose seq is 0 are skipped but still count toward
                                    // the loop bound.
                                    if (result.itemlList[i].seq == 0)
                                        continue;

                                    GameGlobal.Instance()._completeItemManager.SetCompleteItemFromServer(result.itemlList[i]);
                                }
                                // Dirty is called once after the whole batch rather than once per
                                // entry.
                                GameGlobal.Instance()._completeItemManager.Dirty();

                            }
                            else
                            {
                                // For totals above 20 the list arrives in pages. The manager's
                                // received count decides how many entries of this page still
                                // belong to the list, and a count already at or above maxCount
                                // stores nothing.
                                long recvCount = GameGlobal.Instance()._completeItemManager.GetRecvCount();

                                if (recvCount < result.maxCount)
                                {
                                    long remainCount = result.maxCount - recvCount;

                                    // More than 20 still missing means this page is full: all 20
                                    // entries are stored and the next page is requested.
                                    if (remainCount > 20)
                                    {
                                        for (int i = 0; i < 20; i++)
                                        {
                                            if (result.itemlList[i].seq == 0)
                                                continue;

                                            GameGlobal.Instance()._completeItemManager.SetCompleteItemFromServer(result.itemlList[i]);
                                        }

                                        GameGlobal.Instance()._completeItemManager.Dirty();

                                        // The next request starts from the manager's last sequence
                                        // id, so each reply continues where the stored list ended;
                                        // this repeats while more than 20 entries remain.
                                        NetworkProcess.Instance().Send_CG_USER_MISSION_COMPLETE_ITEM_LIST(GameGlobal.Instance()._completeItemManager.GetLastSequenceId());
                                    }
                                    else
                                    {
                                        // Final page: only the first remainCount entries are read.
                                        // For example, maxCount 45 with 40 already received gives
                                        // remainCount 5, so entries 0 to 4 are stored and no
                                        // further request is sent.
                                        for (long i = 0; i < remainCount; i++)
                                        {
                                            if (result.itemlList[i].seq == 0)
                                                continue;

                                            GameGlobal.Instance()._completeItemManager.SetCompleteItemFromServer(result.itemlList[i]);
                                        }

                                        GameGlobal.Instance()._completeItemManager.Dirty();
                                    }
                                }
                            }
                        }
                    }
                    break;
                case Packet_GC.PACKET_GC.GC_ERROR:
                    {
                        P_GC_ERROR result = packetObj as P_GC_ERROR;
                        // Only the complete-item use error is handled; other error codes get no
                        // action in this scene.
                        if (result.errorCode == (int)PACKET_ERROR_CODE.ERROR_USE_MISSION_COMPLETE_ITEM)
                        {
                            // UI camera input is switched back on after the failed use, and the
                            // error code is appended to the localized toast text.
                            GameGlobal.Instance().SetActiveUICameraInput(true);

                            PopupManager.ShowToast(StringManager.Instance().GetString("Craft_Error") + "code:" + result.errorCode, POPUP_common_popup_resize_toast.TYPE.COMMON);

                            GameGlobal.Instance()._completeItemManager.Dirty();
                        }
                    }
                    break;
                case Packet_GC.PACKET_GC.GC_USER_MAKE_ITEM_LIST:
                    {
                        // 개별 완성 아이템 리스트
                        P_GC_USER_MAKE_ITEM_LIST result = packetObj as P_GC_USER_MAKE_ITEM_LIST;
                        // Mirrors the completion-list paging above for make items, using the
                        // manager's make-item setter, received count and last sequence id instead.
                        MLog.Log("GC_USER_MAKE_ITEM_LIST: maxCount: " + result.maxCount);

                        if (result.maxCount > 0)
                        {
                            if (result.maxCount <= 20)
                            {
                                for (int i = 0; i < result.maxCount; i++)
                                {
                                    if (result.itemlList[i].seq == 0)
                                        continue;

                                    GameGlobal.Instance()._completeItemManager.SetMakeItemFromServer(result.itemlList[i]);
                                }
                                GameGlobal.Instance()._completeItemManager.Dirty();

                            }
                            else
                            {
                                long recvCount = GameGlobal.Instance()._completeItemManager.GetMakeItemRecvCount();

                                if (recvCount < result.maxCount)
                                {
                                    long remainCount = result.maxCount - recvCount;

                                    if (remainCount > 20)
                                    {
                                        for (int i = 0; i < 20; i++)
                                        {
                                            if (result.itemlList[i].seq == 0)
                                                continue;

                                            GameGlobal.Instance()._completeItemManager.SetMakeItemFromServer(result.itemlList[i]);
                                        }

                                        GameGlobal.Instance()._completeItemManager.Dirty();

                                        // Make-item pages are requested from the make-item last
                                        // sequence id, separately from the completion list.
                                        NetworkProcess.Instance().Send_CG_USER_MAKE_ITEM_LIST(GameGlobal.Instance()._completeItemManager.GetMakeItemLastSequenceId());
                                    }
                                    else
                                    {
                                        for (long i = 0; i < remainCount; i++)
                                        {
                                            if (result.itemlList[i].seq == 0)
                                                continue;

                                            GameGlobal.Instance()._completeItemManager.SetMakeItemFromServer(result.itemlList[i]);
                                        }

                                        GameGlobal.Instance()._completeItemManager.Dirty();
                                    }
                                }
                            }
                        }
                    }
                    break;
                case Packet_GC.PACKET_GC.GC_USE_MISSION_COMPLETE_ITEM:
                    {
                        P_GC_USE_MISSION_COMPLETE_ITEM result = packetObj as P_GC_USE_MISSION_COMPLETE_ITEM;

                        // The mission index arrives as bytes and is converted to a string; the
                        // same string keys both the consume check and the reward call on the GUI.
                        string missionIndex = Utility.ByteToString(result.userCompleteInfo.mission_index, -1);

                        // Inventory changes are applied only when the manager's consume check for
                        // this mission index passes; the mail is added and the reward shown in
                        // either case.
                        if (GameGlobal.Instance()._completeItemManager.IsConsumeCompleteInfo(missionIndex))
                        {
                            // The consumed-item info is a fixed 10 by 30 grid and every cell is
                            // visited; each cell's itemType decides whether the item is removed by
                            // seq or has its value overwritten.
                            for (int i = 0; i < 10; i++)
                            {
                                for (int j = 0; j < 30; j++)
                                {
                                    if (result.info[i, j].itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
                                    {
                                        GameGlobal.Instance().Inventory.RemoveCharacter(result.info[i, j].seq);
                                    }
                                    else if (result.info[i, j].itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
                                    {
                                        GameGlobal.Instance().Inventory.RemoveSkillCard(result.info[i, j].seq);
                                    }
                                    else if (result.info[i, j].itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS)
                                    {
                                        GameGlobal.Instance().Inventory.RemoveGoods(result.info[i, j].seq);
                                    }
                                    else
                                    {
                                        // Dice entries are skipped; any other type has its stored
                                        // value replaced by the server's itemValue rather than
                                        // reduced locally.
                                        if (result.info[i, j].itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_DICE)
                                            continue;

                                        // When GetOtherItem returns null for this seq, the cell is
                                        // passed over.
                                        USER_ITEM_OTHER otheritem = GameGlobal.Instance().Inventory.GetOtherItem(result.info[i, j].seq);

                                        if (otheritem != null)
                                        {
                                            MLog.Log("[complete]GC_USE_MISSION_COMPLETE_ITEM: " + otheritem.value + " : " + result.info[i, j].itemValue);

                                            otheritem.value = result.info[i, j].itemValue;
                                            GameGlobal.Instance().Inventory.UpdateOtherItem(otheritem);
                                        }
                                    }
                                }
                            }
                        }

                        GameGlobal.Instance().Inventory.AddMail(result.userMailInfo);

                        // The current root UI is expected to carry a GUIcomplete component, which
                        // shows the reward for this mission index.
                        GUIcomplete guiComponent = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIcomplete>();
                        guiComponent.RecieveReward(missionIndex);
                    }
                    break;
                case Packet_GC.PACKET_GC.GC_USE_MAKE_ITEM:
                    {
                        P_GC_USE_MAKE_ITEM result = packetObj as P_GC_USE_MAKE_ITEM;
                        string makeCode = Utility.ByteToString(result.userMakeItemInfo.mission_index, -1);

                        // The make-item consume check is keyed by both the make code and the order
                        // index from the reply.
                        if (GameGlobal.Instance()._completeItemManager.IsConsumeMakeItemDetail(makeCode, result.userMakeItemInfo.order_index))
                        {
                            for (int i = 0; i < 10; i++)
                            {
                                for (int j = 0; j < 30; j++)
                                {
                                    if (result.info[i, j].itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
                                    {
                                        GameGlobal.Instance().Inventory.RemoveCharacter(result.info[i, j].seq);
                                    }
                                    else if (result.info[i, j].itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
                                    {
                                        GameGlobal.Instance().Inventory.RemoveSkillCard(result.info[i, j].seq);
                                    }
                                    else if (result.info[i, j].itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS)
                                    {
                                        GameGlobal.Instance().Inventory.RemoveGoods(result.info[i, j].seq);
                                    }
                                    else
                                    {
                                        if (result.info[i, j].itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_DICE)
                                            continue;

                                        USER_ITEM_OTHER otheritem = GameGlobal.Instance().Inventory.GetOtherItem(result.info[i, j].seq);

                                        if (otheritem != null)
                                        {

                                            MLog.Log("[complete]GC_USE_MAKE_ITEM: " + otheritem.value + " : " + result.info[i, j].itemValue);

                                            otheritem.value = result.info[i, j].itemValue;
                                            GameGlobal.Instance().Inventory.UpdateOtherItem(otheritem);
                                        }
                                    }
                                }
                            }
                        }

                        // 우편 정보 추가
                        GameGlobal.Instance().Inventory.AddMail(result.userMailInfo);
                        // The main and bonus reward mails are both added whether or not the
                        // consume check passed, and the make item group is then removed from the
                        // manager.
                        GameGlobal.Instance().Inventory.AddMail(result.bonusUserMailInfo);

                        // 완성아이템에서 날림
                        GameGlobal.Instance()._completeItemManager.SuccessMakeItemGroup(result.userMakeItemInfo, makeCode);

                        GUIcomplete guiComponent = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIcomplete>();
                        // The GUI reward call receives the same make code and order index used for
                        // the consume check.
                        guiComponent.RecieveMakeItemReward(makeCode, result.userMakeItemInfo.order_index);
                    }
                    break;

                case Packet_GC.PACKET_GC.GC_USE_TUTORIAL:
                    {
                        P_GC_USE_TUTORIAL result = packetObj as P_GC_USE_TUTORIAL;

                        // Tutorial packets are forwarded only while a direction tutorial is set;
                        // otherwise they are dropped.
                        if (_directionTutorial != null)
                        {
                            _directionTutorial.OnRecvPacket(result);
                        }
                    }
                    break;
            }
        }
}
