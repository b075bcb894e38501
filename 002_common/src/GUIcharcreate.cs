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
	/// Sends the create-user request with the configured start character each time this screen is
	/// enabled.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();

		int defaultCharID = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.START_CHARACTER_ID);
		NetworkProcess.Instance().Send_CG_CREATE_USER(string.Empty, defaultCharID, GameGlobal.Instance().OwnerInfo.sex);
	}
	
}
