/*
 * Base MonoBehaviour for in-game mini-battle popups. Init reads the server's start packet, decides
 * whether the local client acts as examiner and whether it may play, stores the multipliers and
 * rewards, and hides the base UI. The helpers bind coin and emoticon clicks to handlers by method
 * name, slide player portraits in from their HUD spots, and run a countdown that calls
 * SelectCoin(null) when time runs out. Close restores the base UI, clears the popup manager's
 * current popup and destroys the object. Subclasses override the virtual Show, SelectCoin,
 * ProcessResult, SelectIndex and ShowEmoticon.
 */
using UnityEngine;
using System.Collections;

public class popup_mini_battle : MonoBehaviour {

    protected ingame_main   _main;
    protected long          _examinerID;
    protected bool          _isPlayer = true;
    protected bool          _isExaminer;
    protected int           _multiplyValueByDice = 1;
    protected int           _multiplyValueBySkill = 1;
    protected int           _curMultiplyValueNum = 1;
    protected int           _curParticipantCount;
    protected long          _curMiniBattleSuccessReward;
    protected long          _curMiniBattleFailReward;
    protected int           _curMiniBattleDrawCount;
    /// <summary>
    /// -1 means no choice has been made yet; SelectIndex accepts a value only while it holds -1.
    /// </summary>
    protected int           _select = -1;
    /// <summary>
    /// Countdown widget that CheckTime creates under the "time_count" child; it stays null if that
    /// child is absent.
    /// </summary>
    protected GameObject    _goTimeCount;

    public virtual void Init( ingame_main main, P_GC_ON_MINI_BATTLE pOnMiniBattle ) {
        _main = main;
        _examinerID = pOnMiniBattle.playerID;

        ingame_main.Player player = _main.GetPlayer( _main.CurrentMyPlayerID );
        if( player != null )
            _isPlayer = !player.Bankruptcy;
        else
            _isPlayer = false;

        // A teammate of the examiner counts as examiner, but only the examiner itself keeps
        // _isPlayer. A bankrupt or missing local player in a non-team room is also treated as
        // examiner. Auto-play and observer mode clear _isPlayer in every case.
        _isExaminer = _main.IsSameTeam( pOnMiniBattle.playerID, _main.CurrentMyPlayerID );
        if( _isExaminer ) {
            _isPlayer = pOnMiniBattle.playerID == _main.CurrentMyPlayerID;
        }
        else if( !_isPlayer && !PlayTypeHelper.Instance().IsPlayTypeTeam( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) ) {
            _isExaminer = true;
        }

        if( _main.IsAutoPlay || GameGlobal.Instance().isObserverMode )
        {
            _isPlayer = false;
        }

        _multiplyValueByDice = pOnMiniBattle.multiplyValueByDice;
        _multiplyValueBySkill = pOnMiniBattle.multiplyValueBySKill;
        // Stores one less than the server's player count.
        _curParticipantCount = pOnMiniBattle.curMiniBattlePlayerCount - 1;
        _curMiniBattleSuccessReward = pOnMiniBattle.curMiniBattleSuccessReward;
        _curMiniBattleFailReward = pOnMiniBattle.curMiniBattleFailReward;
        // Compound multiplier, for example a base value of 2 with a dice multiplier of 3 and a
        // skill multiplier of 1 gives 6.
        _curMultiplyValueNum = pOnMiniBattle.curMiniBattleMultiplyValue * _multiplyValueByDice * _multiplyValueBySkill;
        _main.ActiveBaseUI( false );
    }

    protected void RegisterCoinEvent( GameObject goCoin ) {
        UIEventTrigger trigger = goCoin.AddComponent<UIEventTrigger>();
        EventDelegate del = new EventDelegate();
        // The handler is bound by name, so renaming SelectCoin silently breaks the click.
        // Parameter 0 carries the clicked coin object so the handler knows which coin was chosen.
        del.Set( this, "SelectCoin" );
        del.parameters[ 0 ] = util.MakeParameter( goCoin, typeof( GameObject ) );
        trigger.onClick.Add( del );
    }

    protected void RegisterEmoticonEvent( GameObject goEmoticon ) {
        UIEventTrigger trigger = goEmoticon.AddComponent<UIEventTrigger>();
        EventDelegate del = new EventDelegate();
        del.Set( this, "SelectEmoticon" );
        del.parameters[ 0 ] = util.MakeParameter( goEmoticon, typeof( GameObject ) );
        trigger.onClick.Add( del );
    }

