// The host's part of the in-match screens: what the in-match prefabs hold that the game's code finds by
// name anywhere below a root (util.FindChildRecursive) rather than by path, which a blank placeholder
// cannot grow. Their art stays blank.
using UnityEngine;

public static class Ingame
{
	public static void Register()
	{
		var digits = new System.Collections.Generic.List<string>(Digits("number_position"));
		for (int i = 0; i < 4; i++)
			digits.AddRange(Digits("number_position_" + i));
		digits.Add("number_dot");
		Holds("Prefab/INGAME_EFFECT_MULTIPLE_PRICE", digits.ToArray());
		Holds("Prefab/TUTORIAL_INGAME", "Anchor/description/btn_touch", "Anchor/description/text_01", "Anchor/allow_building", "Anchor/HUD_01_box");
		string[] betting = { "betting_button_icon_x1/img_select", "betting_button_icon_x2/img_select", "betting_button_icon_x2/complete_type",
			"betting_button_icon_x4/img_select", "betting_button_icon_x4/disabled_type",
			"betting_button_off", "betting_button_on/betting_fee", "betting_button_on/img_text_FREE", "betting_button_none", "text_now_toll",
			"text_apply_toll", "text_block_name", "HUD_01_position/move_txt_joy", "time_count" };
		Popup<popup_betting>("INGAME_POPUP_BETTING", betting);
		Popup<popup_betting_stack>("INGAME_POPUP_BETTING_STACK", betting);
		Popup<popup_acquiring>("INGAME_POPUP_ACQUIRING", "ingame_text_item_number", "time_count");
		Popup<popup_cross_block>("INGAME_POPUP_LUCKY_ROAD", "text_title", "text_sub");
		Popup<popup_cross_block>("INGAME_POPUP_MISERY_ROAD", "text_title", "text_sub");
		Popup<popup_jail_break>("INGAME_POPUP_JAILBREAK", "money_costs", "text_02", "PRISON_DISCOUNT", "time_count", "btn_ok", "btn_cancel");
		Popup<popup_loan>("INGAME_POPUP_LOAN", "money_costs", "time_count", "btn_ok", "btn_cancel");
		Holds("Prefab/INGAME_POPUP_TIME_COUNT", "time_num");
		Popup<popup_exit>("INGAME_POPUP_EXIT", "btn_lp", "btn_ok", "btn_cancel");
		Popup<popup_quick_start>("INGAME_POPUP_QUICK_START");
		Popup<popup_rank_shield>("INGAME_POPUP_GENIUS_SHIELD");
		// The first-player popup: each player's HUD and card, found by name (a name that another contains comes first).
		var first = new System.Collections.Generic.List<string>();
		for (int i = 1; i <= 4; i++)
		{
			foreach (string part in new[] { "main_0" + i + "/user_img", "name_bar/national_flag/flag", "img_name_bar", "balloon_me", "balloon_item",
				"use_ticket/Label_Joy", "text_player_name", "guild_name/label", "img_portrait", "char_portrait", "bg_character", "grade" })
				first.Add("HUD_0" + i + "/" + part);
			first.AddRange(new[] { "img_card_back_hud_0" + i + "/img_card", "img_card_back_hud_0" + i + "/img_card_num/text_num", "hud_0" + i + "_team_text" });
		}
		Popup<popup_choose_first_player>("INGAME_POPUP_CHOOSE_FIRST_PLAYER", first.ToArray());
		Popup<popup_choose_first_player>("INGAME_POPUP_CHOOSE_FIRST_PLAYER_GUILD", first.ToArray());
		Popup<popup_choose_first_player>("INGAME_POPUP_CHOOSE_FIRST_PLAYER_GUILD_INDIVIDUAL", first.ToArray());
		// The alerts over a character or block whose labels are found by name.
		Holds("Prefab/INGAME_STATUS_ALERT_PAY_TOLL", "txt_money", "TOLL_DISCOUNT/text_02");
		Holds("Prefab/INGAME_STATUS_ALERT_REWARD", "txt_money");
		Holds("Prefab/INGAME_RESULT_CHAMPIONSHIP_WIN", "text_money");
		Holds("Prefab/INGAME_RESULT_CHAMPIONSHIP_LOSE", "text_money");
		Holds("Prefab/INGAME_ALERT_TAX", "text_money", "text_money_tax", "text_block_num");
		Holds("Prefab/INGAME_ALERT_ITEM_STATUS_DEAL_TOLL_INCREASE", "text_02");
		Holds("Prefab/INGAME_ALERT_ITEM_STATUS_RESORT_TOLL_INCREASE", "text_02");
		Holds("Prefab/INGAME_OBJECT_BUILDING", "building1", "building2", "building3", "building4");
		// The takeover effect: the sprites it tints in the old and the new owner's colours.
		Holds("Prefab/INGAME_EFFECT_CHANGE_OWNERSHIP", "possession_02_01", "possession_05_01", "possession_06_01", "possession_07_01");
		// Fields that a script fills itself on first use, which the prefab holds empty: a skill card's
		// description tooltip, and the character-skill button's card.
		Engine.RegisterPrefab("Prefab/COMMON_SKILLCARD", card => card.AddComponent<UIMessageSkillCard>()._descTooltip = None<POPUP_skillcard_popup_desc_tooltip>(card));
		Engine.RegisterPrefab("Prefab/INGAME_BTN_CHARACTER_SKILL", button => button.AddComponent<UIMessageCharSkill>().UIMsgSkillCard = None<UIMessageSkillCard>(button));
		Engine.RegisterPrefab("Prefab/Map/roll_button_01", RollButton);
		Engine.RegisterPrefab("Prefab/INGAME_BTN_ROLL_SECOND", RollButton);
		Engine.RegisterPrefab("Prefab/INGAME_UI_ROOT", root =>
		{
			Grow(root,
			"Camera", "AlwaysOnTop/Panel", "Anchor/Panel/game_joy_alert", "Anchor/Panel/popup_panel/img_blackbox",
			"AnchorTop/bg_turn_new/tornament_time", "AnchorTop/bg_turn_new/game_money", "AnchorTop/bg_turn_new/story_mode",
			"AnchorTop/tornament_observe_num", "AnchorTop/skill_history", "AnchorTop/mystery_moon", "AnchorTop/game_finish_alert",
			"AnchorTop/gold_cow_lose_alert", "AnchorTop/btn_story_mode_quest/quest", "AnchorTop/btn_story_mode_exit",
			"AnchorTopRight/ai_mode_btn_exit", "AnchorTopRight/btn_exit/main/btn_exit", "AnchorTopRight/btn_exit/main/btn_quick_start",
			"AnchorBottom/Skill_bottom", "AnchorBottom/Roll_btn_point", "AnchorBottom/CharacterSkill_btn_point", "AnchorBottom/charm_btn_point",
			"AnchorBottom/btn_movable_tolls", "AnchorBottom/new_emoticon/btn_emoticon", "AnchorBottom/auto_progress/btn_auto_progress",
			"AnchorBottom/skillcard_select_center", "AnchorBottom/btn_SkillCancel", "AnchorBottom/btn_ScrollCancel",
			"AnchorRight/popup_lose_cause", "Anchor/alert_mount", "Anchor/Empty_Click", "Anchor/select_target_alert", "Anchor/ingame_chat",
			"Anchor/INGAME_UI_EFFECT_MYTURN", "Anchor/INGAME_UI_EFFECT_DANGER_TURN_END", "Anchor/INGAME_DICE_NUM/dice_number_frame/img_frame_nomal",
				"Anchor/INGAME_DICE_NUM/dice_number_frame/text_nuber_nomal", "Anchor/INGAME_DICE_NUM/dice_number_frame/img_frame_controller",
				"Anchor/INGAME_DICE_NUM/dice_number_frame/text_nuber_controller", "Anchor/INGAME_DICE_NUM/dice_number_frame/img_controller_wing_R",
				"Anchor/INGAME_DICE_NUM/dice_number_frame/img_controller_wing_L",
				"Anchor/INGAME_DICE_NUM/dice_single", "Anchor/INGAME_DICE_NUM/dice_double", "Anchor/INGAME_DICE_NUM/dice_triple",
				"Anchor/INGAME_DICE_NUM/dice_plus", "Anchor/INGAME_DICE_NUM/dice_minus", "Anchor/INGAME_DICE_NUM/dice_controller",
				"Anchor/INGAME_DICE_NUM/eff_num_normal", "Anchor/INGAME_DICE_NUM/eff_num_controller",
				"Anchor/effect_MoneyInfo/txt_money");
			for (int i = 0; i < 19; i++)
				root.transform.Find("AnchorBottom/new_emoticon/emo_btn_" + i);
			for (int i = 1; i <= 4; i++)
			{
				root.transform.Find("Anchor/HUD_0" + i + "_emoticon_balloon");
				string hud = (i <= 2 ? "AnchorBottom" : "AnchorTop") + "/HUD_0" + i + "/";
				foreach (string part in Hud)
					root.transform.Find(hud + part);
			}
		});
	}

