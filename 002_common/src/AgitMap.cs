/*
 * Runs a guild lobby map where online guild members stand on map blocks and a user can long-press
 * a character to move it to another block. Create then Initialize set up the blocks and their name
 * labels. LoadDummyPlayers builds placeholder players and places them, and Co_LoadPlayers swaps
 * them to full characters up to a graphics-based cap. _link pairs blocks with players and
 * _dicSavedUserPos remembers each account's last block; placement, collider toggling and moves all
 * read and write these two. Presses arrive through OnPressBlock, a small state machine driven by
 * _moveState, a 0.3 second timer coroutine and _clickedPlayer.
 */
using GodLib; using System;
using System.Collections.Generic;
using UnityEngine;

public class AgitMap : MonoBehaviour
{
    /// <summary>
    /// Supplies player ranks through GetRank and owns the _c._goMove object shown while a move is
    /// pending.
    /// </summary>
    public GUIAgit _owner { get; private set; }

    public Camera _cam { get; private set; }
    private GameObject _pivotMap;
    private GameObject _pivotCharacter;
    private GameObject _pivotUI;

    /// <summary>
    /// Looked up three ways: by block, by player and by account_seq. Any block with an entry counts
    /// as occupied.
    /// </summary>
    public AgitBlockPlayerLink _link = new AgitBlockPlayerLink();
    private const int MAX_RANK = 3;

    /// <summary>
    /// Keyed by account_seq. ClearPlayers leaves it intact, so a player rebuilt by LoadDummyPlayers
    /// can return to the same free NORMAL block. ClearPlayer removes the entry.
    /// </summary>
    public Dictionary<long, Block_AgitPlayer> _dicSavedUserPos = new Dictionary<long, Block_AgitPlayer>();
    /// <summary>
    /// Shuffled once in Initialize, so this order, not hierarchy order, decides which free block
    /// GetEmptyBlock hands out.
    /// </summary>
    private List<Block_AgitPlayer> _lstBlock = new List<Block_AgitPlayer>();

    //==========================================================

    public static AgitMap Create(Transform trParent, string path)
    {
        GameObject prefab = ResourceManager.Load(path) as GameObject;
        GameObject mapObject = ResourceManager.Instantiate(prefab, trParent, -1, false);
        AgitMap comp = mapObject.AddComponent<AgitMap>();
        return comp;
    }

    //==========================================================
    private bool _initialized;

    /// <summary>
    /// The block scan and UI creation run once per component, guarded by _initialized. Later calls
    /// only replace the owner, reinitialise the labels and reset the move state. Those later steps
    /// are skipped if the map fails IsValidMap.
    /// </summary>
    public void Initialize(GUIAgit owner)
    {
        _owner = owner;

        if (_initialized == false)
        {
            this.transform.position = new Vector3(0, 10, 0);
            _pivotMap = util.Find(gameObject, "pivots/pivotMap");
            _pivotCharacter = util.Find(gameObject, "pivots/pivotCharacter");
            _pivotUI = util.Find(gameObject, "pivots/pivotUI");
            _cam = util.GetComponent<Camera>(gameObject, "Camera");

            _lstBlock.Clear();
            // Passing true includes inactive children, so disabled blocks are also indexed and
            // given labels.
            Block_AgitPlayer[] blocks = _pivotMap.GetComponentsInChildren<Block_AgitPlayer>(true);
            for (int i = 0; i < blocks.Length; ++i)
            {
                Block_AgitPlayer block = blocks[i];
                // The index is the pre-shuffle position. The label name uses it, so label names
                // follow hierarchy order.
                block.Initialize(this, i);
                // A label is created only for blocks without one. It sits under pivotUI at the
                // block's world position.
                if (block._ui == null)
                {
                    GameObject prefabUi = ResourceManager.Load("Prefab/GUI/Guild/ITEM_AGIT_BLOCK") as GameObject;
                    GameObject objectUi = ResourceManager.Instantiate(prefabUi, _pivotUI.transform, _pivotUI.layer, false);
                    objectUi.name = string.Format("ITEM_AGIT_BLOCK_{0}", block._index);
                    objectUi.transform.position = block.transform.position;
                    block._ui = util.GetOrAddComponent<ITEM_agit_block>(objectUi);
                }
                block._ui.Initialize();
                // Both colliders start off. SetMoveReadyState and RefreshCharacterColliders switch
                // them on later.
                block.SetColliderBlockActive(false);
                block.SetColliderCharacterActive(false);

                _lstBlock.Add(block);
            }

            Block_AgitObject[] agitObjects = _pivotMap.GetComponentsInChildren<Block_AgitObject>(true);
            foreach (var agitObject in agitObjects)
            {
                _lstAgitObject.Add(agitObject);
            }

            // The shuffle randomises which empty NORMAL block unranked players receive.
            _lstBlock.Shuffle();

            _initialized = true;
        }

        if (IsValidMap() == false)
        {
            MLog.LogError("Invalid Agit Map");
            return;
        }

        for (int i = 0; i < _lstBlock.Count; ++i)
        {
            _lstBlock[i]._ui.Initialize();
        }

        SetMoveReadyState(false);
        _moveState = MOVE_STATE.NONE;
    }

