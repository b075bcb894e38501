/*
 * Keeps one pending "direct move": a request to take the player to a scene and then open a given
 * popup or UI state there. A lazily created singleton holds the request in _id, _type and
 * _toastMessage. StartMove stores the request and checks it with CanMove, which combines the scene
 * mapping from GetTargetScene with level and per-type locks. It then acts at once when the current
 * scene already matches, or it closes popups and changes scene, leaving _id set so HasWork stays
 * true. DoWork runs the final step in the current scene and always ends in Clear, which drops the
 * request and may show the stored toast.
 */
using UnityEngine;
using System.Collections.Generic;
using GodLib;

public class DirectMoveManager : MonoBehaviour
{
  /// <summary>
  /// Root GameObject that Instance builds to host the component; Awake then reparents it under
  /// ControllerBase.
  /// </summary>
  private static GameObject _container;

  /// <summary>
  /// Where a move request came from, stored in _type. DoWork tests only for SHOP_NAVIGATION, and
  /// for that value it calls ClearPrevScene before acting.
  /// </summary>
  public enum TYPE
  {
    NONE = 0,
    COMMON = 1,
    SHOP_NAVIGATION = 2,
    GUIDE_SHORT_CUT = 3,
  }

  /// <summary>
  /// Cached singleton. Instance tests it with Unity's boolean conversion, so a destroyed component
  /// counts as missing and is created again.
  /// </summary>
  private static DirectMoveManager _instance = null;

  /// <summary>
  /// Builds the container and component on first use, so callers need no setup call before using
  /// Instance.
  /// </summary>
  public static DirectMoveManager Instance
  {
    get
    {
      // Unity's implicit bool is false for null and also for a destroyed object. If the container
      // was destroyed, this branch builds a new container and a new component.
      if(!_instance)
      {
        _container = new GameObject();
        _container.name = "DirectMoveManagerContainer";

        // On an active GameObject, AddComponent runs Awake before it returns. The container is
        // therefore already parented under ControllerBase when Initialize runs.
        _instance = _container.AddComponent(typeof(DirectMoveManager)) as DirectMoveManager;
        _instance.Initialize();
        // These values are set after Awake has reparented the container, so they are local to
        // ControllerBase.
        _container.transform.localPosition = Vector3.zero;
        _container.transform.localScale = Vector3.one;

        MLog.Log("DirectMoveManagerContainer was created");
      }

      return _instance;
    }
  }

  /// <summary>
  /// Key into DataManager's _itemGetPlaceInfoMap for the pending move. A value of 0 or less means
  /// nothing is pending (see HasWork). StartMove sets it through SetIDFromMoveType, and Clear
  /// resets it.
  /// </summary>
  public int _id
  {
    get; private set;
  }

  /// <summary>
  /// Recomputed from _id on every read, so it always follows the current _id. An _id that is not in
  /// the table reads as NONE.
  /// </summary>
  public UIDefine.DIRECT_MOVE_TYPE _moveType
  {
    get
    {
      return GetMoveType( _id );
    }
  }

  /// <summary>
  /// Clear does not reset this, so it keeps the value from the last StartMove until the next one.
  /// </summary>
  public TYPE _type;

  /// <summary>
  /// Toast text that Clear shows once and then empties; an empty string means no toast.
  /// </summary>
  public string _toastMessage;

  /// <summary>
  /// Puts the manager under a shared ControllerBase object. When no such object is found, one is
  /// created and marked DontDestroyOnLoad. A ControllerBase found by name is used as it is, and
  /// DontDestroyOnLoad is not called on it here.
  /// </summary>
  private void Awake()
  {
    // GameObject.Find returns only active objects, so an inactive ControllerBase is not found and
    // a second one is created.
    GameObject go = GameObject.Find("ControllerBase");
    if (go == null)
    {
      go = new GameObject("ControllerBase");
      DontDestroyOnLoad(go);
    }

    // The shared parent's transform is reset every time a manager wakes, so its children sit at
    // its origin with unit scale.
    go.transform.localPosition = Vector3.zero;
    go.transform.localScale = Vector3.one;
    go.transform.localRotation = Quaternion.identity;

    // When the parent is a DontDestroyOnLoad root, this component and its pending request survive
    // the scene changes that StartMove triggers.
    transform.parent = go.transform;
  }

  private void Initialize()
  {

  }

