/*
 * Handles the siege match scene: it registers ReceiverObj, then runs a pending direct move or
 * shows the store popup. A siege-state notification that marks the siege as over sends the player
 * back to the siege scene.
 */
using UnityEngine;
using static Packet_GC;

public class SiegeMatchSceneMessage : SceneMessageEx
{
    public override GameGlobal.SCENE _SceneType
    {
        get
        {
            return GameGlobal.SCENE.SCENE_SIEGE_MATCH;
        }
    }

    public override string _ComponentName
    {
        get
        {
            return "GUIsiegematch";
        }
    }

    public override string _PrefabName
    {
        get
        {
            return "Prefab/GUI/Siege/SIEGE_MATCH_UI_ROOT";
        }
    }

    void OnEnable()
    {
        NetworkProcess.Instance().SetDelegateUpdateScene(new DelegateUpdateScene(ReceiverObj));

        Initialize();

        if (DirectMoveManager.Instance.HasWork())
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
        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_SIEGE_MATCH)
        {
            return;
        }

        PACKET_GC packet = (PACKET_GC)packetType;
        switch (packet)
        {
            // NTF
            case PACKET_GC.GC_NTF_SIEGE_STATE:
                {
                    P_GC_NTF_SIEGE_STATE info = packetObj as P_GC_NTF_SIEGE_STATE;
                    // Treats na and every siege_state value from siege_end upward as finished, so
                    // the check depends on the order of that enum.
                    if (info.office_state >= common.def.siege.siege_state.siege_end || info.office_state == common.def.siege.siege_state.na)
                    {
                        // Popups are cleared first. Then the scene changes to the siege scene, and
                        // the previous-scene record is cleared after that change.
                        GUIManager.Instance.ClearAllPopup();
                        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SIEGE, false, true, true);
                        GameGlobal.Instance().ClearPrevScene();
                    }
                }
                break;
        }
    }
}