	// A player's HUD: the parts GamePlayer finds by name (a name that another contains comes first).
	static readonly string[] Hud = { "bg_name/txt_name", "bg_moneyinfo/txt_money", "bg_moneyinfo/txt_joy", "bg_moneyinfo/move_txt_joy",
		"img_portrait", "bg_character", "box_grade", "iocn_grade", "Progress Bar/Foreground", "Progress Bar_white", "SkillInfo", "SkillInfo1",
		"BuyoutInfo", "TollBonusInfo", "ability_status_infomation/buff_text", "skill_status_infomation/img_buff_icon",
		"skill_status_infomation/img_debuff_icon", "skill_status_infomation/buff_text", "bankruptcy", "character_event_skill",
		"character_title_bonus", "charm_tolls_num", "goods_ani", "icon_hiddencard", "img_blue_team", "img_red_team", "img_text_FREE",
		"mystery_info", "own_building", "ping", "rank_ani", "scroll_btn_point", "txt_rankingNum", "UserInfo_line", "hud_active",
		"INGAME_LOAN_IN/Label", "INGAME_LOAN_IN/group", "INGAME_LOAN_OUT/Label", "INGAME_LOAN_OUT/group", "INGAME_MONEY_IN/Label",
		"INGAME_MONEY_IN/group", "INGAME_MONEY_OUT/Label", "INGAME_MONEY_OUT/group", "JAILBREAK_REMAINING_TURN/remaining_turn", "balloon_me",
		"INGAME_ALERT_ITEM_STATUS_SKILL_ABILITYBUFF_HUD", "INGAME_START_ITEM_START_MONEY_BONUS/text_02",
		"INGAME_START_ITEM_SUPPORT_INVESTMENT/text_02", "INGAME_START_ITEM_INSTANCES_INCREASE/text_02",
		"INGAME_START_ITEM_INSTANCES_FACTOR/text_02", "INGAME_START_ITEM_INSTANCES_CITY_CONQUERED/text_02" };

