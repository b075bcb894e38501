/*
 * Manages the players and board blocks of a match, plus assorted in-game presentation helpers.
 * Players sit in _players keyed by account sequence and blocks in _blocks keyed by block ID.
 * CreateBlocks must run after _regionMap is filled: its first pass builds every Block and its
 * second pass links neighbours, because linking needs all blocks to exist. Toll and betting-fee
 * helpers scale table tolls by block and room multipliers. GetCharAbilityValue adds event,
 * in-game, title, emblem and guild skin bonuses to a character's table stat. Coroutines briefly
 * highlight buff target blocks and render non-bankrupt nicknames into a shared texture.
 */
using System.Collections;
using System.Collections.Generic;
using static Define;
using UnityEngine;
using Random = UnityEngine.Random;


public partial class ingame_main : MonoBehaviour
{
    /// <summary>
    /// Enters the traced camera view at target size 3.6 and disables the toll labels, the toll
    /// toggle button and block info popups while the camera follows its target.
    /// </summary>
    public void TestZoom()
    {
        _cameraControl._traceTarget = true;
        _cameraControl._targetSize = 3.6f;
        ShowBlockTollUIByDice(false);
        UIBtnToggleTolls.isEnabled = false;
        IsEnablePopupBlockInfo = false;
    }

    /// <summary>
    /// Undoes TestZoom: stops tracing, runs the camera's ZommOut coroutine, clears the target and
    /// re-enables the toll UI and block popups.
    /// </summary>
    public void TestZoomIn()
    {
        _cameraControl._traceTarget = false;                
        StartCoroutine(_cameraControl.ZommOut());
        _cameraControl._targetObj = null;
        ShowBlockTollUIByDice(true);
        UIBtnToggleTolls.isEnabled = true;
        IsEnablePopupBlockInfo = true;
    }

    public void ShowResultStory(bool isWin, STORYMODE_INFO storymodeInfo)
    {
        StopAutoPlay(); //자동 진행 중이었다면 여기서 꺼준다.        
        _goBtnStoryExit.SetActive(false);

        // The win or lose prefab is chosen only by isWin; both are initialised the same way
        // through popup_result_story.Init.
        string resultPopupPath = isWin ? "Prefab/INGAME_RESULT_STORY_WIN" : "Prefab/INGAME_RESULT_STORY_LOSE";
        
        GameObject result = NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load<GameObject>(resultPopupPath));
        // The currently open popup is closed and the popup tracking is reset so the result popup
        // is not treated as sitting behind it.
        InGamePopupManager.CloseCurPopupForBattleResult();        
        InGamePopupManager.ResetCurPopup();
        
