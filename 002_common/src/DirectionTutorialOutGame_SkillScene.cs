/*
 * Drives the skill card tutorials. CUSTOM phases build dummy skill cards, other items and enchant
 * packets on the client and feed them to the GUI's normal receive methods. GC_USE_TUTORIAL replies
 * later remove the dummies and add the server's real cards. The dummies share seqs near
 * long.MaxValue: long.MaxValue - 1 for the single card and the enchant ticket, and long.MaxValue -
 * 2 through - 7 for the six mix cards. The mix reply removes all seven seqs, long.MaxValue - 1 to
 * long.MaxValue - 7.
 */
using UnityEngine;
using GodLib;

//아웃게임 다이렉션 튜토리얼
public class DirectionTutorialOutGame_SkillScene : DirectionTutorialOutGame 
{
    public DirectionTutorialOutGame_SkillScene() { }

    public override bool ProcessTutorialPhase(TutorialPhase phase)
    {
        GUIskill guiSkill = _scene._CurrentRoot as GUIskill;

        if (false == base.ProcessTutorialPhase(phase))
            return false;

        if (phase.type == TUTORIAL_PHASE_TYPE.SCROLL_ENABLE)
        {
            string enableStr = phase._argList[0];
            bool isEnable = (enableStr.Equals("TRUE")) ? true : false;
            // Only the exact text "TRUE" turns scrolling on.
            guiSkill.SetScrollEnable(isEnable);
        }
        else if (phase.type == TUTORIAL_PHASE_TYPE.CUSTOM)
        {
            string customType = phase._argList[0];
            if (customType.Equals("CLIENT_SKILL_GACHA_1EA"))
            {
                int skillCardID = 0;
                // argList[1] holds the card's item ID.
                if (false == int.TryParse(phase._argList[1], out skillCardID))
                {
                    MLog.LogError("CLIENT_SKILL_GACHA_1EA parsing Error.");
                    return false;
                }

                ITEM_SKILLCARD data = null;
                // The item-data lookup only checks that the ID exists. An unknown ID fails the
                // phase before anything is shown.
                if (false == DataManager.instance.GetItemInfo(skillCardID, out data))
                {
                    MLog.LogError("CLIENT_SKILL_GACHA_1EA GetItemInfo Error:" + skillCardID);
                    return false;
                }

                // The GUI call takes a 10-slot array. Slot 0 holds the dummy and the rest stay
                // default.
                USER_ITEM_SKILL[] userItemInfos = new USER_ITEM_SKILL[10];
                for (int i = 0; i < 10; i++)
                {
                    userItemInfos[i] = new USER_ITEM_SKILL();
                }


                userItemInfos[0].iteminfo_skill_ID = skillCardID;
                userItemInfos[0].limittime = -1;
                userItemInfos[0].seq = long.MaxValue - 1;

                SkillCard newSkillCard = SkillCard.Create(userItemInfos[0]);

                // The new card is handed to the purchase-result handler as if it had been bought.
                guiSkill.OnReceive_GC_BUY_GACHA_MALL_SKILLCARD(userItemInfos, -1, -1, newSkillCard);

            }
            else if (customType.Equals("CLIENT_SKILL_GACHA_6EA"))
            {
                // Reads six IDs from argList[1..6]. An ID that fails to parse or is not in the
                // item data is logged and skipped, and the remaining cards are still added.
                int feedTotalCount = 6;
                int[] skillCardIDs = new int[feedTotalCount];
                for (int idx = 0; idx < feedTotalCount; idx++)
                {
                    if (false == int.TryParse(phase._argList[1 + idx], out skillCardIDs[idx]))
                    {
                        MLog.LogError("CLIENT_SKILL_GACHA_6EA parsing Error." + idx);
                        continue;
                    }

		            ITEM_SKILLCARD data = null;
                    if (false == DataManager.instance.GetItemInfo(skillCardIDs[idx], out data))
                    {
                        MLog.LogError("CLIENT_SKILL_GACHA_6EA GetItemInfo Error:" + skillCardIDs[idx]);
                        continue;
                    }

                    // A fresh array is made on each pass and only slot idx is filled, which gives
                    // the card built below its fields.
                    USER_ITEM_SKILL[] userItemInfos = new USER_ITEM_SKILL[10];

                    userItemInfos[idx] = new USER_ITEM_SKILL();
                    userItemInfos[idx].iteminfo_skill_ID = skillCardIDs[idx];
                    userItemInfos[idx].limittime = -1;
                    // Card idx gets long.MaxValue - (2+idx), so the six cards take long.MaxValue -
                    // 2 through long.MaxValue - 7.
                    userItemInfos[idx].seq = long.MaxValue - (2 + idx); // 지속 가챠를 위해 덮어쓰기 방지

                    SkillCard newSkillCard = SkillCard.Create(userItemInfos[idx]);

                    // The seq check keeps a repeated phase from adding the same dummy twice.
                    if (!LinqEx.Any(GameGlobal.Instance().Inventory._skillCardList, x => x.seq == userItemInfos[idx].seq))
                    {
                        GameGlobal.Instance().Inventory._skillCardList.Add(newSkillCard); // 스킬카드 유실 방지
                    }
                }

                // The cards go straight into the inventory list, so only the sort call brings them
                // onto the screen.
                guiSkill.SortByNew(UIDefine.SORT_STATE.NEW_DESCENDING, true); // 가중치 계산 없이 정렬만 하는 SortByNew()
            }
			else if(customType.Equals("CLIENT_SKILL_SORT"))
			{
				guiSkill.SortByNew( UIDefine.SORT_STATE.NEW_DESCENDING, true);
			}
            else if (customType.Equals("CLIENT_ONLY_DISPLAY_DUMMY_CARD"))
            {
                int skillCardID = 0;
                if (false == int.TryParse(phase._argList[1], out skillCardID))
                {
                    MLog.LogError("CLIENT_ONLY_DISPLAY_DUMMY_CARD parsing Error.");
                    return false;
                }

				// Reuses the dummy card at long.MaxValue - 1 if one is already in the inventory.
				// Otherwise it checks the ID from argList[1] and creates a new card.
				SkillCard exist = GameGlobal.Instance ().Inventory.GetSkillCard (long.MaxValue - 1);
                if (exist == null)
                {
                    ITEM_SKILLCARD data = null;
                    if (false == DataManager.instance.GetItemInfo(skillCardID, out data))
                    {
                        MLog.LogError("CLIENT_ONLY_DISPLAY_DUMMY_CARD GetItemInfo Error:" + skillCardID);
                        return false;
                    }

                    USER_ITEM_SKILL[] userItemInfos = new USER_ITEM_SKILL[10];
                    for (int i = 0; i < 10; i++)
                    {
                        userItemInfos[i] = new USER_ITEM_SKILL();
                    }

                    userItemInfos[0].iteminfo_skill_ID = skillCardID;
                    userItemInfos[0].limittime = -1;
                    userItemInfos[0].seq = long.MaxValue - 1;

                    SkillCard newSkillCard = SkillCard.Create(userItemInfos[0]);

                    guiSkill.AddDummySkillCard(newSkillCard, true);
                    // Enchant info is refreshed only when a new card has just been created, not
                    // when an existing one is reused.
                    guiSkill.RefreshEnchantInfo(); 
                }
                else
                {
                    guiSkill.AddDummySkillCard(exist, true);
                }
            }
            else if (customType.Equals("CLIENT_ADD_OTHER_ITEM"))
            {
                // Needs argList[1..3] as item type, item info ID and value. The first argument
                // that fails to parse fails the phase before the inventory changes.
                USER_ITEM_OTHER item = new USER_ITEM_OTHER();

                if (false == int.TryParse(phase._argList[1], out item.itemtype))
                {
                    MLog.LogError("CLIENT_ADD_OTHER_ITEM Arg ItemType Error : " + phase._argList[1]);
                    return false;
                }

                if (false == int.TryParse(phase._argList[2], out item.iteminfo_ID))
                {
                    MLog.LogError("CLIENT_ADD_OTHER_ITEM Arg ItemInfo_ID Error : " + phase._argList[2]);
                    return false;
                }

                if (false == long.TryParse(phase._argList[3], out item.value))
                {
                    MLog.LogError("CLIENT_ADD_OTHER_ITEM Arg ItemValue Error : " + phase._argList[3]);
                    return false;
                }

                //dummy tutorial param
                item.seq = long.MaxValue - 1;
                // The limit time is set to the current UTC time.
                item.limittime = TimeManager.GetCurrntUTCTime();

                GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(item);
            }
            else if (customType.Equals("CLIENT_INIT_ENCHANT_MATERIAL"))
            {
                int skillCardID = 0;
				if (false == int.TryParse (phase._argList [1], out skillCardID)) {
					MLog.LogError ("CLIENT_INIT_ENCHANT_MATERIAL Arg Error : ");
					return false;
				}
				
				// argList[1] is the skill card ID that the enchant inventory uses to build its
				// tutorial material.
				guiSkill._guiSkillEnchantInventory.CreateTutorialMaterial (skillCardID);
            }
            else if (customType.Equals("CLIENT_SHOW_ENCHANT_RESULT"))
            {
                // Builds a fake enchant result for the dummy card at long.MaxValue - 1: enchant
                // count 1, exp 0, the ability ID from argList[1], and 1000 in the first multiplier
                // slot.
                P_GC_ENCHANT_SKILL packet = new P_GC_ENCHANT_SKILL();

                if (false == int.TryParse(phase._argList[1], out packet.userItemInfo.enchantAbilityID))
                {
                    MLog.LogError("CLIENT_SHOW_ENCHANT_RESULT Arg Error");
                    return false;
                }

                packet.seq_list[0]              = long.MaxValue - 1;
                packet.userItemInfo.seq         = long.MaxValue - 1;
                packet.userItemInfo.enchant_exp = 0;
                packet.userItemInfo.enchantCount= 1;

                packet.enchantMultiply[0]       = 1000;

                // The other item at long.MaxValue - 1 (the same seq CLIENT_ADD_OTHER_ITEM uses) is
                // put into userItemOther[0] with its value set to 0. If no such item exists, the
                // slot keeps its default.
                USER_ITEM_OTHER item_other     = GameGlobal.Instance().Inventory.GetOtherItem(long.MaxValue - 1);
                if(item_other != null)
                    (packet.userItemOther[0]   = item_other).value = 0;


                guiSkill.OnReceive_GC_ENCHANT_SKILL(packet);
            }
            else if(customType.Equals("CLIENT_REFRESH_TICKET"))
            {
                // Recomputes the ability-change cost shown on the enchant screen.
                guiSkill._guiSkillEnchant.SetChangeAbilityCost();
            }
            else if (customType.Equals("CLIENT_SHOW_CHANGE_ABILITY"))
            {
				// Builds a fake ability-change result: the card at long.MaxValue - 1 takes the
				// ability ID and skill ID from argList[1] and argList[2], and a skill-enchant
				// ticket at long.MaxValue - 1 has value 0.
				P_GC_ENCHANT_SKILL_ABILITY_CHANGE packet = new P_GC_ENCHANT_SKILL_ABILITY_CHANGE();

                packet.userItemInfo.seq = long.MaxValue - 1;
                packet.userItemInfo.enchant_exp = 0;
                packet.userItemInfo.enchantCount = 1;

                if (false == int.TryParse(phase._argList[1], out packet.userItemInfo.enchantAbilityID))
                {
                    MLog.LogError("CLIENT_SHOW_CHANGE_ABILITY Arg[1] Error");
                    return false;
                }

                if (false == int.TryParse(phase._argList[2], out packet.userItemInfo.iteminfo_skill_ID))
                {
                    MLog.LogError("CLIENT_SHOW_CHANGE_ABILITY Arg[2] Error");
				    return false;
				}

                packet.userItemOther.seq = long.MaxValue - 1;
                packet.userItemOther.iteminfo_ID = 1;
                packet.userItemOther.itemtype = (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_TICKET;
                packet.userItemOther.value = 0;

                guiSkill.OnReceive_GC_ENCHANT_SKILL_ABILITY_CHANGE(packet);

            }
		}

		return true;
	}

    /// <summary>
    /// Applies the server's skill tutorial results and swaps the dummy cards for real ones. Once
    /// the base handler accepts a packet, every path returns true.
    /// </summary>
    public override bool OnRecvPacket(PACKET_BASE packet)
    {
        if (false == base.OnRecvPacket(packet))
            return false;

        GUIskill guiSkill = _scene._CurrentRoot as GUIskill;

        if (packet.type == (int)Packet_GC.PACKET_GC.GC_USE_TUTORIAL)
        {
            P_GC_USE_TUTORIAL recvP = (P_GC_USE_TUTORIAL)packet;

            if (recvP.tutorialIndex == DataManager.instance.GetTutorial("tutorial_skillcard_mix").tutorialIndex)
            {

                GameGlobal.Instance().Inventory.UpdateOtherItem(recvP.userItemInfo_other);

                // The bound is inclusive, so idx 0 to 6 removes seven seqs, long.MaxValue - 1
                // through long.MaxValue - 7. That covers the single dummy and all six mix dummies.
                for (int idx = 0; idx <= 6; idx++)
                {
                    GameGlobal.Instance().Inventory.RemoveSkillCard(long.MaxValue - (1 + idx));
                }

                if (recvP.userItemInfo_skill != null)
                {
                    GameGlobal.Instance().Inventory._skillCardList.Add(SkillCard.Create(recvP.userItemInfo_skill));
                }

                guiSkill.OnReceive_GC_MIX_SKILLCARD(recvP.userItemInfo_skill.seq); // 합성 튜토리얼 시 시퀀스 호출

                return true;


            }
            else if (recvP.tutorialIndex == DataManager.instance.GetTutorial("tutorial_skillcard_gacha").tutorialIndex)
            {
                // The gacha reply updates the other item and adds the returned card, but it
                // removes no dummies and makes no GUI call.
                GameGlobal.Instance().Inventory.UpdateOtherItem(recvP.userItemInfo_other);

                if (recvP.userItemInfo_skill != null)
                {
                    GameGlobal.Instance().Inventory._skillCardList.Add(SkillCard.Create(recvP.userItemInfo_skill));
                }

                return true;
            }
            else if (recvP.tutorialIndex == DataManager.instance.GetTutorial("tutorial_skillcard_enchant").tutorialIndex)
            {
                // The enchant reply removes the single dummy before adding the real card. It then
                // turns off tutorial mode on the enchant screen and drops its selection.
                GameGlobal.Instance().Inventory.RemoveSkillCard(long.MaxValue - 1);

                if (recvP.userItemInfo_skill != null)
                {
                    GameGlobal.Instance().Inventory._skillCardList.Add(SkillCard.Create(recvP.userItemInfo_skill));
                }

                guiSkill._guiSkillEnchant.IsTutorial = false;
                guiSkill._guiSkillEnchant.OnNotSelectState();
            }
        }

		return true;
	}



}
