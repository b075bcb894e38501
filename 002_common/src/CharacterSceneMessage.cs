/*
 * Drives the character screen. It gives the shared scene base its scene type, GUI component and UI
 * prefab, and routes server replies to the GUIcharacter root. OnEnable registers ReceiverObj as
 * the scene's packet delegate, calls Initialize, and registers phase delegates with SetAction. It
 * then plays the init phase and either starts a tutorial or plays the next phase. ReceiverObj
 * forwards each packet type it handles to a GUIcharacter handler, and several cases also refresh
 * the gacha popup when it exists. Release clears the new markers on every owned character before
 * the base teardown.
 */
using System.Collections.Generic;
using GodLib;

public class CharacterSceneMessage : SceneMessageEx
{
    public CharacterSceneMessage()
    {
    }

    public override GameGlobal.SCENE _SceneType
    {
        get { return GameGlobal.SCENE.SCENE_CHARACTER; }
    }

    public override string _ComponentName
    {
        get { return "GUIcharacter"; }
    }

    public override string _PrefabName
    {
        get { return "Prefab/CHARACTER_UI_ROOT"; }
    }

    /// <summary>
    /// The packet delegate is set first so replies reach ReceiverObj. SetAction runs before
    /// PlayActionInit and PlayActionPhase, so the Init and Else delegates are already registered
    /// when those phases are played.
    /// </summary>
    private void OnEnable()
    {
        NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);

        Initialize();
        SetAction();

        PlayActionInit();

        // Each tutorial is tried in order, gacha then enchant, and at most one is started.
        if (util.CanGuideMissionTutorial("tutorial_character_gacha"))
        {
            // ProcessTutorial returns false when the tutorial did not start, and only then is
            // PlayActionPhase called, so a started tutorial skips that call.
            if (!ProcessTutorial("tutorial_character_gacha"))
                PlayActionPhase();
        }
        else if (util.CanGuideMissionTutorial("tutorial_character_enchant"))
        {
            if (!ProcessTutorial("tutorial_character_enchant"))
                PlayActionPhase();
        }
        else
            PlayActionPhase();

