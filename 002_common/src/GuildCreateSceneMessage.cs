/*
 * Drives the guild-creation scene. On enable it routes server packets to ReceiverObj and
 * initializes the scene. It then registers a guild-event callback, clears old events and asks the
 * server for the guild schedule and event list. ReceiverObj reacts only while the current scene is
 * the guild-creation scene. Creating a guild chains three requests (notice, about text, owner
 * info) before moving to the guild agit scene, and joining a guild fetches owner info first. Both
 * the enable step and OnFinishReceiveGuildEvent refresh the invite alert on the current root UI.
 */
using UnityEngine;

public class GuildCreateSceneMessage : SceneMessageEx
{
    public override GameGlobal.SCENE _SceneType { get { return GameGlobal.SCENE.SCENE_GUILD_CREATE; } }
    public override string _ComponentName { get { return "GUIguild_create"; } }
    public override string _PrefabName { get { return "Prefab/GUILD_CREATE_UI_ROOT"; } }

	void OnEnable()
    {
        NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);

        Initialize();

		// The callback is registered and old events cleared before the schedule and event-list
		// requests go out below.
		GuildManager.instance.SetGuildEvnetCb(OnFinishReceiveGuildEvent);
		GuildManager.instance.ClearEvent();

		GuildManager.instance.SendGuildSchedule();
		NetworkProcess.Instance().Send_CG_USER_GUILD_EVENT_LIST(0);

		// GC_USER_GUILD_EVENT_LIST로 이벤트를 받지 않는 알림들이 있을 수 있으므로 갱신 1회 갱신
		GUIguild_create guiguild_create = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIguild_create>();
		if(guiguild_create != null)
		{
			guiguild_create.RefreshInviteAlert();
		}

        // Either a queued direct move runs or the store popup check for entering the scene runs,
        // never both.
        if(DirectMoveManager.Instance.HasWork())
        {
            DirectMoveManager.Instance.DoWork();
        }
        else
        {
			IapPopupStoreHelper.ShowPopup(IapPopupStoreHelper.CHECK_TYPE.ENTER_SCENE);
		}
	}

    public void ReceiverObj(int packetType, object packetObj)
    {
        // Packets that arrive after the scene has changed are dropped here even if this handler is
        // still the one receiving them.
        if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GUILD_CREATE)
            return;

		switch ( (Packet_GC.PACKET_GC)packetType )
		{
            case Packet_GC.PACKET_GC.GC_CREATE_GUILD:
                {
                    P_GC_CREATE_GUILD packet = packetObj as P_GC_CREATE_GUILD;

                    // The create popup is closed as soon as the reply arrives, before the three
                    // follow-up round trips finish.
                    GUIguild_create gui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIguild_create>();
                    if(gui != null)
                    {
                        gui.CloseCreatePopup();
                    }

                    // guild_notice_default 노티스가 있다면 CG_GUILD_NOTICE_WRITE 요청
                    GuildManager.instance.SendGuildNoticeWrite(delegate{
                        if (util.Disconnected(this)) return;

                        GuildManager.instance.SendGuildAboutWrite(delegate{
                            if (util.Disconnected(this)) return;

                            GuildManager.instance.SendOwnerGuildInfo(delegate {
                                if (util.Disconnected(this)) return;

								// packet is captured by the closure, so the toast shows the guild
								// name from this GC_CREATE_GUILD reply.
								PopupManager.ShowToastID("GUILD_CREATE_COMPLETE", Utility.ByteToString(packet.guildName));
                                GameGlobal.Instance().ChangeScene( GameGlobal.SCENE.SCENE_GUILD_AGIT , false , false , false);
                            });
                        }, StringManager.Instance().GetString("guild_notice_touch_2"));

                    }, StringManager.Instance().GetString("guild_notice_default"));
                }
                break;
		    case Packet_GC.PACKET_GC.GC_JOIN_GUILD:
                {
                    P_GC_JOIN_GUILD packet = packetObj as P_GC_JOIN_GUILD;

		            PopupManager.ShowToastID("GUILD_JOIN_COMPLETE", Utility.ByteToString(packet.guildName));

                    GuildManager.instance.SendOwnerGuildInfo(delegate{
                        if( util.Disconnected(this) )
                            return;

                        // The skin id is read inside the callback, after the owner guild info
                        // reply, and saved before the scene change.
                        PlayerPrefs.SetInt(PlayerPrefsKey.GUILD_SKIN_PREV_ID, GuildManager.instance._ownerGuildInfo.equip_skin_id);
                        GameGlobal.Instance().ChangeScene( GameGlobal.SCENE.SCENE_GUILD_AGIT , false , false , false);
                    });
                }
                break;
		}
    }

    /// <summary>
    /// Called when guild events finish arriving; it looks the UI up each time and does nothing if
    /// the current root has no GUIguild_create.
    /// </summary>
    void OnFinishReceiveGuildEvent()
    {
		GUIguild_create guiguild_create = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIguild_create>();
		if(guiguild_create != null)
		{
			guiguild_create.RefreshInviteAlert();
		}
    }
}
