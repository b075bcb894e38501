/*
 * Runs the card draw between up to four players. Init counts the drawing players in the packet,
 * creates one card per player under named anchors, and makes the cards clickable only when the
 * local player is taking part and is not an observer. Show hides the base UI, plays the intro and,
 * for a participant, starts a countdown. Card clicks and the countdown's timeout both go to
 * ingame_main.OnSelectDrawCardIdx. Calls must then come in order: ProcessSelectIndex once per
 * player to record their card, and ProcessResult to reveal the numbers, highlight the highest, and
 * close and destroy the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class popup_draw : MonoBehaviour
{
    /// <summary>
    /// Number of slots in the draw packets, and the size of the card array.
    /// </summary>
    private const int MaxCnt = 4;

    private ingame_main _main;
    private GameObject[] selectCard = new GameObject[MaxCnt];

    private bool _isPlayer;

    private GameObject _goTimeCount;

    private bool _isSelectEnd;

    /// <summary>
    /// Maps player ID to the card index they picked. ProcessSelectIndex fills it and ProcessResult
    /// reads it; Add throws if the same player is recorded twice.
    /// </summary>
    private Dictionary<long, int> _selectIdxDic = new Dictionary<long, int>();

    public void Init(ingame_main main, P_GC_DRAW pDraw)
    {
        _main = main;

        // A slot holding -1 is empty, so only the other entries count as drawing players.
        int drawPlayerCount = 0;
        for (int i = 0; i < MaxCnt; ++i)
        {
            if (pDraw.drawPlayerIDList[i] != -1)
            {
                ++drawPlayerCount;

                // An observer never counts as a participant, even if its ID matches a slot.
                if (!GameGlobal.Instance().isObserverMode && _main.CurrentMyPlayerID == pDraw.drawPlayerIDList[i])
                {
                    _isPlayer = true;
                }
            }
        }
        // Cards are created for indices 0 to count-1, whatever packet slots were filled, so a card
        // index is not a packet slot: IDs {5,-1,7,-1} give count 2 and cards 0 and 1.
        for (int i = 0; i < drawPlayerCount; ++i)
        {
            string drawName;
            // 3p일 때는 seat_3로만 올지만, position은 0,1,3으로 옴 - 경우의 수 대응 안해줘도 되게끔
            if (drawPlayerCount == 3)
                drawName = string.Format("draw_card_3p_{0}", i);
            else
                drawName = string.Format("draw_card_{0}", i);

            // With three players the anchors are draw_card_3p_0 to 2; otherwise they are
            // draw_card_0 upward.
            GameObject goParent = util.FindChildRecursive(gameObject.transform, drawName).gameObject;
            selectCard[i] = NGUITools.AddChild(goParent, ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_DRAW_CARD"));
            if (_isPlayer)
            {
                // Each click delegate calls SelectCard by name and passes the card object itself,
                // so SelectCard can find its index by reference.
                UIEventTrigger trigger = selectCard[i].AddComponent<UIEventTrigger>();
                EventDelegate eventDel = new EventDelegate();
                eventDel.Set(this, "SelectCard");
                eventDel.parameters[0] = util.MakeParameter(selectCard[i], typeof(GameObject));
                trigger.onClick.Add(eventDel);

                // The prompt label is set on every pass of the loop; participants and spectators
                // see different text.
                util.Find(gameObject, "text_select").GetComponent<UILabel>().text = StringManager.Instance().GetString("s2322");
            }
            else
            {
                util.Find(gameObject, "text_select").GetComponent<UILabel>().text = StringManager.Instance().GetString("s2323");
            }

            selectCard[i].GetComponent<Animation>().Play("ingame_popup_draw_card_on_sellect");
        }
    }

    public IEnumerator Show()
    {
        // The base UI stays hidden until Close restores it.
        _main.ActiveBaseUI(false);
        yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "common_popup_in", null));

        if (_isPlayer)
        {
            // The coroutine is started by name so that ProcessSelectIndex can stop it with
            // StopCoroutine("CheckTime").
            StartCoroutine("CheckTime");
        }
    }

    private IEnumerator CheckTime()
    {
        UILabel timeLable = null;
        Transform goTimeCountTrans = util.FindChildRecursive(gameObject.transform, "time_count");
        if (goTimeCountTrans)
        {
            _goTimeCount = NGUITools.AddChild(goTimeCountTrans.gameObject, ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_TIME_COUNT"));
            GameObject timeNum = util.FindChildRecursive(_goTimeCount.transform, "time_num").gameObject;
            timeLable = timeNum.GetComponent<UILabel>();
        }

        // With normalPopupTime 10 the label shows 10 down to 0, one second apart. After 0 is shown
        // the value drops to -1 and the loop breaks without another wait, so about 10 seconds
        // pass.
        int limitTime = _main.MapLogicInfo.normalPopupTime;
        while (true)
        {
            // If the time_count anchor was missing the label stays null, but the countdown still
            // runs and still reports a timeout.
            if (timeLable != null)
                timeLable.text = limitTime.ToString();
            --limitTime;

            if (limitTime < 0)
                break;
            yield return new WaitForSeconds(1f);
        }
        // Reports index -1 to the main logic when time runs out.
        _main.OnSelectDrawCardIdx(-1);
    }

    public void SelectCard(GameObject obj)
    {
        // Once the local player's own selection has been processed, further clicks do nothing.
        if (_isSelectEnd)
        {
            return;
        }

        // The clicked object is matched by reference to find the card index that is sent to the
        // main logic.
        for (int i = 0; i < MaxCnt; ++i)
        {
            if (selectCard[i] == obj)
            {
                _main.OnSelectDrawCardIdx(i);
                break;
            }
        }
    }

    public void ProcessSelectIndex(long playerID, int idx)
    {
        // Only the local player's own selection stops the countdown and hides the timer;
        // selections by other players do not.
        if (_isPlayer && _main.CurrentMyPlayerID == playerID)
        {
            StopCoroutine("CheckTime");
            if (_goTimeCount != null)
            {
                _goTimeCount.SetActive(false);
            }

            _isSelectEnd = true;
        }

        _selectIdxDic.Add(playerID, idx);

        GamePlayer player = _main.GetPlayInfo(playerID);
        // The selecting player's nickname is written on the card they chose.
        util.Find(selectCard[idx], "HUD/name_bar/text_player_name").GetComponent<UILabel>().text = Utility.ByteToString(player.UserInfo.nickName);
        ITEM_CHARACTER item;
        // If the character item is not found, the method returns here, so the portrait, color
        // frames and select animation are all skipped for that card.
        if (!DataManager.instance.GetItemInfo(player.EquipInfo.character.iteminfo_char_ID, out item))
        {
            return;
        }

        util.Find(selectCard[idx], "HUD/img_portrait").GetComponent<UITexture>().mainTexture = ResourceManager.Load(string.Format("Sprite{0}", item.portraitName)) as Texture;

        // Frame colors are indexed by the player's slot: the normal palette in free-for-all games,
        // the team palette in team play.
        if (!PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
        {
            util.Find(selectCard[idx], "HUD/name_bar/img_name_bar").gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_img_player_name_{0}", util.NormalColorName[player.SlotIndex]);
            util.Find(selectCard[idx], "HUD/bg_character").gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_frame_character_{0}", util.NormalColorName[player.SlotIndex]);
        }
        else
        {
            util.Find(selectCard[idx], "HUD/name_bar/img_name_bar").gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_img_player_name_{0}", util.TeamColorName[player.SlotIndex]);
            util.Find(selectCard[idx], "HUD/bg_character").gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_frame_character_{0}", util.TeamColorName[player.SlotIndex]);

        }
        selectCard[idx].GetComponent<Animation>().Play("ingame_popup_draw_card_sellect");
    }

    public IEnumerator ProcessResult(P_GC_DRAW_RESULT pDrawResult)
    {
        // maxNum starts at 0, so a card needs a number above 0 to win. If no card is above 0, card
        // 0 is highlighted, and on a tie the earlier packet slot wins because the comparison is
        // strict.
        int maxNumCardIdx = 0;
        int maxNum = 0;
        for (int i = 0; i < MaxCnt; ++i)
        {
            int cardNum = pDrawResult.drawCardNumList[i];
            if (cardNum != -1)
            {
                // Packet slot i is mapped to its card through the recorded selections; the lookup
                // throws if that player's selection was never processed.
                int cardIdx = _selectIdxDic[pDrawResult.drawPlayerIDList[i]];
                GameObject cardNumObj = util.Find(selectCard[cardIdx], "card/img_card_front/text_num");
                cardNumObj.SetActive(true);
                cardNumObj.GetComponent<UILabel>().text = cardNum.ToString();
                selectCard[cardIdx].GetComponent<Animation>().Play("ingame_popup_draw_card_result");
                if (maxNum < cardNum)
                {
                    maxNum = cardNum;
                    maxNumCardIdx = cardIdx;
                }
            }
        }
        // All result animations start together, so waiting one result clip on the winning card
        // covers them all before the win animation plays.
        yield return new WaitForSeconds(selectCard[maxNumCardIdx].GetComponent<Animation>()["ingame_popup_draw_card_result"].length);
        yield return StartCoroutine(util.WaitAnimation(selectCard[maxNumCardIdx].GetComponent<Animation>(), "ingame_popup_draw_card_result_win", null));

        yield return StartCoroutine(Close());
    }

    private IEnumerator Close()
    {
        // The base UI is restored and the current popup cleared before the outro plays.
        _main.ActiveBaseUI(true);
        _main.InGamePopupManager.ResetCurPopup();

        // The outro is skipped when the clip is missing, so closing still completes.
        if (gameObject.GetComponent<Animation>().GetClip("common_popup_out"))
        {
            yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "common_popup_out", null));
        }

        gameObject.SetActive(false);

        // The popup is destroyed rather than kept, so every draw needs a fresh instance and a new
        // Init.
        Destroy(gameObject);
    }
}