        // The character-screen ad is requested after whichever tutorial or phase branch ran, with
        // no completion callback.
        AdManager.Instance.LoadAd(AdManager.ADTYPE.CHARACTER, null);
    }

    /// <summary>
    /// Runs the named tutorial with the character-scene tutorial type; OnEnable uses the bool
    /// result to decide whether to play the phase.
    /// </summary>
    public override bool ProcessTutorial(string name)
    {
        return ProcessTutorial<DirectionTutorialOutGame_CharacterScene>(name);
    }

    /// <summary>
    /// Marks every character in the inventory as no longer new and clears the new-title marker, and
    /// only then runs the base release.
    /// </summary>
    public override void Release()
    {
        Dictionary<long, Character>.Enumerator enumerator =
            GameGlobal.Instance().Inventory._characterList.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.isNew = false;
        }

        GameGlobal.Instance().Inventory.ClearNewCharacterTitle();

        base.Release();
    }

    private void OnComplelteGetCharacter(USER_ITEM_CHARACTER userItemInfo)
    {
    }

    /// <summary>
    /// Casts the current root to GUIcharacter and dispatches on the packet type; types not listed
    /// are ignored. Payloads are read with as-casts, so each case relies on packetType matching the
    /// object's class.
    /// </summary>
    public void ReceiverObj(int packetType, object packetObj)
    {
        var guiCharacter = _CurrentRoot as GUIcharacter;

        switch ((Packet_GC.PACKET_GC) packetType)
        {
            case Packet_GC.PACKET_GC.GC_BUY_GACHA_MALL_CHARACTER:
                var pBuyItemGacha = packetObj as P_GC_BUY_GACHA_MALL_CHARACTER;
                // Mall gacha passes the packet's product ID and false. The VIP-privilege and
                // advertising cases below pass -1 as the product ID, with true and false
                // respectively.
                guiCharacter.OnFinishGacha(pBuyItemGacha.userItemInfo, pBuyItemGacha.productID, false);

                // The gacha popup is refreshed only if it currently exists, here and in the VIP,
                // inventory and advertising cases.
                if (guiCharacter._popupGacha != null)
                    guiCharacter._popupGacha.Refresh();

                break;

            case Packet_GC.PACKET_GC.GC_ENCHANT_CHARACTER:
                var pEnchantCharacter = packetObj as P_GC_ENCHANT_CHARACTER;
                guiCharacter.OnReceive_GC_ENCHANT_CHARACTER(pEnchantCharacter);
                break;

            case Packet_GC.PACKET_GC.GC_SMELT_CHARACTER:
                var pSmeltCharacter = packetObj as P_GC_SMELT_CHARACTER;
                guiCharacter.OnReceive_GC_SMELT_CHARACTER(pSmeltCharacter);
                break;

            case Packet_GC.PACKET_GC.GC_SMELT_CHARACTER_MATERIAL:
                var pSmeltCharacterMaterial = packetObj as P_GC_SMELT_CHARACTER_MATERIAL;
                guiCharacter.OnReceive_GC_SMELT_CHARACTER_MATERIAL(pSmeltCharacterMaterial);
                break;

            case Packet_GC.PACKET_GC.GC_EQUIP_USER_ITEM_CHARACTER:
                var pEquipCharacter = packetObj as P_GC_EQUIP_USER_ITEM_CHARACTER;
                guiCharacter.OnReceive_GC_EQUIP_USER_ITEM_CHARACTER(pEquipCharacter.userItemInfo.seq);

                // The equip reply is also handed to the tutorial director when one is active, so a
                // running tutorial sees it too.
                if (_directionTutorial != null)
                {
                    _directionTutorial.OnRecvPacket(pEquipCharacter);
                }

                break;

            case Packet_GC.PACKET_GC.GC_EQUIP_CHARACTER_HIDDEN_CARD:
                // No field of this packet is read; the equip sub-GUI is only notified.
                guiCharacter._guiCharacterEquip.OnReceive_GC_EQUIP_CHARACTER_HIDDEN_CARD();
                break;

            case Packet_GC.PACKET_GC.GC_UNLOCK_CHARACTER_HIDDEN_CARD:
                var pUnlockHiddenCard = packetObj as P_GC_UNLOCK_CHARACTER_HIDDEN_CARD;
                guiCharacter._guiCharacterEquip.OnReceive_GC_UNLOCK_HIDDEN_CARD(pUnlockHiddenCard);
                break;

            case Packet_GC.PACKET_GC.GC_EQUIP_CHARACTER_TITLE:
                var pCharacterTitle = packetObj as P_GC_EQUIP_CHARACTER_TITLE;
                guiCharacter.OnReceive_GC_EQUIP_CHARACTER_TITLE(pCharacterTitle);
                break;

            case Packet_GC.PACKET_GC.GC_RESELL_CHARACTER:
                var pResellCharacter = packetObj as P_GC_RESELL_CHARACTER;
                guiCharacter.OnFinishResell(pResellCharacter.userItemSeq);
                break;

            case Packet_GC.PACKET_GC.GC_USE_TUTORIAL:
                var pUseTutorial = packetObj as P_GC_USE_TUTORIAL;
                if (_directionTutorial != null)
                {
                    _directionTutorial.OnRecvPacket(pUseTutorial);
                }

                break;
            case Packet_GC.PACKET_GC.GC_USE_VIP_PRIVILEGE:

                var pBuyPassUse = packetObj as P_GC_USE_VIP_PRIVILEGE;
                guiCharacter.OnFinishGacha(pBuyPassUse.userItemInfo_Character, -1, true);

                if (guiCharacter._popupGacha != null)
                    guiCharacter._popupGacha.Refresh();

                break;

            case Packet_GC.PACKET_GC.GC_BUY_CHARACTER_INVENTORY:
                // Unlike the other cases this is a direct cast, which throws InvalidCastException
                // on a type mismatch instead of yielding null.
                var pBuyInventory = (P_GC_BUY_CHARACTER_INVENTORY) packetObj;
                guiCharacter.OnReceive_GC_BUY_CHARACTER_INVENTORY(pBuyInventory);

                if (guiCharacter._popupGacha != null)
                    guiCharacter._popupGacha.Refresh();

                break;

            case Packet_GC.PACKET_GC.GC_USE_ADVERTISING:
                var pAdvertising = packetObj as P_GC_USE_ADVERTISING;

                // Only character-type advertising rewards are handled. The single character is
                // wrapped in a one-element array so it goes through the same OnFinishGacha path as
                // purchases, with product ID -1.
                if(pAdvertising.advertisingType == (int)ADVERTISING_TYPE.ADVERTISING_TYPE_CHARACTER)
                {
                    {
                        var characters = new List<USER_ITEM_CHARACTER>();
                        characters.Add(pAdvertising.userItemInfo_character);

                        guiCharacter.OnFinishGacha(characters.ToArray(), -1, false);

                        if (guiCharacter._popupGacha != null)
                            guiCharacter._popupGacha.Refresh();
                    }
                }
                break;

            case Packet_GC.PACKET_GC.GC_REFRESH_WEB_DATA:
                var pRefreshWebData = packetObj as P_GC_REFRESH_WEB_DATA;
                // When product bonuses or all mall info are refreshed while the gacha popup is
                // enabled, every popup is destroyed and the gacha popup is deactivated. An OK
                // notice with string s2839 is then shown, and its OK button has no action.
                if (pRefreshWebData.webRefreshType == (int)Define.WEB_REFRESH_TYPE.PRODUCT_BONUS ||
                    pRefreshWebData.webRefreshType == (int)Define.WEB_REFRESH_TYPE.ALL_MALL_INFO)
                {
                    if (guiCharacter.IsEnableGachaPopup())
                    {
                        GUIManager.Instance.DestroyAllPopup();
                        guiCharacter.ActiveGachaPopup(false);

                        PopupManager.ShowPopupEx(new PopupInfo
                        {
                            popupType = PopupManager.POPUPTYPE.OK,
                            message = StringManager.Instance().GetString("s2839", null),
                            okAction = null
                        });
                    }
                }
                break;

            case Packet_GC.PACKET_GC.GC_LOCK_USER_ITEM_CHARACTER:
                var pLockItemCharacter = packetObj as P_GC_LOCK_USER_ITEM_CHARACTER;
                guiCharacter.OnReceive_GC_LOCK_USER_ITEM_CHARACTER(pLockItemCharacter);
                break;
        }
    }


    /// <summary>
    /// ClearAction runs first, so each OnEnable registers a fresh set of phase delegates.
    /// </summary>
    private void SetAction()
    {
        ClearAction();
        // The Init phase binds the GUI root and then initializes it, with GUIBind called before
        // GUIInitialize.
        AddAction(PhaseType.Init, delegate
        {
            var guiCharacter = _CurrentRoot as GUIcharacter;

            guiCharacter.GUIBind();
            guiCharacter.GUIInitialize();
        });

        // The Else phase hides the gacha popup, then performs a pending direct move. Only when no
        // direct move is queued does it show the scene-entry store popup, so the two never both
        // run.
        AddAction(PhaseType.Else, delegate
        {
            var guiCharacter = _CurrentRoot as GUIcharacter;
            guiCharacter.ActiveGachaPopup(false);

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
}
