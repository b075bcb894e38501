using UnityEngine;

public class GUIcharcreate : UIRootEx
{
	// The character the create-user request is sent with: the configured start character.
	public int _selectChar { get { return DataManager.instance.GetUiDefineValue(UIDefine.TYPE.START_CHARACTER_ID); } }

	/// <summary>
	/// After the nickname is accepted the owner's mcc is sent; its reply starts the first story step.
	/// </summary>
	public void NextStep()
	{
		NetworkProcess.Instance().Send_CG_UPDATE_USER_MCC(GameGlobal.Instance().OwnerInfo.mcc);
	}

	/// <summary>
	/// Opens the nickname popup each time this screen is enabled; it sends the create-user request
	/// with the configured start character.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();

		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.NICKNAME_INPUT_WITH_SEX, arg = new POPUP_common_beginner_nicknameinputpopup.ARG { _SceneType = GameGlobal.SCENE.SCENE_CHARCREATE } });
	}
	
}
