/*
 * Drives the guild agit scene. OnEnable registers ReceiverObj and initializes, then either returns
 * to the lobby when the owner has no guild or clears guild events, requests the guild schedule and
 * event list, and runs direct-move work or the store popup. The schedule reply loads the guild
 * rank and cooperation reward tables. ReceiverObj acts only while the agit scene is current,
 * handling leave, delete, banish, rank reward, skin and mission replies through GuildManager and
 * refreshing the GUIAgit root, with asynchronous callbacks stopping early when
 * util.Disconnected(this) is true. Release saves the equipped skin id.
 */
using GodLib;
using UnityEngine;

public class GuildAgitSceneMessage : SceneMessageEx
{
    public GuildAgitSceneMessage()
    {

    }

    public override GameGlobal.SCENE _SceneType { get { return GameGlobal.SCENE.SCENE_GUILD_AGIT; } }
    public override string _ComponentName { get { return "GUIAgit"; } }
    public override string _PrefabName { get { return "Prefab/GUILD_AGIT_UI_ROOT"; } }

    void OnEnable()
    {
        NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);

        Initialize();

        // An owner guild seq of 0 or less is logged as critical and the scene changes straight
        // back to the lobby, skipping all guild requests.
        if (GameGlobal.Instance().OwnerGuildSeq <= 0)
        {
            MLog.LogCritical("invalid guildSeq: " + GameGlobal.Instance().OwnerGuildSeq);
            GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
        }
        else
        {
            // The event callback is cleared and stored events are dropped before the fresh event
            // list is requested from 0.
            GuildManager.instance.SetGuildEvnetCb(null);
            GuildManager.instance.ClearEvent();
            GuildManager.instance.SendGuildSchedule(OnReceiveSendGuildSchedule);
            NetworkProcess.Instance().Send_CG_USER_GUILD_EVENT_LIST(0);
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

    private void OnReceiveSendGuildSchedule(bool success)
    {
        if (success == false)
        {
            return;
        }

        if (util.Disconnected(this))
        {
            return;
        }
        
        // With no schedule held, both values fall back to 0 and are still passed to the loaders;
        // the week start time serves as the rank name for guild rank rewards and curOpRankName for
        // cooperation rewards.
        long rankName = GuildManager.instance._guildSchedule == null ? 0 : GuildManager.instance._guildSchedule.thisWeekStartTime;
        long opRankName = GuildManager.instance._guildSchedule == null ? 0 : GuildManager.instance._guildSchedule.curOpRankName;

        DataManager.instance.LoadRankRewardGuildInfo(rankName);

        DataManager.instance.LoadGuildCoopRewardInfo(opRankName);
    }

    /// new protocol receiver
    public void ReceiverObj(int packetType, object packetObj)
    {
        // Packets are ignored unless the guild agit scene is the current scene.
        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GUILD_AGIT)
        {
            return;
        }

        switch	((Packet_GC.PACKET_GC)packetType)
        {
            case Packet_GC.PACKET_GC.GC_LEAVE_GUILD:
                {
                    // Leaving and deletion both disconnect guild chat, delete the stored coop buff
                    // key and return to the lobby; only the toast text differs.
                    GuildChatManager.Instance.DisconnetServer();
                    PlayerPrefs.DeleteKey("SHOW_GUILD_COOP_BUFF");
                    PopupManager.ShowToastID("GUILD_LEAVE_COMPLETE");
                    GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
                }
                break;
            case Packet_GC.PACKET_GC.GC_DELETE_GUILD:
                {
                    GuildChatManager.Instance.DisconnetServer();
                    PlayerPrefs.DeleteKey("SHOW_GUILD_COOP_BUFF");
                    PopupManager.ShowToastID("GUILD_MANAGE_DELETE_COMPLETE");
                    GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
                }
                break;
            case Packet_GC.PACKET_GC.GC_USE_RANK_REWARD_GUILD:
                {
                    P_GC_USE_RANK_REWARD_GUILD result = packetObj as P_GC_USE_RANK_REWARD_GUILD;
                    // The owner's reward rank name is set to the guild's week rank name before the
                    // result popup is shown with the whole packet.
                    GuildManager.instance._ownerInfo.reward_rankname = GuildManager.instance._ownerGuildInfo.week_rankname;
                    PopupManager.ShowPopupEx(new PopupInfo
                    {
                        popupType = PopupManager.POPUPTYPE.GUILD_RANKING_REWARD_RESULT,
                        arg = result,
                    });
                }
                break;
            case Packet_GC.PACKET_GC.GC_BANISH_GUILD:
                {
                    P_GC_BANISH_GUILD result = packetObj as P_GC_BANISH_GUILD;
                    util.Unused(result);
                    
                    // After a banish, the owner guild info is refreshed first, then the member
                    // list, and only then is an open manage popup refreshed; each step stops if
                    // util.Disconnected(this) is true.
                    GuildManager.instance.SendOwnerGuildInfo(() =>
                    {
                        if (util.Disconnected(this))
                        {
                            return;
                        }

                        GuildManager.instance.SendGuildUserInfoList(success =>
                        {
                            if (util.Disconnected(this))
                            {
                                return;
                            }

                            POPUP_guild_popup_manage popupComponent = GUIManager.Instance.GetPopupRoot<POPUP_guild_popup_manage>();
                            if (popupComponent != null)
                            {
                                popupComponent.RefreshManageInfo();
                            }
                        }, true);
                    }, true);
                }
                break;
            case Packet_GC.PACKET_GC.GC_REWARD_GUILD_COOP:
                break;
            case Packet_GC.PACKET_GC.GC_UPDATE_USER_GUILD_INFO:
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
            // These replies need only a GUIAgit refresh, and the current root UI is expected to
            // carry GUIAgit.
            case Packet_GC.PACKET_GC.GC_CHANGE_GUILDNAME:
            case Packet_GC.PACKET_GC.GC_BUY_GUILD_SHOP:
            case Packet_GC.PACKET_GC.GC_CHARGE_GUILD_EMBLEM:
            case Packet_GC.PACKET_GC.GC_DONATE_GUILD_COIN:
                {
                    GUIAgit scene = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIAgit>();
                    scene.RefreshUI();
                }
                break;

            case Packet_GC.PACKET_GC.GC_CHANGE_GUILD_SKIN:
                {
                    P_GC_CHANGE_GUILD_SKIN result = packetObj as P_GC_CHANGE_GUILD_SKIN;
                    // The new skin id is written to the owner guild info before the refresh so the
                    // UI shows it.
                    GuildManager.instance._ownerGuildInfo.equip_skin_id = result.skinID;
                    GUIAgit scene = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIAgit>();
                    scene.RefreshUI();

                    util.ShowGuildSkinAlert();
                }
                break;

            case Packet_GC.PACKET_GC.GC_REWARD_USER_MISSION:
                {
                    GUIAgit guiAgit = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIAgit>();
                    guiAgit.RefreshUI();

                    P_GC_REWARD_USER_MISSION result = packetObj as P_GC_REWARD_USER_MISSION;
                    // For guild skin missions, the skin mission reward is also requested, and the
                    // skin is liberated only when the mission info exists and its reward skin is
                    // not already in the guild's skin list.
                    if (result.userMissionInfo.mission_type == (int)Define.USER_MISSION_TYPE.MT_GUILD_SKIN)
                    {
                        GuildManager.instance.SendGetGuildSkinMissionReward(success =>
                        {
                            if (util.Disconnected(this))
                            {
                                return;
                            }

                            guiAgit.RefreshUI();
                        });

                        MissionPrimaryKey missionKey = new MissionPrimaryKey(Define.USER_MISSION_TYPE.MT_GUILD_SKIN, result.userMissionInfo.mission_seq);
                        MissionInfo info = GameGlobal.Instance()._missionManager._dicMissionInfo.Get(missionKey);

                        if (info == null)
                        {
                            return;
                        }

                        if (GuildManager.instance._ownerGuildInfo.skin_id_list.FindIndex(x => x == info.reward_skin_seq) != -1)
                        {
                            return;
                        }

                        NetworkProcess.Instance().Send_CG_LIBERATION_GUILD_SKIN(info.mission_seq);
                    }
                }
                break;

            case Packet_GC.PACKET_GC.GC_LIBERATION_GUILD_SKIN:
                {
                    GUIAgit guiAgit = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIAgit>();
                    guiAgit.RefreshUI();

                    // After liberation the owner guild info is fetched again; the alert and a
                    // second refresh run once that reply arrives.
                    GuildManager.instance.SendOwnerGuildInfo(() =>
                    {
                        if (util.Disconnected(this))
                        {
                            return;
                        }

                        util.ShowGuildSkinAlert();
                        guiAgit.RefreshUI();
                    }, true);
                }
                break;

            case Packet_GC.PACKET_GC.GC_ERROR:
                break;
        }
    }

    /// <summary>
    /// Guild chat packets are passed straight to the current GUIAgit root.
    /// </summary>
    public void GuildChatReceiver(PACKET_BASE p)
    {
        GUIAgit guiComponent = _CurrentRoot as GUIAgit;
        guiComponent.GuildChatReceiver(p);
    }

    public override void Release()
    {
        base.Release();
        
        // After the base release, the equipped skin id is saved to PlayerPrefs, but only when
        // owner guild info is loaded.
        if (GuildManager.instance._ownerGuildInfo != null)
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.GUILD_SKIN_LAST_SKIN_ID, GuildManager.instance._ownerGuildInfo.equip_skin_id);
        }
    }
}
