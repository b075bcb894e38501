/*
 * Drives the goods screen tutorial. CUSTOM phases place dummy goods with the highest seqs
 * (long.MaxValue down to long.MaxValue - 4) and fake an enchant on them. GC_USE_TUTORIAL replies
 * apply real gacha and smelt results. The make phase has to come before the enchant phase, because
 * the enchant phase removes those five seqs and re-adds the top one. Each phase and packet returns
 * true unless the base handler rejects it.
 */
using UnityEngine;
using System;
using GodLib;

//아웃게임 다이렉션 튜토리얼
public class DirectionTutorialOutGame_GoodsScene : DirectionTutorialOutGame 
{
    public DirectionTutorialOutGame_GoodsScene() { }

    public override bool ProcessTutorialPhase(TutorialPhase phase)
    {
        GUIgoods guiGoods = _scene._CurrentRoot as GUIgoods;

        if (false == base.ProcessTutorialPhase(phase))
            return false;

        switch (phase.type)
        {
            case TUTORIAL_PHASE_TYPE.SCROLL_ENABLE:
                {
                    string enableStr = phase._argList[0];
                    // Only the exact text "TRUE" turns scrolling on.
                    bool isEnable = (enableStr.Equals("TRUE")) ? true : false;
                    guiGoods.SetScrollEnable(isEnable);
                }
                break;
            case TUTORIAL_PHASE_TYPE.CUSTOM:
                {
                    string customType = phase._argList[0];
                    if (customType.Equals("CLIENT_MAKE_GOODS_5EA"))
                    {
                        // The enchant target uses the reward item ID from the
                        // tutorial_goods_enchant table entry instead of a phase argument.
                        TUTORIAL_INFO tut = DataManager.instance.GetTutorial("tutorial_goods_enchant");

                        int enchantResetInfoID = tut.rewardItemInfo.reward_iteminfoID;
                        guiGoods.AddDummyGoodsByForce(long.MaxValue, enchantResetInfoID, 2, 1000, 0, 10);


                        // The four feed IDs come from argList[1..4], so argList needs at least
                        // five entries.
                        int feedTotalCount = 4;
                        int[] goodsIDs = new int[feedTotalCount];
                        for(int idx=0; idx<feedTotalCount; idx++)
                        {
                            if(false == int.TryParse(phase._argList[1+idx], out goodsIDs[idx]))
						    {
							    // A bad ID is logged and that feed is skipped. The loop goes on,
							    // and the phase still returns true.
							    MLog.LogError ("CLIENT_SKILL_GACHA_5EA parsing Error." + idx);

						    }
                            else
                            {
                                // Feeds 0 and 1 pass 550 and feeds 2 and 3 pass 450 in the
                                // runSpeed slot.
                                long runSpeed = 0;
                                switch(idx)
                                {
                                    case 0:
                                    case 1:
                                        runSpeed = 550;
                                    break;

                                    case 2:
                                    case 3:
                                        runSpeed = 450;
                                    break;
                                }

                                // Feed idx gets seq long.MaxValue - (idx+1) and last argument 10 -
                                // (idx+1). For example, feed 0 gets long.MaxValue - 1 and 9, and
                                // feed 3 gets long.MaxValue - 4 and 6.
                                guiGoods.AddDummyGoodsByForce(long.MaxValue-(idx+1), goodsIDs[idx], 2, runSpeed, 0, 10-(idx+1));
                            }
                        }
                    }
                    else if (customType.Equals("CLINET_ENCHANT_GOODS_5EA"))
                    {
                        // Removes seqs long.MaxValue down to long.MaxValue - 4, which are the
                        // target and four feeds from CLIENT_MAKE_GOODS_5EA.
                        for (int idx = 0; idx < 5; idx++)
                        {
                            GameGlobal.Instance().Inventory.RemoveGoods(long.MaxValue - idx);
                        }
			
				        TUTORIAL_INFO tut = DataManager.instance.GetTutorial("tutorial_goods_enchant");

				        int enchantResetInfoID = tut.rewardItemInfo.reward_iteminfoID;
				        // The target is re-added at long.MaxValue with the same item ID, but with
				        // 10000000 in the runSpeed slot instead of 1000.
				        guiGoods.AddDummyGoodsByForce(long.MaxValue, enchantResetInfoID, 2, 10000000, 0,  10);

                        // The enchant result is shown for seq long.MaxValue without a server
                        // packet.
                        guiGoods._guiGoodsEnchant._enchantStateObj.OnReceive_GC_ENCHANT_GOODS(long.MaxValue);
                    }
                    else if(customType.Equals("SHOW_SMELTED_GOODS_INFO"))
                    {

                    }
                }
            break;
        }
	
		return true;
    }

    /// <summary>
    /// Applies the server's goods tutorial rewards to the inventory and the GUI. Every path ends in
    /// true once the base handler has accepted the packet.
    /// </summary>
    public override bool OnRecvPacket(PACKET_BASE packet)
    {
        if (false == base.OnRecvPacket(packet))
            return false;

        if (packet.type == (int)Packet_GC.PACKET_GC.GC_USE_TUTORIAL)
        {
            P_GC_USE_TUTORIAL recvP = (P_GC_USE_TUTORIAL)packet;

            if (recvP.tutorialIndex == DataManager.instance.GetTutorial("tutorial_goods_gacha").tutorialIndex)
            {

                GameGlobal.Instance().Inventory.AddOrUpdateGoods(recvP.userItemInfo_goods, true, 1);

                // 사용안하는 페이지에 보상이 와서 돌아온다. 따라서 약간의 처치를 해 준다.
                GoodsSceneMessage sceneMessage = GameGlobal.Instance().currentSceneMsg as GoodsSceneMessage;


                // The GUI comes from the global current scene message, not from _scene. If that
                // scene is not a GoodsSceneMessage, sceneMessage is null.
                GUIgoods guiGoods 	= sceneMessage._CurrentRoot as GUIgoods;
                
                // The single returned goods item is wrapped in a one-item array for the GUI's
                // gacha finish call.
                USER_ITEM_GOODS[] items = new USER_ITEM_GOODS[1];
                items[0]            = recvP.userItemInfo_goods;

                guiGoods.OnFinishGacha(items, -1, -1, -1);

                return true;

            }
            else if(recvP.tutorialIndex == DataManager.instance.GetTutorial("tutorial_goods_smelt").tutorialIndex)
            {
                GUIgoods guiGoods = _scene._CurrentRoot as GUIgoods;
				
				// The smelt result is shown against the inventory's exp goods seq together with
				// the goods from the packet.
				Goods goodsExp 		= GameGlobal.Instance().Inventory.GetGoodsExp ();
				guiGoods.OnReceive_GC_SMELT_GOODS (goodsExp._seq, recvP.userItemInfo_goods);
			}

		}
		else if(packet.type == (int)Packet_GC.PACKET_GC.GC_USER_ITEM_GOODS_LIST)
		{		
		}

		return true;
	}

}
