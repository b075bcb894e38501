/*
 * A cooperation info row for one guild member. Each Initialize looks up the labels and the picture
 * again, then shows the picture, level, nickname and a stage value formatted into the win label's
 * text.
 */
using UnityEngine;

public class ITEM_guild_popup_cooperation_info_list : MonoBehaviour 
{
	private UILabel _ui_label_level = null;
	private UILabel _ui_label_name = null;
	private UILabel _ui_label_win = null;
	private ITEM_UserPic _item_user_pic = null;
	
	private GuildUserInfo _guild_user_info = null;

	public void Initialize(GuildUserInfo guild_user_info)
	{
		_guild_user_info = guild_user_info;

		util.Unused(_guild_user_info);
		
		_ui_label_level = util.GetComponent<UILabel> ( this.gameObject, "list/lvNum" );
		_ui_label_name = util.GetComponent<UILabel> ( this.gameObject, "list/name" );
		_ui_label_win = util.GetComponent<UILabel> ( this.gameObject, "list/winnig_text" );

		PrefabInstance piBasic = util.GetComponent<PrefabInstance>(gameObject, "PI_IMG");
		_item_user_pic = util.GetOrAddComponent<ITEM_UserPic>(piBasic.Instance);
		_item_user_pic.Initialize();

		_item_user_pic.Refresh ( guild_user_info.account_seq, guild_user_info.mcc );
		_ui_label_level.text = util.GetUserLevel(guild_user_info.exp).ToString();
		_ui_label_name.text = guild_user_info.nickname;

		long stage = 0;
		// stage stays 0 unless the member's op_rankname is positive and equals the guild
		// schedule's curOpRankName; only then is op_rankpoint shown.
		if (guild_user_info.op_rankname > 0 && GuildManager.instance._guildSchedule.curOpRankName == guild_user_info.op_rankname)
		{
			stage = guild_user_info.op_rankpoint;
		}

		// The label's current text, as set on the prefab, serves as the format template for stage.
		_ui_label_win.text = string.Format(_ui_label_win.text, stage);
	}
}
