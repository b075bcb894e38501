/*
 * Shows the winner of the current tournament: name, player nickname, guild, profile picture and a
 * large animated character model. Components are looked up once, but SetData runs on every
 * Initialize. Without a winner it shows a toast and leaves at once. When the screen is shown, it
 * also removes this tournament's applicant and push PlayerPrefs keys.
 */
using UnityEngine;

public class GUItournamentReward : UIRootEx
{
	private ITEM_UserPic _item_user_pic;

	private enum LABEL {
		TOUNAMENT_NAME, PALYER_NAME, GUILD_NAME, COUNT
	}
	/// <summary>
	/// Indexed by the LABEL values; COUNT sizes the array to three.
	/// </summary>
	UILabel[] _label = new UILabel[(int)LABEL.COUNT];

	public override void Initialize()
	{
		if(_isInitialized == false)
		{
			base.Initialize();

			InitComponent();
		}
		
		// Runs on every entry, not only the first, so the labels, model and PlayerPrefs keys
		// refresh each time.
		SetData();
	}

	void InitComponent()
	{
		_label[(int)LABEL.TOUNAMENT_NAME] = util.GetComponent<UILabel>(gameObject, "player_01/win/Label");
		_label[(int)LABEL.PALYER_NAME] = util.GetComponent<UILabel>(gameObject, "player_01/text_player_name");
		_label[(int)LABEL.GUILD_NAME] = util.GetComponent<UILabel>(gameObject, "player_01/guild_name/label");

		// The profile prefab must be instantiated before its Instance can be given an
		// ITEM_UserPic.
		PrefabInstance userPic = util.GetComponent<PrefabInstance>(gameObject, "player_01/profile/PI_profile");
		userPic.Initialize();
		GameObject ownerUserPic = userPic.Instance;
		_item_user_pic = util.GetOrAddComponent<ITEM_UserPic>(ownerUserPic);

		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/title/btn_back")).onClick = OnButton_btn_back;
		// Registers the same handler with the back-button controller, so the hardware back key and
		// the on-screen button both return to the previous scene.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back", 0f, null);
	}

	void SetData()
	{
		TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance().tournamentInfo;
		// With no winner, the screen does nothing beyond a toast and returning to the previous
		// scene.
		if(tournamentInfo.winner == null)
		{
			PopupManager.ShowToastID("Tournament_79");
			OnButton_btn_back(null);
			return;
		}

		// The tournament name bytes are a string key, looked up through StringManager rather than
		// shown as is.
		_label[(int)LABEL.TOUNAMENT_NAME].text = StringManager.Instance().GetString( Utility.ByteToString(tournamentInfo.info.sName));
		_label[(int)LABEL.PALYER_NAME].text = Utility.ByteToString(tournamentInfo.winner.nickName);
		_label[(int)LABEL.GUILD_NAME].text = Utility.ByteToString(tournamentInfo.winner.guildName);
		_item_user_pic.Initialize();
		_item_user_pic.Refresh(tournamentInfo.winner.accountSeq, tournamentInfo.winner.mcc);
		
		GameObject charPivot = util.Find(gameObject, "player_01/char_pivot");
		GUICharacterLargePrefab characterModel = GUICharacterLargePrefab.Create(tournamentInfo.winner.equiped_char_ID, charPivot.transform);
		characterModel.PlayAnimation();
		characterModel.SetFace(GUICharacterLargePrefab.FACE_TYPE.NORMAL);

		// Clears the applicant flag that the tournament room sets on entry, so the finished
		// tournament no longer counts as applied.
		string key = PlayerPrefsKey.TOURNAMENT_APPLICANT(tournamentInfo.info.tournamentID);
		if(PlayerPrefs.HasKey(key))
			PlayerPrefs.DeleteKey(key);

		key = PlayerPrefsKey.TOURNAMENT_PUSH(tournamentInfo.info.tournamentID);
		if(PlayerPrefs.HasKey(key))
			PlayerPrefs.DeleteKey(key);
	}

	void OnButton_btn_back(GameObject btnobj)
	{
		GameGlobal.Instance().PrevScene();
	}
}