	// A roll button carries its script from the start (the game looks it up only once it is hidden), and
	// each face's button passes a touch's press and release to it.
	static void RollButton(GameObject button)
	{
		button.transform.Find("lock_roll");
		button.AddComponent<UIMessageRollBTN>();
		foreach (string face in new[] { "double", "fortune", "misery", "triple", "single", "second" })
		{
			GameObject roll = button.transform.Find(face + "/btn_roll").gameObject;
			roll.AddComponent<BoxCollider>();
			roll.AddComponent<RollTouch>();
		}
	}

	// An in-match popup: the script that the popup manager looks up by its base class, and its parts;
	// a btn_ok or btn_cancel among them answers the popup as its button does.
	static void Popup<T>(string prefab, params string[] paths) where T : Component
	{
		Engine.RegisterPrefab("Prefab/" + prefab, root =>
		{
			root.AddComponent<T>();
			Grow(root, paths);
			foreach (string answer in new[] { "btn_ok", "btn_cancel" })
				if (System.Array.IndexOf(paths, answer) >= 0)
				{
					root.transform.Find(answer).gameObject.AddComponent<BoxCollider>();
					root.transform.Find(answer).gameObject.AddComponent<PopupAnswer>();
				}
		});
	}

	// A prefab whose children are found by name: they are grown at the paths given.
	static void Holds(string prefab, params string[] paths)
	{
		Engine.RegisterPrefab(prefab, root => Grow(root, paths));
	}

	// The scene's buff-block multiplier (ingame_main's field): three digit places of ten digits each.
	public static void BuffDigits(GameObject multiplier)
	{
		for (int i = 0; i < 3; i++)
			Grow(multiplier, Digits("number_position_" + i));
	}

	// A saved reference to nothing (not null, or the placeholder would fill it with one never set up).
	static T None<T>(GameObject prefab) where T : Component
	{
		GameObject gone = prefab.transform.Find("none").gameObject;
		T none = gone.AddComponent<T>();
		Object.DestroyImmediate(gone);
		return none;
	}

	static string[] Digits(string parent)
	{
		var paths = new string[10];
		for (int i = 0; i < 10; i++)
			paths[i] = parent + "/number_" + i;
		return paths;
	}

	static void Grow(GameObject root, params string[] paths)
	{
		foreach (string path in paths)
			root.transform.Find(path);
	}
}

// Stands in for the event trigger on a roll button's face: a press and a release go to the button's script.
public class RollTouch : MonoBehaviour
{
	void OnPress(bool pressed)
	{
		transform.parent.parent.gameObject.SendMessage(pressed ? "OnPress" : "OnRelease", null, SendMessageOptions.DontRequireReceiver);
	}
}

// Stands in for the ok and cancel buttons of an in-match popup, which call its Ok or Cancel.
public class PopupAnswer : MonoBehaviour
{
	void OnClick()
	{
		popup_base popup = transform.parent.GetComponent<popup_base>();
		if (name == "btn_ok")
			popup.Ok();
		else
			popup.Cancel();
	}
}