    /// <summary>
    /// Fills in the name, portrait and slot-coloured frames, then animates the portrait from the
    /// player's HUD portrait back to its laid-out position over 0.3 s. The name plate appears only
    /// after the move. SlotIndex must be a valid index into the colour-name arrays.
    /// </summary>
    protected IEnumerator MovePlayerPortrait( GamePlayer gPlayer, GameObject portraitObject ) {
        portraitObject.SetActive( true );
        util.Find( portraitObject, "player_name/name", false ).GetComponent<UILabel>().text = gPlayer.NickName();
        // Switches the label to Arial when the nickname contains text the current language font
        // does not match.
        util.Find( portraitObject, "player_name/name", false ).GetComponent<UILabel>().UseArial = StringManager.Instance().IsExistMismatchedLanguage( gPlayer.NickName() );

        ITEM_CHARACTER charInfo;
        if( DataManager.instance.GetItemInfo( gPlayer.EquipInfo.character.iteminfo_char_ID, out charInfo ) ) {
            util.Find( portraitObject, "img_portrait", false ).GetComponent<UITexture>().mainTexture = ResourceManager.Load( string.Format( "Sprite{0}", charInfo.portraitName ) ) as Texture;
        }

        if( !PlayTypeHelper.Instance().IsPlayTypeTeam( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) ) {
            util.Find( portraitObject, "player_name", false ).GetComponent<UISprite>().spriteName = string.Format( "ingame_img_player_name_{0}", util.NormalColorName[ gPlayer.SlotIndex ] );
            util.Find( portraitObject, "bg_character", false ).gameObject.GetComponent<UISprite>().spriteName = string.Format( "ingame_frame_character_{0}", util.NormalColorName[ gPlayer.SlotIndex ] );
        }
        else {
            util.Find( portraitObject, "player_name", false ).GetComponent<UISprite>().spriteName = string.Format( "ingame_img_player_name_{0}", util.TeamColorName[ gPlayer.SlotIndex ] );
            util.Find( portraitObject, "bg_character", false ).gameObject.GetComponent<UISprite>().spriteName = string.Format( "ingame_frame_character_{0}", util.TeamColorName[ gPlayer.SlotIndex ] );
        }

        Vector3 originPos = portraitObject.transform.position;
        GameObject goTargetPos = util.FindChildRecursive( gPlayer.HUD.transform, "img_portrait", true ).gameObject;

        portraitObject.transform.position = goTargetPos.transform.position;
        yield return StartCoroutine( util.UIMoveTo( portraitObject, originPos, 0.3f ) );
        util.Find( portraitObject, "player_name", false ).SetActive( true );
        yield break;
    }

    public virtual IEnumerator Show() {
        yield return StartCoroutine( util.WaitAnimation( gameObject.GetComponent<Animation>(), "common_popup_in", null ) );
    }

    protected virtual void SelectCoin( GameObject obj ) {
    }

    /// <summary>
    /// Counts down from the configured popup time, one label update per second. With a limit of 3
    /// it shows 3, 2, 1, 0 with three one-second waits between them, then times out. A limit of 0
    /// or less times out at once. Without a "time_count" child it still waits but shows nothing.
    /// </summary>
    protected IEnumerator CheckTime() {
        UILabel timeLable = null;
        Transform goTimeCountTrans = util.FindChildRecursive( gameObject.transform, "time_count", false );

        if( goTimeCountTrans ) {
            _goTimeCount = NGUITools.AddChild( goTimeCountTrans.gameObject, ( ResourceManager.Load<GameObject>( "Prefab/INGAME_POPUP_TIME_COUNT" ) ) );
            GameObject goTimeNum = util.FindChildRecursive( _goTimeCount.transform, "time_num", false ).gameObject;
            timeLable = goTimeNum.GetComponent<UILabel>();
        }

        int limitTime = _main.MiniBattleSettingInfo.miniBattlePopupTime;
        while( true ) {
            if( timeLable != null )
                timeLable.text = limitTime.ToString();
            if( --limitTime < 0 )
                break;
            yield return new WaitForSeconds( 1 );
        }

        // A null coin tells the override that the time ran out and no coin was clicked.
        SelectCoin( null );
    }

    public virtual IEnumerator ProcessResult( P_GC_MINI_BATTLE_RESULT pMiniBattleResult ) {
        yield break;
    }

    protected IEnumerator Close() {
        _main.ActiveBaseUI( true );
        _main.InGamePopupManager.ResetCurPopup();
        // The out-animation plays only when the clip exists, and the object is destroyed either
        // way.
        if( gameObject.GetComponent<Animation>().GetClip( "common_popup_out" ) )
            yield return StartCoroutine( util.WaitAnimation( gameObject.GetComponent<Animation>(), "common_popup_out", null ) );

        gameObject.SetActive( false );
        Destroy( gameObject );
        yield break;
    }

    /// <summary>
    /// The first selection wins, and later calls are ignored. _select is never reset here.
    /// </summary>
    public virtual IEnumerator SelectIndex( int select ) {
        if( _select != -1 ) 
            yield break;
        _select = select;
        yield break;
    }

    public virtual void ShowEmoticon( long id, EMOTION_TYPE eType, bool directCall = false ) {
        // Emoticons echoed back for the local player are ignored unless called directly.
        if( _main.CurrentMyPlayerID == id && !directCall )
            return;
    }
}
