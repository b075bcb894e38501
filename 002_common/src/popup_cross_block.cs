/*
 * Shows a short toast for a special board block and hides it again on its own. Show picks title
 * and subtitle string keys, and usually a voice clip, from the block type and the enable flag. For
 * two mystery blocks it also starts an effect coroutine on the block's region. It then plays the
 * "ingame_toast_alert" clip forward and starts Close. Close holds the toast for 3 seconds, clears
 * the manager's current popup, plays the same clip backward and then deactivates the object.
 */
using System.Collections;
using UnityEngine;

public class popup_cross_block : popup_base
{
    /// <summary>
    /// Type passed to the latest Show call; Show only reads it back in its switch.
    /// </summary>
    private ingame_main.Block.Type _blockType;

    public void Show(ingame_main.Block.Type blockType, bool enable)
    {
        // _limitTime comes from popup_base and is loaded from luckBadPopupTime here, while this
        // class's own Close holds the toast for a fixed 3 seconds.
        _limitTime = _main.MapLogicInfo.luckBadPopupTime;
        _blockType = blockType;
        // Activation must come first because Unity cannot start a coroutine on an inactive object,
        // and this method starts coroutines below and at its end.
        gameObject.SetActive(true);

        UILabel textMainLabel = util.FindChildRecursive(gameObject.transform, "text_title").gameObject.GetComponent<UILabel>();
        UILabel textSubLabel = util.FindChildRecursive(gameObject.transform, "text_sub").gameObject.GetComponent<UILabel>();
        // Only the lotto case uses this value.
        long roomGameStart = GameGlobal.Instance().RoomInfo.roomGameStart;
        // A type not listed here leaves both labels with the text from the previous Show and plays
        // no sound, but the toast animation and Close still run.
        switch (_blockType)
        {
            // For this and the other two-way cases, enable picks the normal text and voice, and
            // false picks the alternate keys and the voice clip ending in "a".
            case ingame_main.Block.Type.BT_GET_ACQUIRING:
                if (enable)
                {
                    textMainLabel.text = StringManager.Instance().GetString("s1683");

                    textSubLabel.text = StringManager.Instance().GetString("lucky_alert_2");

                    SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_LuckyRoad_map1_1", isBGM = false });
                }
                else
                {
                    textMainLabel.text = StringManager.Instance().GetString("s1908");

                    textSubLabel.text = StringManager.Instance().GetString("s1909");

                    SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_LuckyRoad_map1_1a", isBGM = false });
                }

                break;
            // Same pattern as the case above, with this block's own keys and voice clips.
            case ingame_main.Block.Type.BT_GET_BLOCK:
                if (enable)
                {
                    textMainLabel.text = StringManager.Instance().GetString("s1684");

                    textSubLabel.text = StringManager.Instance().GetString("lucky_alert_3");

                    SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_LuckyRoad_map1_2", isBGM = false });
                }
                else
                {
                    textMainLabel.text = StringManager.Instance().GetString("s1689");

                    textSubLabel.text = StringManager.Instance().GetString("s1690");

                    SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_LuckyRoad_map1_2a", isBGM = false });
                }

                break;
            // The lotto case ignores enable and always shows the reward amount.
            case ingame_main.Block.Type.BT_LOTTO:
                textMainLabel.text = StringManager.Instance().GetString("s1685");

                // The reward is the room start money times lottoReward times 0.01, so lottoReward
                // acts as a percentage: 1,000,000 with lottoReward 50 gives 500,000.0 before
                // GetMoneyFromDoubleType converts it.
                string moneyString = StringManager.Instance().GetStringFromMoney(util.GetMoneyFromDoubleType(roomGameStart * _main.MapLogicInfo.lottoReward * 0.01), false);
                // The lucky_alert_1 text is used as a format string, and its first placeholder
                // receives the formatted money string.
                textSubLabel.text = string.Format(StringManager.Instance().GetString("lucky_alert_1"), moneyString);

                SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_LuckyRoad_map1_3", isBGM = false });

                break;
            // The tax case ignores enable.
            case ingame_main.Block.Type.BT_GO_TAX:
                textMainLabel.text = StringManager.Instance().GetString("s1686");

                textSubLabel.text = StringManager.Instance().GetString("curse_alert_1");

                SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_UnluckyRoad_map1_1", isBGM = false });

                break;
            case ingame_main.Block.Type.BT_DONATE_BLOCK:
                if (enable)
                {
                    textMainLabel.text = StringManager.Instance().GetString("s1687");

                    textSubLabel.text = StringManager.Instance().GetString("curse_alert_2");

                    SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_UnluckyRoad_map1_2", isBGM = false });
                }
                else
                {
                    textMainLabel.text = StringManager.Instance().GetString("s1691");

                    textSubLabel.text = StringManager.Instance().GetString("s1692");

                    SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_UnluckyRoad_map1_2a", isBGM = false });
                }

                break;
            case ingame_main.Block.Type.BT_TORNADO:
                if (enable)
                {
                    textMainLabel.text = StringManager.Instance().GetString("s1688");

                    textSubLabel.text = StringManager.Instance().GetString("curse_alert_3");

                    SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_UnluckyRoad_map1_3", isBGM = false });
                }
                else
                {
                    textMainLabel.text = StringManager.Instance().GetString("s1693");

                    textSubLabel.text = StringManager.Instance().GetString("s1694");

                    SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_UnluckyRoad_map1_3a", isBGM = false });
                }

                break;
            // Go-start also ignores enable and uses its own voice clip.
            case ingame_main.Block.Type.BT_GO_START:
                textMainLabel.text = StringManager.Instance().GetString("pirate_luckyroad1_title");

                textSubLabel.text = StringManager.Instance().GetString("pirate_luckyroad1_name");

                SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_GoStart", isBGM = false });
                break;
            case ingame_main.Block.Type.BT_GUN_SALUTE:
                if (enable)
                {
                    textMainLabel.text = StringManager.Instance().GetString("Mistery_LuckyRoad_title_1");

                    textSubLabel.text = StringManager.Instance().GetString("Mistery_LuckyRoad_desc_1");

                    // Only the enabled case touches the board: it passes the region's
                    // eff_gun_salute child to DelayDeactiveByEffectAlive. That coroutine runs on
                    // this popup, so it stops if the popup is deactivated first.
                    GameObject blockRegion = _main.GetRegion(ingame_main.Block.Type.BT_GUN_SALUTE);
                    StartCoroutine(util.DelayDeactiveByEffectAlive(util.Find(blockRegion, "block_ani/eff_gun_salute"), false));

                    SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_Salut", isBGM = false });
                }
                else
                {
                    // The failure text plays no voice clip.
                    textMainLabel.text = StringManager.Instance().GetString("Mistery_LuckyRoad_title_1error");

                    textSubLabel.text = StringManager.Instance().GetString("Mistery_LuckyRoad_desc_1error");
                }
                break;
            case ingame_main.Block.Type.BT_PANDORA_BOX:
                if (enable)
                {

                    textMainLabel.text = StringManager.Instance().GetString("Mistery_CurseRoead_title_1");

                    textSubLabel.text = StringManager.Instance().GetString("Mistery_CurseRoead_desc_1");


                    // Same as the gun-salute case, using the pandora box region and its
                    // eff_pandora_box child.
                    GameObject blockRegion = _main.GetRegion(ingame_main.Block.Type.BT_PANDORA_BOX);
                    StartCoroutine(util.DelayDeactiveByEffectAlive(util.Find(blockRegion, "block_ani/eff_pandora_box"), false));

                    SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_Pandora", isBGM = false });
                }
                else
                {
                    textMainLabel.text = StringManager.Instance().GetString("Mistery_CurseRoead_title_1error");
                    textSubLabel.text = StringManager.Instance().GetString("Mistery_CurseRoead_desc_1error");
                }

                break;
            case ingame_main.Block.Type.BT_ROBBERY:
                if (enable)
                {
                    textMainLabel.text = StringManager.Instance().GetString("map6_19");
                    textSubLabel.text = StringManager.Instance().GetString("summer_map_ability_desc_3");

                    SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_StealCity", isBGM = false });
                }
                else
                {
                    // Both branches use the same title; only the subtitle key differs.
                    textMainLabel.text = StringManager.Instance().GetString("map6_19");
                    textSubLabel.text = StringManager.Instance().GetString("summer_map_ability_desc_3_error");
                }

                break;
            case ingame_main.Block.Type.BT_GO_TAROT:
                if (enable)
                {
                    textMainLabel.text = StringManager.Instance().GetString("go_tarot_enable_title");
                    textSubLabel.text = StringManager.Instance().GetString("go_tarot_enable_desc");

                    SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_LuckyRoad_map1_2", isBGM = false });
                }
                else
                {
                    textMainLabel.text = StringManager.Instance().GetString("go_tarot_disable_title");
                    textSubLabel.text = StringManager.Instance().GetString("go_tarot_disable_desc");

                    SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_LuckyRoad_map1_2a", isBGM = false });
                }

                break;

            // This case ignores enable and plays no sound.
            case ingame_main.Block.Type.BT_GO_SPECIAL_BLOCK:
                textMainLabel.text = StringManager.Instance().GetString("go_hologram_title");
                textSubLabel.text = StringManager.Instance().GetString("go_hologram_desc");
                break;
        }

        // Close leaves the clip reversed at speed -1, so time and speed are reset here to make
        // every Show play it forward from the start.
        gameObject.GetComponent<Animation>()["ingame_toast_alert"].time = 0f;
        gameObject.GetComponent<Animation>()["ingame_toast_alert"].speed = 1f;
        gameObject.GetComponent<Animation>().Play("ingame_toast_alert");

        // enable is passed on, but this class's Close does not read it.
        StartCoroutine(Close(enable));
    }

    protected override IEnumerator Close(bool need)
    {
        // The toast stays on screen for a fixed 3 seconds, whatever the block type.
        yield return new WaitForSeconds(3f);
        // The manager's current popup is cleared as soon as the hold ends, before the closing
        // animation has played.
        _main.InGamePopupManager.ResetCurPopup();

        // Starting at the clip's end with speed -1 plays the opening animation in reverse.
        gameObject.GetComponent<Animation>()["ingame_toast_alert"].time = gameObject.GetComponent<Animation>()["ingame_toast_alert"].length;
        gameObject.GetComponent<Animation>()["ingame_toast_alert"].speed = -1f;
        gameObject.GetComponent<Animation>().Play("ingame_toast_alert");

        // At speed -1 the reverse run takes one clip length, so this wait ends when the toast has
        // fully played out.
        yield return new WaitForSeconds(gameObject.GetComponent<Animation>()["ingame_toast_alert"].length);

        // Deactivating also stops any coroutine still running on this object, including an effect
        // coroutine started by Show.
        gameObject.SetActive(false);
    }
}
