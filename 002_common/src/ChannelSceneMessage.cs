/*
 * Channel scene controller on top of SceneMessageEx. When enabled, it builds the channel UI root
 * and registers ReceiverObj as the network scene delegate. It then tries each channel tutorial in
 * turn. Only if none starts does it run a pending direct move or the store popup check.
 * ReceiverObj refreshes the channel UI after purchase and guild-ticket packets.
 */
using static Packet_GC;
using System;
using UnityEngine;

public class ChannelSceneMessage : SceneMessageEx
{
	public override GameGlobal.SCENE _SceneType
	{
		get { return GameGlobal.SCENE.SCENE_CHANNEL; }
	}

	public override string _ComponentName
	{
		get { return typeof(GUIchannel).Name; }
	}

	public override string _PrefabName
	{
		get { return "Prefab/CHANNEL_UI_ROOT_new"; }
	}

	private void OnEnable()
	{
		// Initialize must run first, because it assigns _CurrentRoot, which ReceiverObj casts to
		// GUIchannel.
		Initialize();
		NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);

		// The && chain short-circuits, so the first tutorial that starts stops the later ones from
		// being tried and also skips the direct move and the store popup.
		if (!ProcessTutorial("tutorial_indivisual_enter") && !ProcessTutorial("tutorial_channel_continue") && !ProcessTutorial("tutorial_channel_grand") && !ProcessTutorial("tutorial_channel_universe"))
		{
            if( DirectMoveManager.Instance.HasWork() )
            {
                DirectMoveManager.Instance.DoWork();
            }
            else
            {
                IapPopupStoreHelper.ShowPopup(IapPopupStoreHelper.CHECK_TYPE.ENTER_SCENE);
            }		
		}

		NetworkProcess.Instance().Send_CG_UPDATE_USER_GUILD_INFO();
	}

	public override bool ProcessTutorial(string name)
	{
		// All three level-limit entries must exist for any tutorial to run. A missing
		// WINNING_STREAK, GRAND or UNIVERSE entry returns false even for a name that entry does
		// not govern, such as tutorial_indivisual_enter.
		ContentLevelLimitInfo info = DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_WINNING_STREAK);

		if (info == null)
		{
			return false;
		}

		if (name.Equals("tutorial_channel_continue"))
		{
			// Example: with limitLevel 10, a user level of 9 derived from OwnerInfo.exp refuses
			// the continue tutorial; a level of 10 passes when the tutorial flag is set.
			if(!info.tutorial || util.GetUserLevel(GameGlobal.Instance().OwnerInfo.exp) < info.limitLevel)
			{
				return false;
			}
		}

		info = DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_GRAND_CHANNEL);
		if (info == null)
		{
			return false;
		}

		if (name.Equals("tutorial_channel_grand"))
		{
			if (!info.tutorial || util.GetUserLevel(GameGlobal.Instance().OwnerInfo.exp) < info.limitLevel)
			{
				return false;
			}
		}

		info = DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_UNIVERSE_CHANNEL);
		if (info == null)
		{
			return false;
		}

		if (name.Equals("tutorial_channel_universe"))
		{
			if (!info.tutorial || util.GetUserLevel(GameGlobal.Instance().OwnerInfo.exp) < info.limitLevel)
			{
				return false;
			}
		}

		return ProcessTutorial<DirectionTutorialOutGame_ChannelScene>(name);
	}

	public void ReceiverObj(int packetType, object packetObj)
	{
		switch ((PACKET_GC)packetType)
		{
			case PACKET_GC.GC_BUY_ITEM_OTHER:
			case PACKET_GC.GC_BUY_ITEM_WALLET:
			case PACKET_GC.GC_BUY_GACHA_MALL_OTHER:
			case PACKET_GC.GC_USE_FREE_CHARGE:
				{
					GUIchannel gui = _CurrentRoot as GUIchannel;
					gui.Refresh();
					break;
				}

            case PACKET_GC.GC_USE_TUTORIAL:
                {
                    P_GC_USE_TUTORIAL data = packetObj as P_GC_USE_TUTORIAL;
                    if(_directionTutorial != null)
                    {
                        _directionTutorial.OnRecvPacket(data);
                    }
                    break;
                }

            case PACKET_GC.GC_BUY_GUILD_PLAY_COUNT:
                {
                    P_GC_BUY_GUILD_PLAY_COUNT data = packetObj as P_GC_BUY_GUILD_PLAY_COUNT;
                    if (data != null)
                    {
                        var gui = _CurrentRoot as GUIchannel;
                        var popup = GUIManager.Instance.GetPopupRoot<POPUP_lobby_popup_charge_guild_ticket>();
                        if (popup != null)
                        {
                            // Closes the guild ticket charge popup if it is open, then refreshes
                            // the guild button; a packet that does not cast to
                            // P_GC_BUY_GUILD_PLAY_COUNT is ignored.
                            popup.OnButton_btn_close(popup.gameObject);
                        }
                        gui._guiChannelGuildButton.Refresh();
                    }
                }
                break;
        }
	}
}
