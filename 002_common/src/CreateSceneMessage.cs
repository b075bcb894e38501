using GodLib;
/** 
 * @brief @~korean 캐릭터 생성씬에서 발생하는 메시지를 처리하는 클래스 
 * @~english Class that process message received on CharCreate Scene
 * @~chinese 角色生成场景消息处理类
 * @~japanese キャラクター生成シーンにおけるメッセージを処理するクラスです。 
 * @~other Local Language 
 */
public class CreateSceneMessage : SceneMessageEx
{
	/** 
 * @brief @~korean 생성자 
     * @~english constructor 
	 * @~chinese 构造函数 
	 * @~japanese コンストラクタ 
         * @~other Local Language 
	 */
	public	CreateSceneMessage ()
    {
    }

    ///SCENE타입 정보 
    public override GameGlobal.SCENE 		_SceneType { get { return GameGlobal.SCENE.SCENE_CHARCREATE;} }

    ///해당 UI Root 컴포넌트 타입 정보 
    public override string _ComponentName 		{ get {return "GUIcharcreate";} }

    ///해당 UI Root 프리팹 정보 
    public override string _PrefabName			{ get {return "Prefab/CHARCREATE_UI_ROOT";} }

    // Set by the beginner nickname popup once the create-user reply has brought the login info.
    public bool _Received_GC_LOGIN_USER_INFO = false;


    /// <summary>
    /// Initialize runs before the packet handler is registered in this scene, unlike the OnEnable
    /// scenes.
    /// </summary>
    void Awake()
    {
        MLog.LogWarning("CharCreate Scene Loaded");
        Initialize();

        NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);
    }

    public override void Release()
    {
        base.Release();
    }

    public void ReceiverObj(int packetType, object packetObj)
    {
        switch ((Packet_GC.PACKET_GC)packetType)
        {
            // The server has stored the mcc; close any open video popup, send the creation event
            // and start the first story step.
            case Packet_GC.PACKET_GC.GC_UPDATE_USER_MCC:
                {
                    POPUP_common_popup_video popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.OPTION_POPUP_VIDEO) as POPUP_common_popup_video;

                    if (popup != null)
                    {
                        PopupManager.ClosePopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.OPTION_POPUP_VIDEO }, popup.gameObject);
                    }

                    GODPluginHelper.SendEvent_CharacterCreate();

                    StorymodeManager.Instance.Start(0, 1, false);
                }
                break;
            // After login info arrives the nickname popup finishes and sends the owner's mcc back,
            // whose reply is handled by GC_UPDATE_USER_MCC above.
            case Packet_GC.PACKET_GC.GC_LOGIN_USER_INFO:
                MLog.Log("----------------------------------------------mcc:" + GameGlobal.Instance().OwnerInfo.mcc);
                (PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.NICKNAME_INPUT_WITH_SEX) as POPUP_common_beginner_nicknameinputpopup).OnFinishNickNameInput(true);
                break;
        }
    }
}