  /// <summary>
  /// Ends a request. _id becomes 0, so HasWork turns false. The stored toast is shown unless the
  /// current scene reports a tutorial playing, and then the message is emptied. Because the message
  /// is emptied, a second Clear straight after the first shows nothing, so the paths in StartMove
  /// that call DoWork and then Clear still show the toast only once.
  /// </summary>
  public void Clear()
  {
    _id = 0;
    // During a tutorial the toast is suppressed, but the message is still discarded below, so it
    // is never shown later.
    if (!string.IsNullOrEmpty(_toastMessage) && !GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
    {
      PopupManager.ShowToast(_toastMessage, POPUP_common_popup_resize_toast.TYPE.GUIDE_MISSION);
    }
    _toastMessage = string.Empty;
  }

  /// <summary>
  /// True only for a positive _id. SetIDFromMoveType writes 0 when no table entry matches, so a
  /// move type with no entry never leaves work pending.
  /// </summary>
  public bool HasWork()
  {
    return _id > 0;
  }

  /// <summary>
  /// Looks the ID up in _itemGetPlaceInfoMap and casts the entry's integer type field to the move
  /// enum. A missing key gives NONE, which GetTargetScene maps to SCENE_NONE and CanMove rejects.
  /// </summary>
  private UIDefine.DIRECT_MOVE_TYPE GetMoveType(int id)
  {
    if( DataManager.instance._itemGetPlaceInfoMap.ContainsKey( id ) == false )
    {
      return UIDefine.DIRECT_MOVE_TYPE.NONE;
    }
    // Casting an int to an enum does no range check. A stored value outside the enum passes
    // through and falls to SCENE_NONE in GetTargetScene.
    return (UIDefine.DIRECT_MOVE_TYPE) DataManager.instance._itemGetPlaceInfoMap[id].type;
  }

  /// <summary>
  /// Resolves the move type from the table first. An unknown ID therefore fails CanMove at the NONE
  /// check, which returns before the failure toast.
  /// </summary>
  public bool ProcessCanMove(int id)
  {
    return this.ProcessCanMove( GetMoveType( id ) );
  }

  /// <summary>
  /// Always passes showErrorLog as true, so a per-type lock shows the failure toast.
  /// </summary>
  public bool ProcessCanMove(UIDefine.DIRECT_MOVE_TYPE type)
  {
    bool canMove =  this.CanMove(type, true);
    return canMove;
  }

  /// <summary>
  /// Maps each move type to the scene where its final step runs. DoWork compares this with the
  /// current scene before acting, and CanMove uses it to reject unmapped types. Any type not
  /// listed, NONE included, gives SCENE_NONE. For example, GUILD maps to SCENE_GUILD_AGIT even
  /// though StartMove may send a player with no guild to SCENE_GUILD_CREATE.
  /// </summary>
  private GameGlobal.SCENE GetTargetScene(UIDefine.DIRECT_MOVE_TYPE type)
  {
    switch( type )
    {
      case UIDefine.DIRECT_MOVE_TYPE.MONTH_STAMP:
      case UIDefine.DIRECT_MOVE_TYPE.MISSION:
      case UIDefine.DIRECT_MOVE_TYPE.DAILY_REWARD:
      case UIDefine.DIRECT_MOVE_TYPE.GP_REWARD:
      case UIDefine.DIRECT_MOVE_TYPE.GUIDE_MISSION:
      case UIDefine.DIRECT_MOVE_TYPE.RANKING:
      case UIDefine.DIRECT_MOVE_TYPE.FRIEND:
      case UIDefine.DIRECT_MOVE_TYPE.CHANGE_NICKNAME:
      case UIDefine.DIRECT_MOVE_TYPE.PERIOD_MISSION:
      case UIDefine.DIRECT_MOVE_TYPE.MAIL_BOX:
      case UIDefine.DIRECT_MOVE_TYPE.OPTION_POPUP:
      case UIDefine.DIRECT_MOVE_TYPE.TIME_REWARD:
        return GameGlobal.SCENE.SCENE_LOBBY;

      case UIDefine.DIRECT_MOVE_TYPE.JOY_MALL:
      case UIDefine.DIRECT_MOVE_TYPE.SHOP:
      case UIDefine.DIRECT_MOVE_TYPE.SHOP_GOLD:
      case UIDefine.DIRECT_MOVE_TYPE.LUXURY_SHOP:
      case UIDefine.DIRECT_MOVE_TYPE.SHOP_TOPAZ:
      case UIDefine.DIRECT_MOVE_TYPE.SHOP_RECOMMEND:
      case UIDefine.DIRECT_MOVE_TYPE.BANNER_MALL:
        return GameGlobal.SCENE.SCENE_SHOP;

      case UIDefine.DIRECT_MOVE_TYPE.CHARACTER_DRAW:
      case UIDefine.DIRECT_MOVE_TYPE.CHARACTER_ENCHANT:
      case UIDefine.DIRECT_MOVE_TYPE.CHARACTER_COMBINE:
      case UIDefine.DIRECT_MOVE_TYPE.CHARACTER_BOOK:
      case UIDefine.DIRECT_MOVE_TYPE.CHARACTER_EQUIP:
        return GameGlobal.SCENE.SCENE_CHARACTER;

      case UIDefine.DIRECT_MOVE_TYPE.DICE_DRAW:
      case UIDefine.DIRECT_MOVE_TYPE.POWDER_MALL:
      case UIDefine.DIRECT_MOVE_TYPE.DICE_SCENE:
        return GameGlobal.SCENE.SCENE_DICE;

      case UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_DRAW:
      case UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_MIX_LIST:
      case UIDefine.DIRECT_MOVE_TYPE.SKILL_BOOK:
      case UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_ENCHANT:
      case UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_EQUIP:
      case UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_EDITION:
        return GameGlobal.SCENE.SCENE_SKILL;

      case UIDefine.DIRECT_MOVE_TYPE.COMPLETE:
        return GameGlobal.SCENE.SCENE_COMPLETE;

      case UIDefine.DIRECT_MOVE_TYPE.GOODS_DRAW:
      case UIDefine.DIRECT_MOVE_TYPE.GOODS_SMELT:
      case UIDefine.DIRECT_MOVE_TYPE.GOODS_SCENE:
      case UIDefine.DIRECT_MOVE_TYPE.GOODS_BOOK:
      case UIDefine.DIRECT_MOVE_TYPE.GOODS_TRANSCEND:
        return GameGlobal.SCENE.SCENE_GOODS;

      case UIDefine.DIRECT_MOVE_TYPE.INGAME:
      case UIDefine.DIRECT_MOVE_TYPE.PLAY_PRACTICE:
      case UIDefine.DIRECT_MOVE_TYPE.PLAY_GAME_ROOKIE:
      case UIDefine.DIRECT_MOVE_TYPE.PLAY_GAME_PRO:
      case UIDefine.DIRECT_MOVE_TYPE.PLAY_GAME_MASTER:
      case UIDefine.DIRECT_MOVE_TYPE.PLAY_GAME_GRAND:
      case UIDefine.DIRECT_MOVE_TYPE.PLAY_GAME_UNIVERSE:
      case UIDefine.DIRECT_MOVE_TYPE.PLAY_GAME_GUILD:
      case UIDefine.DIRECT_MOVE_TYPE.TEST_MODE:
        return GameGlobal.SCENE.SCENE_CHANNEL;

      case UIDefine.DIRECT_MOVE_TYPE.GUILD:
      case UIDefine.DIRECT_MOVE_TYPE.GUILD_SHOP:
      case UIDefine.DIRECT_MOVE_TYPE.GUILD_EMBLERM:
        return GameGlobal.SCENE.SCENE_GUILD_AGIT;

      case UIDefine.DIRECT_MOVE_TYPE.PROMOTION_CHARACTER:
        return GameGlobal.SCENE.SCENE_PROMOTION_CHARACTER_SHOP;

      case UIDefine.DIRECT_MOVE_TYPE.COLLECT:
        return GameGlobal.SCENE.SCENE_COLLECT;

      case UIDefine.DIRECT_MOVE_TYPE.TIME_BOX:
        return GameGlobal.SCENE.SCENE_TIMEBOX;

      case UIDefine.DIRECT_MOVE_TYPE.MINIGAME:
        return GameGlobal.SCENE.SCENE_MINIGAME;

      case UIDefine.DIRECT_MOVE_TYPE.TOURNAMENT:
        return GameGlobal.SCENE.SCENE_TOURNAMENT_LOBBY;
      case UIDefine.DIRECT_MOVE_TYPE.SUB_STORY:
        return GameGlobal.SCENE.SCENE_STORYMODE_SUB;
      default:
        return GameGlobal.SCENE.SCENE_NONE;
    }
  }

  /// <summary>
  /// Decides in three steps whether a move may start. The type must map to a scene, the user level
  /// must not lock that scene, and the per-type conditions below must hold. The failure toast
  /// appears only for the per-type locks and only when showErrorLog is true. An unmapped type or a
  /// level lock returns false without this toast.
  /// </summary>
  public bool CanMove(UIDefine.DIRECT_MOVE_TYPE type, bool showErrorLog = true)
  {
    GameGlobal.SCENE targetScene = GetTargetScene(type);

    if( GameGlobal.SCENE.SCENE_NONE == targetScene )
      return false;

    bool isLock = false;
    // When showErrorLog is true the Process variant of the level check is used; otherwise the
    // plain IsUserLevelLocked is used.
    if (showErrorLog)
      isLock = util.ProcessIsUserLevelLocked(targetScene);
    else
      isLock = util.IsUserLevelLocked(targetScene);

    if( isLock )
    {
      return false;
    }

    // isLock is always false on entry here, because a level lock has already returned. Each case
    // below may set it, and types with no case pass.
    switch( type )
    {
      case UIDefine.DIRECT_MOVE_TYPE.SHOP_TOPAZ:
        // The topaz move is locked when AllMall returns an empty topaz list. A count of 0 leaves
        // isThereMallInfo false and sets isLock.
        List<MALL_INFO> list = GameGlobal.Instance().AllMall.GetMallInfoList(Define.MALL_TYPE.MALL_TYPE_TOPAZ, 0);     //인앱결제
        bool isThereMallInfo = 0 < list.Count;
        if (false == isThereMallInfo)
        {
          isLock = true;
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.PLAY_GAME_UNIVERSE:
        // Universe play needs util.IsUniverseTime to be true. The next cases need guild membership
        // for shop and emblem, loaded tournament info, and an active period-mission time.
        isLock = !util.IsUniverseTime();
        break;
      case UIDefine.DIRECT_MOVE_TYPE.GUILD_SHOP:
      case UIDefine.DIRECT_MOVE_TYPE.GUILD_EMBLERM:
        isLock = !GuildManager.instance.IsGuildJoin();
        break;
      case UIDefine.DIRECT_MOVE_TYPE.TOURNAMENT:
        isLock = GameGlobal.Instance().tournamentInfo.info == null;
        break;
      case UIDefine.DIRECT_MOVE_TYPE.PERIOD_MISSION:
        isLock = !GameGlobal.Instance()._missionManager.IsPeriodMissionTime();
        break;
    }
    // Only a per-type lock can reach this point with isLock set.
    if (isLock)
    {
      if (showErrorLog)
      {
        PopupManager.ShowToastID("mission_shortcut_fail_alert");
      }
      return false;
    }

   return true;
  }

  /// <summary>
  /// Sets _id to the ID of the first place-info entry whose type equals moveType. If several
  /// entries share a type, the winner is whichever one enumeration finds first, and dictionary
  /// order is not guaranteed. With no match, _id ends at 0.
  /// </summary>
  private void SetIDFromMoveType(UIDefine.DIRECT_MOVE_TYPE moveType)
  {
    Dictionary<int, ITEM_GET_PLACE_INFO>.Enumerator enumerator = DataManager.instance._itemGetPlaceInfoMap.GetEnumerator();
    while (enumerator.MoveNext())
    {
      if (enumerator.Current.Value.type == (int)moveType)
      {
        _id = enumerator.Current.Value.ID;
        return;
      }
    }
    _id = 0;
  }

  /// <summary>
  /// The id passed in is only used to derive the move type through _moveType. The other overload
  /// then overwrites _id through SetIDFromMoveType. Example: if IDs 10 and 11 both have type
  /// MISSION, StartMove(type, 11) can end up storing 10.
  /// </summary>
  public void StartMove(TYPE type, int id, string toastMessage = "")
  {
    _id = id;
    StartMove(type, _moveType, toastMessage);
  }

  /// <summary>
  /// _toastMessage is set before CanMove, so a rejected move still shows it through Clear. Each
  /// case then either finishes in the current scene or closes all popups and changes scene, leaving
  /// the request set. In the finishing branches, Clear runs after DoWork or in place of it, so the
  /// request ends there.
  /// </summary>
  public void StartMove(TYPE type, UIDefine.DIRECT_MOVE_TYPE moveType, string toastMessage = "")
  {
    _type = type;
    SetIDFromMoveType( moveType );
    _toastMessage = toastMessage;

    if( false == CanMove( moveType, true ) )
    {
      Clear();
      return;
    }

    if( GetTargetScene(moveType) == GameGlobal.SCENE.SCENE_NONE )
    {
      MLog.LogError( "Cannot find target scene. movetype:" + moveType );
      return;
    }

    // Most cases follow one pattern. In the target scene: if the matching popup is not already
    // open, close all popups and run DoWork, then Clear. If that popup is already open, only Clear
    // runs, so the request is dropped and the toast still shows. Outside the target scene: close
    // popups and change scene without clearing.
    switch (moveType)
    {
      //상점 스토어 들어갈 때
      case UIDefine.DIRECT_MOVE_TYPE.JOY_MALL:
        // A joy mall move can only finish in the shop scene. The POPUP_lobby_popup_joymall check
        // stops a second joy mall from opening over the first.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_SHOP)
        {
          if (GUIManager.Instance.GetPopupRoot<POPUP_lobby_popup_joymall>() == null)
          {
            GUIManager.Instance.DestroyAllPopup();
            DoWork();
          }
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SHOP);
        }
        break;
      case UIDefine.DIRECT_MOVE_TYPE.MONTH_STAMP:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOBBY)
        {
          // The stamp shortcut needs a GUIlobby on the current root UI. Without it nothing opens
          // and the request is only cleared.
          var guiLobby = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
          if (guiLobby != null)
          {
            // True when the stamp popup or the comeback stamp popup is already open; in that case
            // DoWork is skipped.
            bool isNoPopup = GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.STAMP) != null ||
              GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.COMEBACK_STAMP) != null;
            
            if (!isNoPopup)
            {
              GUIManager.Instance.DestroyAllPopup();
              DoWork();
            }
          }
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
        }
        break;
      case UIDefine.DIRECT_MOVE_TYPE.MISSION:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOBBY)
        {
          if (GUIManager.Instance.GetPopupRoot<POPUP_common_popup_mission>() == null)
          {
            GUIManager.Instance.DestroyAllPopup();
            DoWork();
          }
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
        }
        break;
      case UIDefine.DIRECT_MOVE_TYPE.LUXURY_SHOP:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_SHOP)
        {
          if (GUIManager.Instance.GetPopupRoot<POPUP_skillcard_popup_luxury>() == null)
          {
            GUIManager.Instance.DestroyAllPopup();
            DoWork();
          }
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SHOP);
        }
        break;
      case UIDefine.DIRECT_MOVE_TYPE.DAILY_REWARD:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOBBY)
        {
          if (GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.DAILYREWARD) == null)
          {
            GUIManager.Instance.DestroyAllPopup();
            DoWork();
          }
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
        }
        break;
      case UIDefine.DIRECT_MOVE_TYPE.GP_REWARD:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOBBY)
        {
          if (GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.COMMUNITY_GIFTPOINT_REWARD) == null)
          {
            GUIManager.Instance.DestroyAllPopup();
            DoWork();
          }
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
        }
        break;
      case UIDefine.DIRECT_MOVE_TYPE.GUIDE_MISSION:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOBBY)
        {
          if (GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.GUIDE_MISSION) == null)
          {
            GUIManager.Instance.DestroyAllPopup();
            DoWork();
          }
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
        }
        break;
      case UIDefine.DIRECT_MOVE_TYPE.PERIOD_MISSION:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOBBY)
        {
          if (GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.MISSION) == null)
          {
            GUIManager.Instance.DestroyAllPopup();
            DoWork();
          }
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
        }
        break;
      case UIDefine.DIRECT_MOVE_TYPE.RANKING:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOBBY)
        {
          if (GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.RANK) == null)
          {
            GUIManager.Instance.DestroyAllPopup();
            DoWork();
          }
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
        }
        break;
      case UIDefine.DIRECT_MOVE_TYPE.SHOP:
        // Shop and gold shop run DoWork with no explicit Clear here, because DoWork ends in Clear
        // itself. Popups are not closed first, and DoWork refreshes an open wallet mall instead of
        // opening another.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_SHOP)
        {
          DoWork();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SHOP);
        }
        break;
      case UIDefine.DIRECT_MOVE_TYPE.SHOP_GOLD:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_SHOP)
        {
          DoWork();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SHOP);
        }
        break;
      case UIDefine.DIRECT_MOVE_TYPE.SHOP_TOPAZ:
      case UIDefine.DIRECT_MOVE_TYPE.SHOP_RECOMMEND:
        if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_SHOP)
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SHOP);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.CHARACTER_DRAW:
      case UIDefine.DIRECT_MOVE_TYPE.CHARACTER_ENCHANT:
      case UIDefine.DIRECT_MOVE_TYPE.CHARACTER_COMBINE:
      case UIDefine.DIRECT_MOVE_TYPE.CHARACTER_BOOK:
      case UIDefine.DIRECT_MOVE_TYPE.CHARACTER_EQUIP:
        // The character moves close popups and run DoWork without checking for an open popup.
        // DoWork acts only for draw, enchant and book; combine and equip just clear.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_CHARACTER)
        {
          GUIManager.Instance.DestroyAllPopup();
          DoWork();
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_CHARACTER);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.DICE_DRAW:
        // DICE_DRAW and POWDER_MALL skip DoWork when their own popup type is already open.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_DICE)
        {
          if (GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.DICE_DUST_GACHA) == null)
          {
            GUIManager.Instance.DestroyAllPopup();
            DoWork();
          }

          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_DICE);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.POWDER_MALL:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_DICE)
        {
          if(GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.POWDER_MALL) == null)
          {
            GUIManager.Instance.DestroyAllPopup();
            DoWork();
          }

          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_DICE);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_DRAW:
      case UIDefine.DIRECT_MOVE_TYPE.SKILL_BOOK:
      case UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_EQUIP:
      case UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_EDITION:
        // SKILLCARD_EQUIP has no case in DoWork, so in the skill scene it only closes popups and
        // clears.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_SKILL)
        {
          GUIManager.Instance.DestroyAllPopup();
          DoWork();

          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SKILL);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_MIX_LIST:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_SKILL)
        {
          // Inside the skill scene the mix list is switched on directly through SetState, which is
          // skipped if that state is already active. Without a GUIskill root nothing changes, and
          // the request is cleared.
          var guiSkill = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIskill>();
          if (guiSkill != null)
          {
            GUIManager.Instance.DestroyAllPopup();
            if (guiSkill._State != GUIskill.SKILL_STATE.MIX_LIST)
            {
              guiSkill.SetState(GUIskill.SKILL_STATE.MIX_LIST);
            }
          }
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SKILL);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_ENCHANT:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_SKILL)
        {
          // Same as the mix list case, but it targets the ENCHANT state.
          var guiSkill = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIskill>();
          if (guiSkill != null)
          {
            GUIManager.Instance.DestroyAllPopup();
            if (guiSkill._State != GUIskill.SKILL_STATE.ENCHANT)
            {
              guiSkill.SetState(GUIskill.SKILL_STATE.ENCHANT);
            }
          }
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SKILL);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.COMPLETE:
        // For scenes with no further step, being there already just clears. These are complete,
        // in-game channel, guild agit, promotion shop, collect, dice scene, time box, minigame and
        // tournament.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_COMPLETE)
        {
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_COMPLETE);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.GOODS_DRAW:
      case UIDefine.DIRECT_MOVE_TYPE.GOODS_SMELT:
      case UIDefine.DIRECT_MOVE_TYPE.GOODS_SCENE:
      case UIDefine.DIRECT_MOVE_TYPE.GOODS_BOOK:
      case UIDefine.DIRECT_MOVE_TYPE.GOODS_TRANSCEND:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GOODS)
        {
          GUIManager.Instance.DestroyAllPopup();
          DoWork();

          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_GOODS);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.INGAME:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_CHANNEL)
        {
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_CHANNEL);
        }
        break;

      //길드
      case UIDefine.DIRECT_MOVE_TYPE.GUILD:
      case UIDefine.DIRECT_MOVE_TYPE.GUILD_SHOP:
      case UIDefine.DIRECT_MOVE_TYPE.GUILD_EMBLERM:
        // Outside the agit, OwnerGuildSeq picks the destination: a positive value goes to
        // SCENE_GUILD_AGIT, and 0 or less goes to SCENE_GUILD_CREATE. Only arriving at the agit
        // matches GetTargetScene for these types, so DoWork clears the request in the create
        // scene.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GUILD_AGIT)
        {
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          //다른 길드에 가입 되어 있더라도. 옛날 길드가 있으면 기존 길드에서 처리
          if (0 < GameGlobal.Instance().OwnerGuildSeq)
            GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_GUILD_AGIT);
          else
            GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_GUILD_CREATE);
        }
        break;
      case UIDefine.DIRECT_MOVE_TYPE.PROMOTION_CHARACTER:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_PROMOTION_CHARACTER_SHOP)
        {
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_PROMOTION_CHARACTER_SHOP);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.COLLECT:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_COLLECT)
        {
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_COLLECT);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.DICE_SCENE:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_DICE)
        {
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_DICE);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.FRIEND:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOBBY)
        {
          if (GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.COMMUNITY) == null)
          {
            GUIManager.Instance.DestroyAllPopup();
            DoWork();
          }
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
        }
        break;

      //플레이 타입으로 갈 때
      case UIDefine.DIRECT_MOVE_TYPE.PLAY_PRACTICE:
      case UIDefine.DIRECT_MOVE_TYPE.PLAY_GAME_ROOKIE:
      case UIDefine.DIRECT_MOVE_TYPE.PLAY_GAME_PRO:
      case UIDefine.DIRECT_MOVE_TYPE.PLAY_GAME_MASTER:
      case UIDefine.DIRECT_MOVE_TYPE.PLAY_GAME_GRAND:
      case UIDefine.DIRECT_MOVE_TYPE.PLAY_GAME_UNIVERSE:
      case UIDefine.DIRECT_MOVE_TYPE.PLAY_GAME_GUILD:
      case UIDefine.DIRECT_MOVE_TYPE.TEST_MODE:
        // In the channel scene, play types close popups and run DoWork. DoWork opens a popup only
        // for PLAY_PRACTICE and TEST_MODE; the other play types just clear.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_CHANNEL)
        {
          GUIManager.Instance.DestroyAllPopup();
          DoWork();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_CHANNEL);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.TIME_BOX:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_TIMEBOX)
        {
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_TIMEBOX);
        }
        break;
      case UIDefine.DIRECT_MOVE_TYPE.CHANGE_NICKNAME:
        // Nickname change closes all popups and runs DoWork without checking whether a VIP popup
        // is already open.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOBBY)
        {
          GUIManager.Instance.DestroyAllPopup();
          DoWork();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.MINIGAME:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_MINIGAME)
        {
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_MINIGAME);
        }
        break;
      case UIDefine.DIRECT_MOVE_TYPE.TOURNAMENT:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_TOURNAMENT_LOBBY)
        {
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_TOURNAMENT_LOBBY);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.MAIL_BOX:
        // Popups are not closed before DoWork here, so the mailbox opens on top of any popups
        // already shown.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOBBY)
        {
          DoWork();
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
        }
        break;
      case UIDefine.DIRECT_MOVE_TYPE.BANNER_MALL:
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_SHOP)
        {
          if (GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.BANNER_MALL) == null)
          {
            GUIManager.Instance.DestroyAllPopup();
            DoWork();
          }
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SHOP);
        }
        break;
      case UIDefine.DIRECT_MOVE_TYPE.SUB_STORY:
      {
        // In the sub story scene, DoWork has no case for this type and simply clears. Outside it,
        // the selected main phase is set to the last story main phase before the scene change.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_STORYMODE_SUB)
        {
          GUIManager.Instance.DestroyAllPopup();
          DoWork();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance()._storymodeInfo._selectedMainPhase = DataManager.instance.GetLastStoryMainPhase();
          GameGlobal.Instance().ChangeScene( GameGlobal.SCENE.SCENE_STORYMODE_SUB, false, true, false );
        }
        break;
      }

      case UIDefine.DIRECT_MOVE_TYPE.OPTION_POPUP:
      {
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOBBY)
        {
          if (GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.OPTION) == null)
          {
            GUIManager.Instance.DestroyAllPopup();
            DoWork();
          }
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
        }
      }
      break;

      case UIDefine.DIRECT_MOVE_TYPE.TIME_REWARD:
      {
      if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOBBY)
      {
          if (GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.OPTION) == null)
          {
            GUIManager.Instance.DestroyAllPopup();
            DoWork();
          }
          Clear();
        }
        else
        {
          GUIManager.Instance.DestroyAllPopup();
          GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
        }
      }
      break;
    }
  }

  /// <summary>
  /// Runs the final step of the pending move, then clears it. It first checks that the current
  /// scene is the one GetTargetScene gives; if not, the request is dropped through Clear and
  /// nothing opens. It reads _moveType, and so _id, so it must run before Clear or any other change
  /// to _id.
  /// </summary>
  public void DoWork()
  {
    if (GetTargetScene(_moveType) != GameGlobal.Instance().GetCurrentScene())
    {
      Clear();
      return;
    }

    // For shop-navigation requests, the previous-scene record is cleared before acting.
    if (_type == TYPE.SHOP_NAVIGATION)
    {
      GameGlobal.Instance().ClearPrevScene();
    }

    // Types with no case here fall through to Clear, so for them arriving in the scene is the
    // whole move.
    switch (_moveType)
    {
      case UIDefine.DIRECT_MOVE_TYPE.JOY_MALL:
        PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.JOYMALL });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.MONTH_STAMP:
        GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>().ShowPopupStamp();
        break;

      case UIDefine.DIRECT_MOVE_TYPE.MISSION:
        PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.MISSION });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.LUXURY_SHOP:
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.LUXURY_SHOP });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.DAILY_REWARD:
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.DAILYREWARD });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.GP_REWARD:

        // The reward move opens the community popup with _OpenRewardPopup set, not a popup of its
        // own.
        POPUP_common_popup_community.ARG arg1 = new POPUP_common_popup_community.ARG();
        arg1._OpenRewardPopup = true;
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.COMMUNITY, arg = arg1 });

        break;

      case UIDefine.DIRECT_MOVE_TYPE.GUIDE_MISSION:
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.GUIDE_MISSION, arg = 0 });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.PERIOD_MISSION:
        {
          PopupManager.ShowPopupEx(new PopupInfo() {popupType = PopupManager.POPUPTYPE.MISSION});
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.RANKING:
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.RANK });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.CHARACTER_DRAW:
        {
          var gui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIcharacter>();
          gui.ActiveGachaPopup(true);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.DICE_DRAW:
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.DICE_DUST_GACHA });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.POWDER_MALL:
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.POWDER_MALL });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_DRAW:
        {
          var gui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIskill>();
          gui.ActiveGachaPopup(true);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_MIX_LIST:
        {
          var gui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIskill>();
          // Here the skill state is set through _ReservedState on GUIskill. StartMove instead
          // calls SetState directly when the move starts inside the skill scene.
          gui._ReservedState = GUIskill.SKILL_STATE.MIX_LIST;
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_ENCHANT:
        {
          var gui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIskill>();
          gui._ReservedState = GUIskill.SKILL_STATE.ENCHANT;
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_EDITION:
        {
          var gui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIskill>();
          gui._ReservedState = GUIskill.SKILL_STATE.EDITION_MIX;
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.GOODS_DRAW:
        {
          var gui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIgoods>();
          gui.ActiveGachaPopup(true);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.GOODS_TRANSCEND:
        {
          var gui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIgoods>();
          // Transcend is reached by calling the tab button handler with a null sender.
          gui.OnButton_btn_tab_transend(null);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.GOODS_BOOK:
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.GOODS_BOOK });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.GUILD_SHOP:
        //가입여부는 이미 체크 했기 때문에 따로 안함..
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.GUILD_POPUP_SHOP });
        break;
      case UIDefine.DIRECT_MOVE_TYPE.GUILD_EMBLERM:
        //가입여부는 이미 체크 했기 때문에 따로 안함..
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.GUILD_POPUP_EMBLEM });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.CHARACTER_ENCHANT:
        {
          var gui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIcharacter>();
          gui.SetState(GUIcharacter.State.ENCHANT_SELECT_TARGET);
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.CHARACTER_BOOK:
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.CHARACTER_BOOK });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.SKILL_BOOK:
        PopupManager.ShowPopupEx(new PopupInfo { isLock = true, popupType = PopupManager.POPUPTYPE.SKILL_BOOK, arg = new POPUP_skillcard_popup_book.ARG() { _skillGacha = false, _CurrentSeason = null } });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.FRIEND:
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.COMMUNITY, arg = new POPUP_common_popup_community.ARG() { _State = POPUP_common_popup_community.STATE.ADMIN } });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.PLAY_PRACTICE:
        // Practice opens the settings popup as free play. It then looks the popup up again and, if
        // it is found, starts its AI guide shortcut.
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.SETTINGS, arg = new POPUP_common_popup_setting.ARG() { _IsFree = true } });

        POPUP_common_popup_setting setting = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_setting>();
        if (setting != null)
        {
          setting.StartGuideShortCut_AI();
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.TEST_MODE:
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.SINGLE_MODE_SELECT });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.MAIL_BOX:
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.MAIL });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.BANNER_MALL:
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.BANNER_MALL });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.CHANGE_NICKNAME:
      {
        // ShowPopupEx returns the popup's GameObject. The nickname dialog is opened through the
        // VIP popup's button handler, with this manager's GameObject passed as the sender.
        GameObject popup = PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.VIP });
        POPUP_common_popup_vip vipPopup = popup.GetComponent<POPUP_common_popup_vip>();
        if(vipPopup != null)
        {
          vipPopup.OnButton_btn_change_nickname(this.gameObject);
        }
      }
      break;

      case UIDefine.DIRECT_MOVE_TYPE.OPTION_POPUP:
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.OPTION });
        break;

      case UIDefine.DIRECT_MOVE_TYPE.SHOP:
        // The wallet mall steps run only when GUIManager.IsValidScene is true; otherwise the move
        // still ends in Clear with no popup. An open wallet mall is switched to the cash tab
        // instead of opening another.
        if (GUIManager.IsValidScene())
        {
          WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(3000, "none", 201, -1, "none");
          POPUP_shop_popup_wallet_mall gui = GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.WALLET_MALL) as POPUP_shop_popup_wallet_mall;
          if (gui == null)
          {
            PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.WALLET_MALL, arg = POPUP_shop_popup_wallet_mall.TAB_TYPE.CASH });
          }
          else
          {
            gui.Refresh(POPUP_shop_popup_wallet_mall.TAB_TYPE.CASH);
          }
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.SHOP_GOLD:
        // Same as SHOP, but it uses the GOLD tab.
        if (GUIManager.IsValidScene())
        {
          WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(3000, "none", 201, -1, "none");
          POPUP_shop_popup_wallet_mall gui = GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.WALLET_MALL) as POPUP_shop_popup_wallet_mall;
          if (gui == null)
          {
            PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.WALLET_MALL, arg = POPUP_shop_popup_wallet_mall.TAB_TYPE.GOLD });
          }
          else
          {
            gui.Refresh(POPUP_shop_popup_wallet_mall.TAB_TYPE.GOLD);
          }
        }
        break;

      case UIDefine.DIRECT_MOVE_TYPE.SHOP_RECOMMEND:
        break;

      case UIDefine.DIRECT_MOVE_TYPE.SHOP_TOPAZ:
        break;
    }
    // Every path that passes the scene check ends here, which resets _id and shows any stored
    // toast.
    Clear();
  }
}
