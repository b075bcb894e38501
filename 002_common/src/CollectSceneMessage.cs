/*
 * Collect scene controller. When enabled, it registers ReceiverObj for packets, builds the collect
 * UI root, then runs a pending direct move or the store popup check. ReceiverObj handles only
 * mission-complete item packets, which deliver a mail item and a reward.
 */
using static Packet_GC;
using UnityEngine;

public class CollectSceneMessage : SceneMessageEx
{
    public override GameGlobal.SCENE _SceneType
    {
        get { return GameGlobal.SCENE.SCENE_COLLECT; }
    }

    public override string _ComponentName
    {
        get { return typeof(GUIcollect).Name; }
    }

    public override string _PrefabName
    {
        get { return "Prefab/COLLECT_UI_ROOT"; }
    }


    void OnEnable()
    {
		NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);
        Initialize();
        if( DirectMoveManager.Instance.HasWork() )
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
        switch ((PACKET_GC)packetType)
        {
            case PACKET_GC.GC_USE_MISSION_COMPLETE_ITEM:
                {
                    P_GC_USE_MISSION_COMPLETE_ITEM packetRecved = packetObj as P_GC_USE_MISSION_COMPLETE_ITEM;
                    // The mission index arrives as bytes and is converted once, so the same string
                    // keys both the completion manager and the UI reward call; the UI step is
                    // skipped when the current root has no GUIcollect.
                    string missionIndex = Utility.ByteToString(packetRecved.userCompleteInfo.mission_index);
                    GameGlobal.Instance().Inventory.AddMail(packetRecved.userMailInfo);
                    GameGlobal.Instance()._completeItemManager.SuccessCompleteData(missionIndex);
                    GUIcollect gui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIcollect>();
                    if (gui != null)
                    {
                        gui.RecieveReward(missionIndex);
                    }
                }
                break;
        }
    }

}
