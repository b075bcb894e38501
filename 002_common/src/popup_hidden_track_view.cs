/*
 * Shows per-player hidden track icons, placed by each player's HUD slot. Init clears the map and
 * resets every present user to -1. SetHiddenTrack records a track ID and updates the icon;
 * ActiveHiddenTrack removes the record and resets the icon. The icon is chosen by the track ID's
 * tens digit, and only HUD slot 0 also gets a description.
 */
using System.Collections.Generic;
using UnityEngine;

public class popup_hidden_track_view : MonoBehaviour
{
    private ingame_main _main;

    /// <summary>
    /// Latest track ID per player ID.
    /// </summary>
    private Dictionary<long,int> _mapHiddenTrackView = new Dictionary<long,int>();

    public void Init(ingame_main main)
    {
        _mapHiddenTrackView.Clear();
        _main = main;

        foreach (GameUser user in GameGlobal.Instance().Users)
        {
            // Null entries in the user list are skipped.
            if (user != null)
                ActiveHiddenTrack(user._userInfo.accountSeq, -1);
        }
    }

	public void SetHiddenTrack ( long playerId, int hiddenTrackId )
    {
        // Remove before Add keeps a single entry per player, so Add never throws on a repeat.
        _mapHiddenTrackView.Remove(playerId);
        _mapHiddenTrackView.Add(playerId, hiddenTrackId);
        SetHiddenTrackIcon(playerId, hiddenTrackId);
    }

    public void SetQuestData(long playerId, int questId, int state)
    {
        // The text always goes to icon_00's label, whatever playerId is, and state is not read.
        UILabel desc = util.GetComponent<UILabel>(gameObject, "icons/icon_00/text_desc");
        desc.text = GetQuestDesc(questId);
    }

    private string GetQuestDesc( int questId )
    {
        // Fixed description per quest ID; any other ID, including 8 and 9, returns "none".
        if (questId==1)
            return "무작위 빈 도시 1개 4단계 도시로 획득";
		else if (questId==2)
			return "무작위 빈 도시 2개 획득";
		else if (questId==3)
			return "내 모든 도시 2단계 추가 빌드 업";
		else if (questId==4)
			return "내 무작위 도시 3개 3단계 추가 빌드 업";
		else if (questId==5)
			return "무작위 3개 내 도시의 통행료 3턴간 300 % 증가";
		else if (questId==6)
			return "내 모든 도시 통행료 3턴간 400 % 증가";
		else if (questId==7)
			return "황금송아지 이동";
		else if (questId==10)
			return "모든 상대방이 2턴간 통행료 200 % 추가 지불";
		else if (questId==11)
			return "지나친 상대의 소지금의 30 % 강탈";
		else if (questId==12)
			return "모든 상대방이 내 도시 도착 확률 2턴간 50 % 증가";
		else if (questId==13)
			return "무작위 대상 내 가장 비싼 도시로 소환";
        else if (questId == 14)
            return "무작위 대상을 내 위치로 이동";
        else 
            return "none";
    }

	public void ActiveHiddenTrack ( long playerId, int hiddenTrackId )
    {
        // The hiddenTrackId argument is not used; the icon is always reset as for -1.
        _mapHiddenTrackView.Remove(playerId);
        SetHiddenTrackIcon(playerId, -1);
    }

    private void SetHiddenTrackIcon(long playerId, int hiddenTrackId)
    {
        int playerViewId = _main.GetHUDIndex(playerId);
        // The HUD index is put after "icon_0", so index 2 gives "icons/icon_02".
        UISprite hiddenTrackIcon = util.GetComponent<UISprite>(gameObject, string.Format("icons/icon_0{0}", playerViewId));
        if (hiddenTrackIcon != null)
        {
            // Integer division takes the tens digit: 11 to 13 give 1, 21 to 23 give 2, 31 to 34
            // give 3, and -1 gives 0, which shows the x sprite.
            int category = hiddenTrackId / 10;
            if (category == 1) hiddenTrackIcon.spriteName = "ingame_icon_SB_BLIZZARD";
            else if (category == 2) hiddenTrackIcon.spriteName = "ingame_icon_danger_turn_end";
            else if (category == 3) hiddenTrackIcon.spriteName = "ingame_icon_character_status_back";
            else hiddenTrackIcon.spriteName = "ingame_img_x";
        }

        // test UI
        if (playerViewId == 0)
        {
            // Only HUD slot 0 shows a description label.
            UILabel desc = util.GetComponent<UILabel>(gameObject, string.Format("icons/icon_0{0}/text_desc", playerViewId));
            if (desc != null)
            {
                desc.text = GetHiddenTrackDesc(hiddenTrackId);
            }
        }
    }

    private string GetHiddenTrackDesc(int hiddenTrackID)
    {
        // An unknown ID is shown as its number, so -1 displays "-1".
        if (hiddenTrackID == 11) return "[빌드] 무작위 부동산 추가 획득";
        else if (hiddenTrackID == 12) return "[빌드] 출발지 통과 빌드1업";
        else if (hiddenTrackID == 13) return "[빌드] 배팅 추가 통행료 증가";

        else if (hiddenTrackID == 21) return "[공격] 내가 스킬 사용 내 모든 부동산 통행료 업";
        else if (hiddenTrackID == 22) return "[공격] 상대의 땅 인수 해당도시 통행료 증가";
        else if (hiddenTrackID == 23) return "[공격] 상대에게 디버프 걸면 내 모든 부동산 통행료 증가";

        else if (hiddenTrackID == 31) return "[방어] 상대 카드 사용 나 끌 상대 끌";
        else if (hiddenTrackID == 32) return "[방어] 상대 카드 사용 나 끌 무효";
        else if (hiddenTrackID == 33) return "[방어] 상대 버프 버프 무효";
        else if (hiddenTrackID == 34) return "[방어] 상대 소지금 강탈 무효 25% 리턴";

        else return hiddenTrackID.ToString();
    }
}
