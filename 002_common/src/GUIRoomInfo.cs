/*
 * Shows the room's map, its mode labels and the start countdown. Initialize reads the play type
 * and map ID from GameGlobal's RoomInfo to choose between guild and normal waiting text, between
 * team and individual options, and to load the map image and name. StartCount sets the grade type,
 * has the host send the auto-match request and runs the CoCount coroutine. When that coroutine
 * finishes, it either enters the game scene or shows the match popup. StopCount cancels a running
 * countdown.
 */
using System.Collections;
using UnityEngine;

public class GUIRoomInfo : MonoBehaviour
{
    GUIroom _guiRoom;
    GameObject _goIndivisual;
    GameObject _goTeam;
    GameObject _goStartCount;
    UILabel _lblStartCount;

    GameObject _goWatingTxt;
    GameObject _goWatingTxtGuild;

    UITexture _texMap;
    UILabel _lblMap;

    void InitComponent() {
        _goIndivisual = util.Find(gameObject, "option/indivisual");
        _goTeam = util.Find(gameObject, "option/team");
        _goStartCount = util.Find(gameObject, "room_alarm/alarm_num");
        _goStartCount.SetActive(false);
        _lblStartCount = util.GetComponent<UILabel>(gameObject, "room_alarm/alarm_num/count");

        _goWatingTxt = util.Find(gameObject, "room_alarm/text");
        _goWatingTxtGuild = util.Find(gameObject, "room_alarm/text_guild");

        _texMap = util.GetComponent<UITexture>(gameObject, "map/img_map");
        _lblMap = util.GetComponent<UILabel>(gameObject, "map/Label_map");
    }

    public void Initialize(GUIroom guiRoom) {
        _guiRoom = guiRoom;
        util.Unused(_guiRoom);

        InitComponent();

        Define.PLAY_TYPE playType = (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType;

        bool isGuild = PlayTypeHelper.Instance().IsGuildMatch(playType);
        _goWatingTxt.SetActive(!isGuild);
        _goWatingTxtGuild.SetActive(isGuild);

        bool isTeamPlay = PlayTypeHelper.Instance().IsPlayTypeTeam(playType);
        _goTeam.SetActive(isTeamPlay);
        _goIndivisual.SetActive(!isTeamPlay);

        MAP_BASE_INFO mapInfo = DataManager.instance.GetMapBaseInfo(GameGlobal.Instance().RoomInfo.mapID);

        // For a spritePath of forest this loads Sprite/forest_room.
        string imgPath = string.Format("Sprite/{0}_room", mapInfo.spritePath);
        UtilForNGUI.SetTexture2(_texMap, imgPath);

        _lblMap.text = StringManager.Instance().GetString(mapInfo.name);
    }

    public void StartCount() {
        GameGlobal.Instance().SetCurGradeType((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);

        if (GameGlobal.Instance().isHost)
        {
            NetworkProcess.Instance().Send_CG_AUTO_MATCH((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType, GameGlobal.Instance().curMapID);
        }

        // Stopping first keeps repeated StartCount calls from running two countdowns at once.
        StopCoroutine("CoCount");
        StartCoroutine("CoCount", 5);
    }

    public void StopCount() {
        StopCoroutine("CoCount");
    }

    IEnumerator CoCount(float duration) {
        _goStartCount.SetActive(true);

        // With a duration of 5 the label shows 5, 4, 3, 2, 1, one second apart, each with its
        // matching voice clip, and the loop ends after five seconds.
        while (duration > 0) {
            _lblStartCount.text = ((int)duration).ToString();

            // 보이스 출력
            string sName = string.Format("Sound/Voice_Ingame_Dice_{0}", duration);
            SoundManager.instance.Play(new SoundInfo() { isBGM= false, soundName = sName});

            yield return new WaitForSeconds(1.0f);
            --duration;
        }

        // When the disconnect popup is up, the countdown ends without changing scene or opening
        // the match popup.
        if (NetworkProcess.Instance()._showDisconnectPopup) {
            yield break;
        }

        // The ready flag is cleared before the scene change so a later countdown does not reuse
        // it; when it is not set, the common match popup opens instead.
        if (GameGlobal.Instance().isInGameReady) {
            GameGlobal.Instance().isInGameReady = false;
            GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_GAME, false, false, false);
        } else {
            PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.COMMON_MATCH });
        }
    }

}
