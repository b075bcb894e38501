using UnityEngine;

public class GUIcharcreate : UIRootEx
{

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