        popup_result_story resultStory = result.GetComponent<popup_result_story>();
        resultStory.Init(this, storymodeInfo, isWin);
    }

    public IEnumerator TarotSelectProcess(int tarotID)
    {
        yield return StartCoroutine(_skillCardOwnerHud.ProcessTarotUse(tarotID));
    }

    /// <summary>
    /// Highlights the listed blocks for 2.5 seconds: listed blocks rise 0.2 units and get the
    /// hologram effect, every other block is darkened, and then everything is restored.
    /// </summary>
    private IEnumerator ShowBuffSlotTargetBlock(List<int> blockList, bool isShowTarget)
    {
        // Exits without waiting when the list is empty or every entry is -1; [-1, -1] returns at
        // once, while [-1, 5] highlights block 5 only.
        if (blockList.Count <= 0)
            yield break;

        if (!blockList.Exists(x => x != -1))
            yield break;

        var iter = _blocks.GetEnumerator();

        while (iter.MoveNext())
        {            
            Block curBlock = iter.Current.Value;
            GameObject goBlock = GetRegion(curBlock.Id());

            if (goBlock != null)
            {
                if (blockList.Exists(x => x == curBlock.Id()))
                {
                    Vector3 pos = goBlock.transform.localPosition;
                    
                    buffEffect_control buffEffect = goBlock.GetComponent<buffEffect_control>();
                    if (buffEffect != null)
                        StartCoroutine(buffEffect.StartBuffEffect("Effect/Prefab/ingame/eff_Hologram_block", 0, true));


                    pos.y += 0.2f;
                    goBlock.transform.localPosition = pos;

                    // A listed block that was already dark is lit so it stands out against the
                    // darkened rest.
                    if (curBlock.IsDark)
                    {
                        ChangeObjectDark(goBlock, false);
                        curBlock.IsDark = false;
                    }
                }
                else if (!curBlock.IsDark)
                {
                    ChangeObjectDark(goBlock, true);
                    curBlock.IsDark = true;
                }
            }
        }

        yield return new WaitForSeconds(2.5f);

        // The second pass lowers listed blocks by the same 0.2 to return them to their start
        // height, and lights every dark block, including blocks that were dark before this call.
        iter = _blocks.GetEnumerator();
        while (iter.MoveNext())
        {
            Block curBlock = iter.Current.Value;
            GameObject goBlock = GetRegion(curBlock.Id());

            if (goBlock != null)
            {
                if (blockList.Exists(x => x == curBlock.Id()))
                {                    
                    Vector3 pos = goBlock.transform.localPosition;
                    pos.y -= 0.2f;                    
                    goBlock.transform.localPosition = pos;
                }

                if (curBlock.IsDark)
                {
                    ChangeObjectDark(goBlock, false);
                    curBlock.IsDark = false;
                }
            }
        }
    }

    /// <summary>
    /// 타일위 건물들 표시 on/off
    /// </summary>
    public void AllBuildingControl(bool isOn)
    {
        // Each region is searched for the building's main object at a fixed child path; regions
        // with no building there are skipped by the null check.
        var iter = _regionMap.GetEnumerator();
        while ( iter.MoveNext() )
        {
            var pair = iter.Current;
            GameObject block = pair.Value;

            GameObject go_main = util.Find(block, "block_ani/building_mount/INGAME_OBJECT_BUILDING(Clone)/main", true);
            if (go_main != null)
            {
                go_main.SetActive(isOn);
            }
        }
    }

    /// <summary>
    /// 타일위 건물들 플레이어에 따른 건물 효과 표시 on/off
    /// </summary>
    public void AllBuildingEffControl(bool isOn)
    {
        var iter = _regionMap.GetEnumerator();
        while ( iter.MoveNext() )
        {
            var pair = iter.Current;
            GameObject block = pair.Value;

            // Same walk as AllBuildingControl, but toggles the looping building effect object
            // instead of the building body.
            GameObject go_eff = util.Find(block, "block_ani/building_mount/INGAME_OBJECT_BUILDING(Clone)/eff_ghost_start_looping", true);
            if (go_eff != null)
            {
                go_eff.SetActive(isOn);
            }
        }
    }

    /// <summary>
    /// 타일 이름 컨트롤
    /// </summary>
    public void AllBlockNameControl(bool isOn)
    {
        var map_go_block = GameObject.Find("map_block");
        // Inactive children are included so that name sprites hidden by an earlier call can be
        // shown again.
        var sp_render_list = map_go_block.transform.GetComponentsInChildren<SpriteRenderer>(true);        
        
        //타일 이름
        foreach(var sp_render in sp_render_list) 
        {
            // Only sprites whose sprite name contains "tile00" are treated as tile names and
            // toggled.
            if (sp_render.sprite.name.Contains("tile00"))
                sp_render.gameObject.SetActive(isOn);
        }
    }
    
    /// <summary>
    /// Renders up to four nickname labels through the screenshot camera into a 256x256 render
    /// texture, copies the result into _textureNickName and turns pure black pixels transparent;
    /// without that camera the coroutine ends and the texture is not made.
    /// </summary>
    private IEnumerator PreMakeUserNickNameTexture()
    {
        var renderTextureCamera = util.GetComponent<Camera>(_uiRoot, "Camera_screenshot", false);
        if (renderTextureCamera == null)
        {
            yield break;
        }

        RenderTexture tempRenderTexture = new RenderTexture(
                256, 256, 0, RenderTextureFormat.ARGB32);
        tempRenderTexture.name = "NickNameRT";
        tempRenderTexture.filterMode = FilterMode.Point;
        if (!tempRenderTexture.Create())
        {
            yield break;
        }       
        renderTextureCamera.targetTexture = tempRenderTexture;        
        renderTextureCamera.gameObject.SetActive(true);

        UILabel[] userNickNames = new UILabel[ 4 ];
        userNickNames[0] = util.GetComponent<UILabel>(_uiRoot, "Camera_screenshot/Anchor/Grid/label_01", false);
        userNickNames[1] = util.GetComponent<UILabel>(_uiRoot, "Camera_screenshot/Anchor/Grid/label_02", false);
        userNickNames[2] = util.GetComponent<UILabel>(_uiRoot, "Camera_screenshot/Anchor/Grid/label_03", false);
        userNickNames[3] = util.GetComponent<UILabel>(_uiRoot, "Camera_screenshot/Anchor/Grid/label_04", false);

        // Labels are filled in dictionary enumeration order, skipping bankrupt players, so label i
        // holds the i-th player still in the game.
        int userIndex = 0;
        var iter = GetPlayers().Values.GetEnumerator();
        while (iter.MoveNext())
        {
            Player player = iter.Current;
            if (player.Bankruptcy)
                continue;
            
            userNickNames[userIndex].text = player.NickName();
            userIndex++;
        }

        // Waiting for the end of the frame lets the camera draw the updated labels into its target
        // texture before any pixels are read.
        yield return new WaitForEndOfFrame();

        // With a target texture set, the camera's pixel size matches that texture, so this is
        // 256x256.
        _textureNickName = new Texture2D( renderTextureCamera.pixelWidth, renderTextureCamera.pixelHeight,
                                            TextureFormat.RGBA32, false, false );
        _textureNickName.name = "NickNameTex2D";
        _textureNickName.filterMode = FilterMode.Point;
        _textureNickName.wrapMode = TextureWrapMode.Clamp;

        yield return new WaitForEndOfFrame();
        
        if (renderTextureCamera.targetTexture != null)
        {
            // ReadPixels reads from RenderTexture.active, so the previous active texture is saved
            // here and restored after the copy.
            RenderTexture saveActive = RenderTexture.active;
            RenderTexture renderTexture = renderTextureCamera.targetTexture;
            RenderTexture.active = renderTexture;
            _textureNickName.ReadPixels(new Rect(0, 0, renderTextureCamera.pixelWidth, renderTextureCamera.pixelHeight), 0, 0);

            Color[] colors = _textureNickName.GetPixels();
            for (int i = 0; i < colors.Length; ++i)
            {
                // A pixel whose red, green and blue are all at or below float.Epsilon becomes
                // fully transparent: (0,0,0,1) turns into (0,0,0,0), while (0.01,0,0,1) is kept.
                if (colors[i].r <= float.Epsilon && colors[i].g <= float.Epsilon && colors[i].b <= float.Epsilon)
                {
                    colors[i] = Color.clear;
                }
            }
            _textureNickName.SetPixels(colors);
            _textureNickName.Apply();

            RenderTexture.active = saveActive;            
        }

        yield return new WaitForEndOfFrame();

        //Camera 초기화
        renderTextureCamera.targetTexture = null;
        tempRenderTexture.Release();
        tempRenderTexture = null;
        
        renderTextureCamera.gameObject.SetActive(false);
    }

    private void PlayConcertMapEffect(string aniName)
    {
        // The effect object is spawned once and kept in _goConcertEffect, so later calls only play
        // an animation on it.
        if (_goConcertEffect == null)
            _goConcertEffect = NGUITools.AddChild( ParticleEffectRoot, ResourceManager.Load<GameObject>( "Effect/Prefab/map/eff_idolsocer_concert_center" ) );

        //재실행 문제가 발생해서 스폰되어있는 개체 애니 실행 방식으로 변경
        if (_goConcertEffect != null)
        {
            Animation anim = _goConcertEffect.GetComponent<Animation>();
            if (anim != null)
            {
                anim.Play(aniName);
            }
        }
    }

    public void CloseToast()
    {
        // Stopping by name affects only a coShowCommonToast that was started through the string
        // overload of StartCoroutine.
        StopCoroutine("coShowCommonToast");
        if (_goMapAbilityToastPopup != null)
        {
            _goMapAbilityToastPopup.SetActive(false);
        }

        if (_goCommonToastPopup != null)
        {
            _goCommonToastPopup.SetActive(false);
        }
    }

    #region 캐릭터 도색

    /// <summary>
    /// Maps a player slot 0 to 3 to a paint shader name; team mode uses red, pink, blue and sky
    /// blue instead of red, blue, green and yellow, and any other index returns an empty string.
    /// </summary>
    public string GetPaintMaterial(int index, bool isTeam = false)
    {
        if (!isTeam)
        {
            if (index == 0)
                return "paint_shader_red";
            else if (index == 1)
                return "paint_shader_blue";
            else if (index == 2)
                return "paint_shader_green";
            else if (index == 3)
                return "paint_shader_yellow";
        }
        else
        {
            if (index == 0)
                return "paint_shader_red";
            else if (index == 1)
                return "paint_shader_pink";
            else if (index == 2)
                return "paint_shader_blue";
            else if (index == 3)
                return "paint_shader_skyblue";
        }

        return string.Empty;
    }

    #endregion

    #region 플레이어 관련

    /// <summary>
    /// Returns the live dictionary itself, so changes made by callers change the match's player
    /// set.
    /// </summary>
    public Dictionary<long, Player> GetPlayers() { return _players; }

    public Player GetPlayer(long playerID)
    {
        if (_players.ContainsKey(playerID))
            return _players[playerID];
        return null;
    }

    /// <summary>
    /// Builds a Player from the user's info blocks and registers it under its account sequence;
    /// Dictionary.Add throws if that account is already registered.
    /// </summary>
    private Player CreatePlayer(GameUser user)
    {
        var player = new Player();
        player.Init(this, user._userInfo, user._playInfo, user._equipInfo, user._gameRecordInfo);
        _players.Add(user._userInfo.accountSeq, player);
        return player;
    }

    /// <summary>
    /// A player always counts as on their own team; two different players match only in a team play
    /// type, when both are registered and their TeamType values are equal.
    /// </summary>
    public bool IsSameTeam(long player1, long player2)
    {
        if (player1 == player2)
            return true;

        if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType)== true &&
            _players.ContainsKey(player1) && _players.ContainsKey(player2) &&
            _players[player1].TeamType == _players[player2].TeamType)
            return true;

        return false;
    }

    #endregion

    #region 블럭 관련

    /// <summary>
    /// The first pass creates one Block per region and the second pass links them, since a block's
    /// next, previous and by neighbours must already exist in _blocks.
    /// </summary>
    private void CreateBlocks()
    {
        var iter = _regionMap.Values.GetEnumerator();
        while (iter.MoveNext())
        {
            GameObject stepperBlock = iter.Current;
            var link = stepperBlock.GetComponent<block_link>();
            // Six toll grades are copied from the toll table for deal and resort blocks; any other
            // block keeps all zeros, blockPrice stays 0 and group stays -1 unless the block is a
            // deal block.
            var tollData = new long[6];
            long blockPrice = 0;
            int group = -1;
            if (stepperBlock.GetComponent<block_deal>())
            {
                var block = DataManager.instance.GetBlockTollInfo(stepperBlock.GetComponent<block_deal>()._tollID);
                for (int i = 0; i < 6; ++i)
                {
                    tollData[i] = block.tolls[i];
                }
                group = stepperBlock.GetComponent<block_deal>()._group;
            }
            else if (stepperBlock.GetComponent<block_resort>())
            {
                var block = DataManager.instance.GetBlockTollInfo(stepperBlock.GetComponent<block_resort>()._tollID);
                for (int i = 0; i < 6; ++i)
                {
                    tollData[i] = block.tolls[i];
                }
            }
            int id = link.GetBlockID();

            Block block2 = new Block();
            block2.Init(this, id, link.blockType, tollData, blockPrice, group);
            // Ownership and building events raised by the block are routed to _blockControl so the
            // board visuals follow the block state.
            block2.msgGetBuilding += _blockControl.OnGetBuilding;
            block2.msgUpgradeBuilding += _blockControl.OnUpgradeBuilding;
            block2.msgGetResort += _blockControl.OnGetResort;
            block2.msgUpgradeResort += _blockControl.OnUpgradeResort;
            block2.msgClearOwner += _blockControl.OnClearOwner;
            // Dictionary.Add throws if two regions report the same block ID.
            _blocks.Add(id, block2);
        }

        iter = _regionMap.Values.GetEnumerator();
        while (iter.MoveNext())
        {
            GameObject stepperBlock = iter.Current;
            // Next and Prev are used without null checks, so every region must have both; the By
            // link is optional and leaves byBlock null when absent.
            GameObject end = stepperBlock.GetComponent<block_link>().Next();
            GameObject start = stepperBlock.GetComponent<block_link>().Prev();
            GameObject by = stepperBlock.GetComponent<block_link>().By();
            Block currentBlock = GetBlock(stepperBlock.GetComponent<block_link>().GetBlockID());
            Block nextBlock = GetBlock(end.GetComponent<block_link>().GetBlockID());
            Block prevBlock = GetBlock(start.GetComponent<block_link>().GetBlockID());
            Block byBlock = null;
            if (by)
                byBlock = GetBlock(by.GetComponent<block_link>().GetBlockID());
            currentBlock.SetLink(nextBlock, prevBlock, byBlock);
        }
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for an unknown ID, unlike the type lookup below,
    /// which returns null.
    /// </summary>
    public Block GetBlock(int id) { return _blocks[id]; }
    /// <summary>
    /// Returns the first block of the given type in dictionary enumeration order, or null when the
    /// board has none.
    /// </summary>
    public Block GetBlock(Block.Type type)
    {
        var iter = _blocks.GetEnumerator();
        while (iter.MoveNext())
        {
            var pair = iter.Current;
            Block block = pair.Value;
            if (block.BlockType() == type)
                return block;
        }

        return null;
    }

    public Dictionary<int, Block> GetBlocks() { return _blocks; }

    //타입 별 좋은 블록들 강조
    public bool IsGoodBlock(Block.Type type)
    {
        // For map ability IDs 8, 9 and 10 no block type is marked as good.
        if (_mapLogicInfo.mapAbilityID == 8 || _mapLogicInfo.mapAbilityID == 10 || _mapLogicInfo.mapAbilityID == 9)
            return false;

        if (type == Block.Type.BT_GOOD_CROSS
            || type == Block.Type.BT_GET_ACQUIRING
            || type == Block.Type.BT_GET_BLOCK
            || type == Block.Type.BT_LOTTO
            || type == Block.Type.BT_GO_START
            || type == Block.Type.BT_GUN_SALUTE
            || type == Block.Type.BT_ROBBERY
            || type == Block.Type.BT_GO_TAROT
            || type == Block.Type.BT_GO_SPECIAL_BLOCK)
            return true;

        return false;
    }

    //타입 별 나쁜 블록들 강조
    public bool IsBadBlock(Block.Type type)
    {
        // Boards without any BT_BAD_CROSS block never mark bad blocks; this check scans all blocks
        // on every call.
        if (GetBlock(Block.Type.BT_BAD_CROSS) == null)
            return false;
        if (_mapLogicInfo.mapAbilityID == 8 || _mapLogicInfo.mapAbilityID == 10 || _mapLogicInfo.mapAbilityID == 9)
            return false;

        if (type == Block.Type.BT_BAD_CROSS
            || type == Block.Type.BT_GO_TAX
            || type == Block.Type.BT_DONATE_BLOCK
            || type == Block.Type.BT_TORNADO
            || type == Block.Type.BT_PANDORA_BOX)
            return true;

        return false;
    }

    /// <summary>
    /// Starts from the character table value for its grade and level; a missing value (-1) becomes
    /// 0 and a zero value skips every bonus, because all bonuses are added only while the value is
    /// positive.
    /// </summary>
    public int GetCharAbilityValue(long playerID, ABILITY_TYPE aType, bool checkPlayerAbilityBuff = true)
    {
        var player = GetPlayInfo(playerID);
        if (player == null)
            return 0;

        var playerChar = player.EquipInfo.character;
        int level = Character.ExpToLevel(playerChar.iteminfo_char_ID, (CHARACTER_GRADE_TYPE)playerChar.grade,
                                            playerChar.exp);

        var value = DataManager.instance.GetCharacterAbilityValue(aType, playerChar.grade, level, playerChar.iteminfo_char_ID);
        // For example, a table value of 5 with an event stat buff of 1 becomes 6 before the
        // in-game, title, emblem and guild skin bonuses are added.
        if (value == -1)
            value = 0;
        else if (value > 0)
        {
            var statBuff = DataManager.instance.GetCharacterEventStatBuff(playerChar.iteminfo_char_ID,
                GameGlobal.Instance().RoomInfo.roomStartTime);
            value += statBuff;
        }

        if (value > 0)
        {
            if (checkPlayerAbilityBuff)
            {
                // Requires the player to be in _players; the indexer throws otherwise, even though
                // GetPlayInfo found the player.
                var ingamePlayer = GetPlayers()[playerID];
                if (ingamePlayer.AbilityBuffType == (int)aType)
                    value += ingamePlayer.AbilityBuffValue;
            }

            #region 칭호 효과
            
            if (0 < player.EquipInfo.titleID)
            {
                CHARACTER_TITLE_DETAIL_INFO titleInfo =
                                DataManager.instance.GetCharacterTitleInfo(player.EquipInfo.titleID);
                // Each of the three title slots adds its value when it targets this stat or all
                // stats and its condition holds: always, only in guild matches, or only in team
                // play types.
                for (int j = 0; j < 3; ++j)
                {
                    //타입이 보정하는 타입이고 조건이 맞을 경우	
                    if ((titleInfo.titleAbilityInfo[j].abilityType == (int)aType
                        || titleInfo.titleAbilityInfo[j].abilityType == (int)ABILITY_TYPE.ABILITY_ALL_CHAR_STAT)
                        && (titleInfo.titleAbilityInfo[j].abilityCondition == (int)TITLE_ABILITY_CONDITION.TAC_NORMAL
                            || (titleInfo.titleAbilityInfo[j].abilityCondition ==
                                (int)TITLE_ABILITY_CONDITION.TAC_GUILD &&
                                PlayTypeHelper.Instance().IsGuildMatch((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
                            || (titleInfo.titleAbilityInfo[j].abilityCondition ==
                                (int)TITLE_ABILITY_CONDITION.TAC_MULTI_TEAM &&
                                PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
                           ))
                    {
                        value += titleInfo.titleAbilityInfo[j].abilityValue;
                    }
                }
            }            
            
            #endregion

            #region 길드 스킨 효과

            for (int j = 0; j < player.EquipInfo.userGuildShop.Length; ++j)
            {
                // 상점 보유 여부
                if (player.EquipInfo.userGuildShop[j] == null || player.EquipInfo.userGuildShop[j].level == 0)
                    continue;
            }
            
            #endregion
            
            #region 길드 엠블렘 효과            

            // Emblem slots are checked in order and only the first matching emblem adds its value.
            for (int j = 0; j < 5; ++j)
            {
                //엠블렘을 하나씩 찾으면서 조건에 맞는 상품이 있으면 추가해준다.
                if (0 < player.EquipInfo.guildEmblemID[j])
                {                    
                    GUILD_EMBLEM_BUFF_INFO emblemBuffInfo =
                        DataManager.instance.GetGuildEmblemBuffInfo(player.EquipInfo.guildEmblemLevel,
                                                                    player.EquipInfo.guildEmblemID[j]);                    
                    //타입이 보정하는 타입이고 조건이 맞을 경우
                    if ((emblemBuffInfo.abilityType == (int)aType || emblemBuffInfo.abilityType == (int)ABILITY_TYPE.ABILITY_ALL_CHAR_STAT) &&
                        (emblemBuffInfo.abilityCondition == (int)GUILD_EMBLEM_BUFF_CONDITION.BASIC
                         || (emblemBuffInfo.abilityCondition == (int)GUILD_EMBLEM_BUFF_CONDITION.RANK_MATCH &&
                             PlayTypeHelper.Instance().IsGuildMatch((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
                         || (emblemBuffInfo.abilityCondition == (int)GUILD_EMBLEM_BUFF_CONDITION.TEAM_RANK_MATCH &&
                             PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
                        ))
                    {
                        value += emblemBuffInfo.abilityValue;
                        break; //하나만 먹히도록 
                    }
                }
            }
            
            //길드 스킨 효과
            PlayTypeHelper.PlayTypeCategory tg = PlayTypeHelper.Instance().GetPlayTypeCategory((PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType, false);
            // The guild skin bonus is added only when the play type category has a guild type and
            // the player's guild has a skin.
            if(tg != null && tg.guildType != PlayTypeHelper.PlayTypeCategory.GuildType.None && 0 < player.GuildInfo.guildSkinID)
            {
                int iBankerBonus = DataManager.instance.GetGuildSkinAbilityValue(player.GuildInfo.guildSkinID, (int)ABILITY_TYPE.ABILITY_GUILD_SKIN_INCREASE_ALL_CHAR_STAT);

                value += iBankerBonus;
            }


            #endregion
        }        

        return value;
    }

    public int GetOwnedBlockCount(long playerID)
    {
        // A bankrupt player counts as owning nothing, whatever Owner values remain on blocks; an
        // unknown ID throws.
        if (GetPlayers()[playerID].Bankruptcy)
            return 0;

        int count = 0;
        var iter = _blocks.GetEnumerator();
        while (iter.MoveNext())
        {
            var pair = iter.Current;
            Block block = pair.Value;
            if (block.Owner == playerID)
                ++count;
        }
        
        return count;
    }

    public long GetBlockToll(Block block, int grade)
    {
        // The table toll is multiplied by the block multiplier and the room multiplier, with one
        // 0.01 factor: toll 1000, block multiplier 2 and room multiplier 150 give 1000 × 2 × 150 ×
        // 0.01 = 3000 before money rounding.
        long origin = block.GetToll(grade);
        origin = util.GetMoneyFromDoubleType((origin * block.GetMultiplyValue() * GameGlobal.Instance().RoomInfo.multiplyValue * 0.01));
        return origin;
    }

    public long GetBlockCurrentToll(Block block)
    {
        int grade = block.Grade();
        // Grade 0 means nothing is built, so no toll is charged; a grade above MaxGrade also
        // returns 0.
        if (grade == 0 || grade > block.MaxGrade())
            return 0;

        return GetBlockToll(block, grade);
    }

    /// <summary>
    /// bettingStep is 1-based; step 1 reads bettingPrice[0]. A max-grade toll of 2000 with room
    /// multiplier 100 gives 2000, and a betting price of 50 makes the fee 1000.
    /// </summary>
    public long GetBettingFee(Block block, int bettingStep)
    {
        // With the dummy server a fixed fee of 10000000 is returned without reading any tables.
        if (UseDummyServer)
            return 10000000;

        double cost = block.GetToll(block.MaxGrade()) * GameGlobal.Instance().RoomInfo.multiplyValue * 0.01;
        cost = cost * _channelGradeInfo.bettingPrice[bettingStep-1] *0.01;
        return util.GetMoneyFromDoubleType(cost);
    }

    #endregion

    #region 기타

    private void ShowItemAlertByBlockBuff(long playerId, string alertName)
    {
        var charAlert = GetCharAlert(playerId);
        // The alert is shown unless the first alert slot already shows an active alert with the
        // same name, so repeated buffs do not restart it.
        if (charAlert.CurAlerts[0] == null || charAlert.CurAlerts[0].name != alertName ||
            !charAlert.CurAlerts[0].activeInHierarchy)
        {
            charAlert.OnShowItemAlert(alertName, 0);
        }
    }

    #endregion
}