    /// <summary>
    /// Fails only when a RANKER type appears twice. For example, two RANKER_2 blocks return false
    /// at the second one. A map with no ranker blocks at all still passes.
    /// </summary>
    private bool IsValidMap()
    {
        bool hasRanker1 = false;
        bool hasRanker2 = false;
        bool hasRanker3 = false;
        for (int i = 0; i < _lstBlock.Count; ++i)
        {
            Block_AgitPlayer block = _lstBlock[i];
            if (block._type == Block_AgitPlayer.TYPE.RANKER_1)
            {
                if (hasRanker1)
                {
                    return false;
                }
                hasRanker1 = true;
            }
            if (block._type == Block_AgitPlayer.TYPE.RANKER_2)
            {
                if (hasRanker2)
                {
                    return false;
                }
                hasRanker2 = true;
            }
            if (block._type == Block_AgitPlayer.TYPE.RANKER_3)
            {
                if (hasRanker3)
                {
                    return false;
                }
                hasRanker3 = true;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the first NORMAL block with no linked player in shuffled order. Ranker blocks are
    /// never handed out here. It returns null when every NORMAL block is taken, and that player is
    /// then not placed.
    /// </summary>
    private Block_AgitPlayer GetEmptyBlock()
    {
        for (int i = 0; i < _lstBlock.Count; ++i)
        {
            Block_AgitPlayer block = _lstBlock[i];
            if (block._type != Block_AgitPlayer.TYPE.NORMAL)
            {
                continue;
            }
            if (_link.Get(block) == null)
            {
                return block;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first match. IsValidMap keeps ranker types unique. It returns null if the map
    /// lacks that type.
    /// </summary>
    private Block_AgitPlayer GetBlock(Block_AgitPlayer.TYPE type)
    {
        for (int i = 0; i < _lstBlock.Count; ++i)
        {
            Block_AgitPlayer block = _lstBlock[i];
            if (block._type == type)
            {
                return block;
            }
        }
        return null;
    }

    private List<Block_AgitObject> _lstAgitObject = new List<Block_AgitObject>();
    public void RefreshAgitObjects()
    {
        foreach (var item in _lstAgitObject)
        {
            item.Refresh();
        }
    }

    //==========================================================

    private List<AgitPlayer> _lstAgitPlayer = new List<AgitPlayer>();
    /// <summary>
    /// Adding the same account twice is ignored. The new player starts as a DUMMY and is not
    /// placed; RefreshPlayerPositions does that.
    /// </summary>
    public void LoadDummyPlayer(GuildUserInfo guildUserInfo)
    {
        if (_lstAgitPlayer.FindIndex(x => x._guildUserInfo.account_seq == guildUserInfo.account_seq) != -1)
        {
            return;
        }

        AgitPlayer agitPlayer = AgitPlayer.Create(_pivotCharacter.transform);
        agitPlayer.Initialize(this, guildUserInfo);
        _lstAgitPlayer.Add(agitPlayer);
    }

    /// <summary>
    /// A full rebuild that drops every player and link first. Only users whose IsOn() is true get a
    /// player. Character colliders are then enabled for occupied blocks.
    /// </summary>
    public void LoadDummyPlayers()
    {
        ClearPlayers();

        for (int i = 0; i < GuildManager.instance._lstGuildUserInfo.Count; ++i)
        {
            GuildUserInfo guildUserInfo = GuildManager.instance._lstGuildUserInfo[i];
            if (guildUserInfo.IsOn() == false)
            {
                continue;
            }
            LoadDummyPlayer(guildUserInfo);
        }

        RefreshPlayerPositions();
        RefreshCharacterColliders();
    }

    public void ClearPlayers()
    {
        for (int i = 0; i < _lstAgitPlayer.Count; ++i)
        {
            _lstAgitPlayer[i].Destory();
            _lstAgitPlayer[i] = null;
        }
        _lstAgitPlayer.Clear();
        _link.Clear();
    }

    /// <summary>
    /// Does nothing if the account has no player. Otherwise it clears that block's name label
    /// before unlinking, because the label would otherwise keep the nickname. It also forgets the
    /// saved position and destroys the object.
    /// </summary>
    public void ClearPlayer(long accountSeq)
    {
        int idx = _lstAgitPlayer.FindIndex(x => x._guildUserInfo.account_seq == accountSeq);
        if (idx == -1)
        {
            return;
        }
        var linkData = _link.Get(accountSeq);
        if (linkData != null)
        {
            linkData.block._ui.SetName(string.Empty, false);
        }

        AgitPlayer agitPlayer = _lstAgitPlayer[idx];
        _link.Remove(agitPlayer);
        _lstAgitPlayer.RemoveAt(idx);

        if (_dicSavedUserPos.ContainsKey(agitPlayer._guildUserInfo.account_seq))
        {
            _dicSavedUserPos.Remove(agitPlayer._guildUserInfo.account_seq);
        }

        agitPlayer.Destory();
        agitPlayer = null;
    }

    /// <summary>
    /// Ranks 1 to 3 always take their ranker block. Any other rank keeps its currently linked
    /// block, whatever its type. Otherwise it reuses the saved block if that block is still NORMAL
    /// and free, and falls back to GetEmptyBlock. For example, a rank 5 player whose saved block is
    /// now occupied gets the first empty block. If no block is found, nothing is linked and the
    /// player stays where it is.
    /// </summary>
    private void RefreshPlayerPosition(AgitPlayer player)
    {
        int rank = _owner.GetRank(player._guildUserInfo);
        Block_AgitPlayer block = null;
        if (rank == 1)
        {
            block = GetBlock(Block_AgitPlayer.TYPE.RANKER_1);
        }
        else if (rank == 2)
        {
            block = GetBlock(Block_AgitPlayer.TYPE.RANKER_2);
        }
        else if (rank == 3)
        {
            block = GetBlock(Block_AgitPlayer.TYPE.RANKER_3);
        }
        else
        {
            var libLookup = _link.Get(player._guildUserInfo.account_seq);
            if (libLookup == null)
            {
                Block_AgitPlayer blockPast;
                if (_dicSavedUserPos.TryGetValue(player._guildUserInfo.account_seq, out blockPast))
                {
                    if (blockPast._type == Block_AgitPlayer.TYPE.NORMAL)
                    {
                        var linkBlock = _link.Get(blockPast);
                        if (linkBlock == null)
                        {
                            block = blockPast;
                        }
                    }
                }
            }
            else
            {
                block = libLookup.block;
            }
            if (block == null)
            {
                block = GetEmptyBlock();
            }
        }

        if (block != null)
        {
            // The link and the saved position are updated together, so later lookups by block,
            // player or account agree.
            _link.AddOrUpdate(block, player);
            _dicSavedUserPos[player._guildUserInfo.account_seq] = block;
            MovePlayer(block, player);
        }
    }

    /// <summary>
    /// The block's y is copied into z, so a block at (2, 5, 0) puts the player at (2, 5, 5). The
    /// label shows the nickname and is flagged when the player is the local account.
    /// </summary>
    private void MovePlayer(Block_AgitPlayer block, AgitPlayer player)
    {
        Vector3 pos = block.transform.position;
        pos.z = block.transform.position.y;
        player.transform.position = pos;
        bool isMine = (player._guildUserInfo.account_seq == GameGlobal.Instance()._account_Seq);
        block._ui.SetName(player._guildUserInfo.nickname, isMine);
    }

    public void RefreshPlayerPositions()
    {
        for (int i = 0; i < _lstAgitPlayer.Count; ++i)
        {
            RefreshPlayerPosition(_lstAgitPlayer[i]);
        }
    }

    public AgitPlayer GetAgitPlayer(long accountSeq)
    {
        AgitPlayer agitPlayer = _lstAgitPlayer.Find(x => x._guildUserInfo.account_seq == accountSeq);
        return agitPlayer;
    }

    /// <summary>
    /// Returns the matching player (or null) whether or not anything loads. Nothing loads once the
    /// loaded count reaches the cap. Below the cap, an already loaded player is rebuilt, because
    /// LoadPrefab replaces its character.
    /// </summary>
    public AgitPlayer LoadPlayer(long accountSeq)
    {
        AgitPlayer player = _lstAgitPlayer.Find(x => x._guildUserInfo.account_seq == accountSeq);

        // 로드된 플레이어 수가 제한에 걸리면 로드하지 않는다
        int maxLoadedPlayer = GetMaxLoadedPlayerCount();
        int loadedPlayerCount = GetLoadedPlayerCount();
        if (loadedPlayerCount >= maxLoadedPlayer)
        {
            return player;
        }

        if (player != null)
        {
            player.LoadPrefab();
        }

        return player;
    }

    /// <summary>
    /// Loads one character per frame. The local account is loaded first, subject to the cap. Next
    /// come DUMMY players ranked 1 to MAX_RANK, without checking the cap. Finally the remaining
    /// DUMMY players load until the cap is reached. For example, with a cap of 10, after the local
    /// player and three rankers, six more are loaded.
    /// </summary>
    public System.Collections.IEnumerator Co_LoadPlayers()
    {
        LoadPlayer(GameGlobal.Instance()._account_Seq);

        for (int i = 0; i < _lstAgitPlayer.Count; ++i)
        {
            var player = _lstAgitPlayer[i];
            if (player._state != AgitPlayer.STATE.DUMMY)
            {
                continue;
            }
            int rank = _owner.GetRank(player._guildUserInfo);
            if (rank >= 1 && rank <= MAX_RANK)
            {
                player.LoadPrefab();
                yield return null;
            }
        }

        for (int i = 0; i < _lstAgitPlayer.Count; ++i)
        {
            var player = _lstAgitPlayer[i];
            if (player._state != AgitPlayer.STATE.DUMMY)
            {
                continue;
            }
            if (GetLoadedPlayerCount() >= GetMaxLoadedPlayerCount())
            {
                break;
            }
            
            player.LoadPrefab();
            yield return null;
        }
    }

    /// <summary>
    /// Turns a block's character collider on exactly when a player is linked to it.
    /// </summary>
    public void RefreshCharacterColliders()
    {
        for (int i = 0; i < _lstBlock.Count; ++i)
        {
            AgitBlockPlayerLink.Data linkData = _link.Get(_lstBlock[i]);
            _lstBlock[i].SetColliderCharacterActive(linkData != null);
        }
    }
    //==========================================================

    public void SetMoveReadyState(bool flag)
    {
        for (int i = 0; i < _lstBlock.Count; ++i)
        {
            Block_AgitPlayer block = _lstBlock[i];
            if (flag)
            {
                bool highlight = CanMoveToBlock(_clickedPlayer, block);
                block.SetHighlight(highlight);
                block.SetColliderBlockActive(highlight);
                block.SetColliderCharacterActive(false);
            }
            else
            {
                block.SetHighlight(false);
                block.SetColliderBlockActive(false);
            }
        }
        if (!flag)
        {
            RefreshCharacterColliders();
        }
    }

    /// <summary>
    /// Starting a drag cancels a pending long press so a scroll does not turn into a move. It does
    /// nothing once the map is already in MOVE.
    /// </summary>
    public void OnDragStartBlock()
    {
        if (_moveState == MOVE_STATE.MOVE)
        {
            return;
        }
        _moveState = MOVE_STATE.NONE;
        // StopCoroutine with a string stops only coroutines started by that name, which is why the
        // timer is started with the string form.
        StopCoroutine("Co_ProcessMoveState");
    }

    private enum MOVE_STATE
    {
        NONE,
        PRESS_CHARACTER,
        MOVE
    }

    private MOVE_STATE _moveState;
    private AgitPlayer _clickedPlayer;
    /// <summary>
    /// In NONE, pressing an occupied block starts the 0.3 second timer. In PRESS_CHARACTER,
    /// releasing on an occupied block before the timer ends counts as a tap and opens that
    /// account's USER_INFO popup. In MOVE, releasing on an empty block moves _clickedPlayer there.
    /// Every other combination is ignored.
    /// </summary>
    public void OnPressBlock(Block_AgitPlayer block, bool pressed)
    {
        MLog.Log(string.Format("OnPressBlock:{0}:{1}", _moveState, pressed));
        AgitBlockPlayerLink.Data lookupPlayer = _link.Get(block);
        bool hasLookupPlayer = (lookupPlayer != null);
        switch (_moveState)
        {
            case MOVE_STATE.NONE:
                if (pressed && hasLookupPlayer)
                {
                    _moveState = MOVE_STATE.PRESS_CHARACTER;
                    StopCoroutine("Co_ProcessMoveState");
                    StartCoroutine("Co_ProcessMoveState", lookupPlayer.player);
                }
                break;
            case MOVE_STATE.PRESS_CHARACTER:
                if (!pressed && hasLookupPlayer)
                {
                    _moveState = MOVE_STATE.NONE;
                    SetMoveReadyState(false);
                    StopCoroutine("Co_ProcessMoveState");
                    _owner._c._goMove.SetActive(false);

                    PopupInfo popupInfo = new PopupInfo();
                    popupInfo.popupType = PopupManager.POPUPTYPE.USER_INFO;
                    // The popup uses the player on the block released on, which may differ from
                    // the one pressed.
                    popupInfo.arg = lookupPlayer.player._guildUserInfo.account_seq;

                    PopupManager.Instance.ShowPopup(popupInfo);
                }
                break;
            case MOVE_STATE.MOVE:
                if (!pressed && !hasLookupPlayer)
                {
                    // The coroutine runs synchronously up to its first yield, so the link has
                    // already changed when SetMoveReadyState(false) rebuilds the colliders.
                    StartCoroutine(Co_MovePlayer(_clickedPlayer, block));
                    _moveState = MOVE_STATE.NONE;
                    SetMoveReadyState(false);
                    _owner._c._goMove.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Clears _clickedPlayer while waiting. After 0.3 seconds of frame time it enters MOVE with
    /// this player, shows _goMove and highlights the reachable blocks. OnDragStartBlock or a tap
    /// can stop it before then.
    /// </summary>
    private System.Collections.IEnumerator Co_ProcessMoveState(AgitPlayer player)
    {
        _clickedPlayer = null;
        float finishTime = 0.3f;
        float elapsed = 0f;
        while (elapsed < finishTime)
        {
            elapsed += Time.deltaTime;
            yield return null;
        }
        _moveState = MOVE_STATE.MOVE;
        _clickedPlayer = player;
        _owner._c._goMove.SetActive(true);
        SetMoveReadyState(true);
    }

    /// <summary>
    /// Ranker blocks accept only the matching rank, and every block must be unlinked. For example,
    /// a rank 2 player may use an empty RANKER_2 or NORMAL block but never RANKER_1. The player's
    /// own block is linked, so it is never a target.
    /// </summary>
    private bool CanMoveToBlock(AgitPlayer player, Block_AgitPlayer block)
    {
        if (player == null || block == null)
        {
            return false;
        }
        int playerRank = _owner.GetRank(player._guildUserInfo);
        if (block._type == Block_AgitPlayer.TYPE.RANKER_1 && playerRank != 1)
        {
            return false;
        }
        if (block._type == Block_AgitPlayer.TYPE.RANKER_2 && playerRank != 2)
        {
            return false;
        }
        if (block._type == Block_AgitPlayer.TYPE.RANKER_3 && playerRank != 3)
        {
            return false;
        }
        AgitBlockPlayerLink.Data linkPlayer = _link.Get(block);
        if (linkPlayer != null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// _isOnDirection rejects a second move while the warp animation plays. The target is
    /// re-checked because the map may have changed since it was highlighted. The old block's label
    /// is blanked before the player is relinked.
    /// </summary>
    private System.Collections.IEnumerator Co_MovePlayer(AgitPlayer player, Block_AgitPlayer block)
    {
        if (_isOnDirection)
        {
            yield break;
        }

        if (!CanMoveToBlock(player, block))
        {
            yield break;
        }
        _isOnDirection = true;

        var linkPlayer = _link.Get(player);
        linkPlayer.block._ui.SetName(string.Empty, false);

        _link.AddOrUpdate(block, player);
        _dicSavedUserPos[player._guildUserInfo.account_seq] = block;
        MovePlayer(block, player);
        RefreshCharacterColliders();

        player.StopAni();

        // Waits for warp_close to finish. Co_PlayAni then returns a loaded character to idle.
        yield return StartCoroutine(player.Co_PlayAni("warp_close"));

        _isOnDirection = false;
    }

    private bool _isOnDirection;

    private int GetLoadedPlayerCount()
    {
        int loadedPlayerCount = 0;
        for (int i = 0; i < _lstAgitPlayer.Count; ++i)
        {
            var player = _lstAgitPlayer[i];
            if (player._state != AgitPlayer.STATE.DUMMY)
            {
                loadedPlayerCount++;
            }
        }
        return loadedPlayerCount;
    }

    /// <summary>
    /// Reads GRAPHIC_HIGH from PlayerPrefs. A missing key (-1) gives the LOW define and 0 gives the
    /// MID define. Any other stored value, such as 1, gives 100.
    /// </summary>
    private int GetMaxLoadedPlayerCount()
    {
        int isHigh = PlayerPrefs.GetInt("GRAPHIC_HIGH", -1);
        if (isHigh == -1)
        {
            return DataManager.instance.GetUiDefineValue(UIDefine.TYPE.AGIT_MAX_PLAYER_LOW);
        }
        if (isHigh == 0)
        {
            return DataManager.instance.GetUiDefineValue(UIDefine.TYPE.AGIT_MAX_PLAYER_MID);
        }

        return 100;
    }
}
