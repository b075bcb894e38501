/*
 * Fills an in-game popup that describes one board block. It shows either the block's name, tolls
 * per grade and buff icons, or a text and image for special, random, gold cow and mini-battle
 * blocks, plus charm, concert and colorful-monopoly overlays on top. Init runs once: it caches the
 * child boards and writes the labels that depend only on the map, such as the map ability effect
 * rows and the gold cow rewards. Show stores the block, hides every board, runs the three overlay
 * fillers and then exactly one board filler chosen by the block's type. The overlay fillers leave
 * state behind in panel visibility and in the _isColorfulInfo and _isDefaultActive flags, and
 * FillBlockTollInfo reads that state, so this order is required. The two colorful buttons switch
 * the city and resort boards between their grade rows and the colorful chain options.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IngameBlock = ingame_main.Block;

/// <summary>
/// Overrides Init and Close from popup_base and reaches the game through _main, which is not
/// declared in this class.
/// </summary>
public class popup_block_info : popup_base
{
    /// <summary>
    /// The block being described. Show(true) sets it, and every Fill method and overlay filler
    /// calls its methods directly, so none of them may run before it is set.
    /// </summary>
    private IngameBlock _block;
    private GameObject _normalBackBoard;
    private GameObject _cityBlockBoard;
    /// <summary>
    /// Holds the treasure island board on MAT_SPECIAL maps and the regular resort board on all
    /// other maps. Init picks one and hides the other, so later code only ever touches the chosen
    /// one.
    /// </summary>
    private GameObject _resortBlockBoard;
    private GameObject _specialBlockBoard;
    private GameObject _goldCowBlockBoard;
    private GameObject _miniBattleBlockBoard;
    /// <summary>
    /// Looked up again on each FillColorfulInfo call. The two colorful button handlers dereference
    /// it, so they rely on FillColorfulInfo having run at least once.
    /// </summary>
    private GameObject _colorfulBlockInfoObj;
    /// <summary>
    /// Becomes true when the shown block carries a colorful monopoly buff, and FillBlockTollInfo
    /// then keeps text_explanation hidden. It is set back to false only when a later block has a
    /// buff control without that buff.
    /// </summary>
    private bool _isColorfulInfo = false;
    /// <summary>
    /// Controls whether the grade rows, the line and the toll increase label of the toll boards are
    /// visible. OnButton_btn_colorBuff clears it, OnButton_btn_blockinfo sets it, and
    /// FillBlockTollInfo applies it to each row it draws.
    /// </summary>
    private bool _isDefaultActive = true;

    /// <summary>
    /// Caches the boards by path under main, chooses the resort board for this map and writes every
    /// label that does not depend on which block is shown. It must run before any Show call.
    /// </summary>
    public override void Init(ingame_main main, CallBackFunc func = null)
    {
        base.Init(main, func);

        _normalBackBoard = util.Find(gameObject, "main/back");
        // The back board starts visible. Show can hide it only on MAT_SPECIAL maps, and only for
        // resort blocks.
        _normalBackBoard.SetActive(true);

        _cityBlockBoard = util.Find(gameObject, "main/normal_block");
        _specialBlockBoard = util.Find(gameObject, "main/special_block");
        _goldCowBlockBoard = util.Find(gameObject, "main/gold_cow_block");
        _miniBattleBlockBoard = util.Find(gameObject, "main/minibattle_block");

        // On MAT_SPECIAL maps the treasure island board takes the place of the resort board, and
        // its effect rows are filled here from the map ability list.
        if (main.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_SPECIAL)
        {
            // 2018.8 여름 시즌 맵 특수 블록 변경
            _resortBlockBoard = util.Find(gameObject, "main/treasure_island_block");
            util.Find(gameObject, "main/resort_block").SetActive(false);

            // Entry i of the list fills row "x{i}", so the board needs one row per entry, numbered
            // from x0 upward.
            List<MAP_ABILITY_INFO> curAbilityInfoList = DataManager.instance.GetMapAbilityInfoList(_main.MapLogicInfo.mapAbilityID);
            for (int i = 0; i < curAbilityInfoList.Count; i++)
            {
                GameObject content = util.Find(_resortBlockBoard, string.Format("block_info/effect_info/x{0}", i));
                // The required count comes from conditionValue1 in solo play and from
                // conditionValue2 when the room's play type is a team type.
                int needValue = curAbilityInfoList[i].conditionValue1;
                if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) == true) {
                    needValue = curAbilityInfoList[i].conditionValue2;
                }

                GameObject contentOn = util.Find(content, "on");
                util.Find(contentOn, "name").GetComponent<UILabel>().text = StringManager.Instance().GetString(curAbilityInfoList[i].nameIndex);
                util.Find(contentOn, "icon").GetComponent<UITexture>().mainTexture = ResourceManager.Load(string.Format("Sprite{0}", curAbilityInfoList[i].iconName)) as Texture;

                // The last entry uses map2_special5_desc and every earlier entry uses
                // map2_special4_desc, with needValue as the argument. For example, with three
                // entries rows x0 and x1 take special4 and row x2 takes special5.
                if(i == curAbilityInfoList.Count - 1)
                    util.Find(contentOn, "num").GetComponent<UILabel>().text = string.Format(StringManager.Instance().GetString("map2_special5_desc"), needValue);
                else 
                    util.Find(contentOn, "num").GetComponent<UILabel>().text = string.Format(StringManager.Instance().GetString("map2_special4_desc"), needValue);

                // The description stays empty for buff types the switch does not list, so such
                // rows show a blank text.
                string desc = string.Empty;
                // args[0] of the first script picks the buff type, and the later args fill the
                // description. It is converted with Convert.ToInt32, so the script arg must be
                // numeric.
                switch((MAP_ABILTIY_BUFF_TYPE)System.Convert.ToInt32(curAbilityInfoList[i].scriptList[0].args[0]))
                {
                    case MAP_ABILTIY_BUFF_TYPE.MABT_GET_EMPTY_CITY:
                        desc = string.Format(StringManager.Instance().GetString(curAbilityInfoList[i].descIndex), curAbilityInfoList[i].scriptList[0].args[1]);
                        break;
                    case MAP_ABILTIY_BUFF_TYPE.MABT_ALL_ENEMY_CURSE:
                        // args[2] fills placeholder {0} and args[1] fills placeholder {1}, the
                        // reverse of their order in the script.
                        desc = string.Format(StringManager.Instance().GetString(curAbilityInfoList[i].descIndex), curAbilityInfoList[i].scriptList[0].args[2], curAbilityInfoList[i].scriptList[0].args[1]);
                        break;
                    case MAP_ABILTIY_BUFF_TYPE.MABT_RANDOM_ENMEY_MOVE_MY_BLOCK:
                        desc = StringManager.Instance().GetString(curAbilityInfoList[i].descIndex);
                        break;
                }

                util.Find(contentOn, "desc").GetComponent<UILabel>().text = desc;
            }
        }
        else
        {
            // All other maps keep the regular resort board and hide the treasure island board.
            _resortBlockBoard = util.Find(gameObject, "main/resort_block");
            util.Find(gameObject, "main/treasure_island_block").SetActive(false);
        }

        // Rows 1x to 4x read goldCowReward[0] to [3], so the map data needs at least four rewards.
        // The labels are written only here, and FillGoldCowBlockInfo only switches which child of
        // each row is visible.
        for (int i = 1; i < 5; ++i)
        {
            GameObject go = _goldCowBlockBoard.transform.Find(string.Format("{0}x", i)).gameObject;

            string countText = string.Empty;
            double reward = _main.MapLogicInfo.goldCowReward[i - 1];
            // The gold cow day buff adds 1 to every displayed reward, so a reward of 1.5 is shown
            // as 2.5.
            if(GameGlobal.Instance().RoomInfo.dayBuffIndex == (int)Define.DAY_BUFF_EVENT.DAY_BUFF_GOLD_COW)
                reward += 1;

            // Only the first decimal digit decides the format. A reward of 2.0 gives 20 % 10 = 0
            // and uses gold_cow_text; 1.5 gives 15 % 10 = 5 and uses gold_cow_text2. A reward of
            // 2.05 truncates to 20 and is treated as a whole number.
            if((int)(reward * 10) % 10 == 0)
                countText = string.Format(StringManager.Instance().GetString("gold_cow_text"), reward);
            else 
                countText = string.Format(StringManager.Instance().GetString("gold_cow_text2"), reward);

            // 문장길이가 다르니까 놔둬본다
            util.Find(go, "none/text_money").GetComponent<UILabel>().text = countText;
            // The same text is written into each state child, so the value shows whichever of
            // none, select or normal is currently visible.
            util.Find(go, "select/text_money").GetComponent<UILabel>().text = countText;
            // Row 4 has no normal label written, matching FillGoldCowBlockInfo, which never
            // toggles that child of row 4.
            if(i != 4)
                util.Find(go, "normal/text_money").GetComponent<UILabel>().text = countText;
        }

    }

    /// <summary>
    /// Show(true) requires a block and rebuilds the whole popup for it. Show(false) deactivates the
    /// popup at once, without the out animation that Close plays.
    /// </summary>
    public void Show(bool bShow, IngameBlock block = null)
    {
        // Registers the "Ok" back-button event on every call, including Show(false).
        BackButtonController.instance.AddComponentEvent(this, "Ok");
        // The flag on main follows the requested visibility and is set before any of the filling
        // below.
        _main.IsShowBlockInfoPopup = bShow;

        if (bShow == true)
        {
            // The block must be non-null here, because the fillers below call its methods without
            // a check.
            _block = block;
            gameObject.SetActive(true);
            // Every board is hidden first, so that only the board the chosen filler turns on stays
            // visible from any earlier show.
            _cityBlockBoard.SetActive(false);
            _resortBlockBoard.SetActive(false);
            _specialBlockBoard.SetActive(false);
            _goldCowBlockBoard.SetActive(false);
            _miniBattleBlockBoard.SetActive(false);

            // On MAT_SPECIAL maps the back board is hidden for resort blocks and shown for all
            // others. On other maps it stays as Init left it.
            if(_main.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_SPECIAL)
                _normalBackBoard.SetActive(_block.BlockType() != IngameBlock.Type.BT_RESORT);

            // These overlay fillers must run before the board fillers. FillBlockTollInfo reads
            // whether the charm and concert panels are active. FillColorfulInfo sets
            // _isColorfulInfo and, through OnButton_btn_colorBuff, clears _isDefaultActive.
            FillCharmInfo();
            FillConcertTicketInfo();
            FillColorfulInfo();

            // Random blocks are recognised by their origin type and get the random text whatever
            // their current type is. All other blocks dispatch on their current type, and every
            // unlisted type goes to the special board.
            if (_block.BlockOriginType() == IngameBlock.Type.BT_RANDOM)
                FillRandomBlockInfo();
            else
            {
                switch (_block.BlockType())
                {
                    case IngameBlock.Type.BT_DEAL:
                        FillCityBlockInfo();
                        break;
                    case IngameBlock.Type.BT_RESORT:
                        FillResortBlockInfo();
                        break;
                    case IngameBlock.Type.BT_GOLD_COW:
                        FillGoldCowBlockInfo();
                        break;
                    case IngameBlock.Type.BT_MINI_BATTLE:
                        FillMiniBattleBlockInfo();
                        break;
                    default:
                        FillSpecialBlockInfo();
                        break;
                }    
            }

            // GetClip returns null when the clip is missing, and that tests false, so the
            // in-animation plays only if the clip exists.
            if (gameObject.GetComponent<Animation>().GetClip("common_popup_in"))
                gameObject.GetComponent<Animation>().Play("common_popup_in");            
        }
        else
        {
            // This hides the popup immediately; the animated path is Close.
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Waits for common_popup_out to finish before deactivating, so the out animation is seen in
    /// full.
    /// </summary>
    protected override IEnumerator Close(bool need)
    {
        yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "common_popup_out"));

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Places one buff icon in a horizontal row. idx is incremented first, so it becomes this
    /// icon's 1-based slot, and the caller's counter advances through the ref parameter. isOddNum
    /// picks a centred layout or a half-step layout.
    /// </summary>
    private void SetBuffIcon(GameObject goIcon, String spriteName, bool isOddNum, ref int idx)
    {
        goIcon.SetActive(true);
        goIcon.GetComponent<UISprite>().spriteName = spriteName;
        
        idx++;

        Vector3 pos = new Vector3(0f, 0f, 0f);
        
        // 옆으로 늘리는 코드
        if (isOddNum)
        {
            // 홀수 이면 중간에서 시작
            if (idx % 2 == 1)
            {
                // With an odd total, slot 1 is placed at the centre and later slots alternate left
                // and right, 57 apart. Slot 2 goes to -57, slot 3 to 57, slot 4 to -114 and slot 5
                // to 114.
                pos.x = (idx / 2) * 57f;
            }
            else
            {
                pos.x = (idx / 2) * (-57f);
            }
        }
        else
        {
            if (idx % 2 == 1)
            {
                // With an even total, odd slots go left of the centre, offset by half a step. Slot
                // 1 goes to -28.5 and slot 3 to -85.5.
                pos.x = (idx / 2) * (-57f) - 28.5f;
            }
            else
            {
                // Even slots mirror them on the right: slot 2 goes to 28.5 and slot 4 to 85.5.
                pos.x = ((idx / 2) - 1) * 57f + 28.5f;
            }
        }

        goIcon.transform.localPosition = pos;
    }
    
    /// <summary>
    /// Fills a city or resort board with the block name, the current toll, the toll multiplier, the
    /// toll at each grade with the current grade highlighted, and up to five buff icons. It reads
    /// the charm and concert panel visibility and the two flags set by the overlay fillers, so it
    /// must run after them.
    /// </summary>
    private void FillBlockTollInfo(GameObject curBoard)
    {
        // The region object for the block id carries the block_link that holds the name key. Only
        // the name depends on block_link being present.
        GameObject regionObj = _main.GetRegion(_block.Id());
        var curBuffCtrl = _block.GetBuffControl();

        block_link block = regionObj.GetComponent<block_link>();
        if (block != null)
            util.FindChildRecursive(curBoard.transform, "text_name").gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetString(block.blockName);

        long toll = _main.GetBlockCurrentToll(_block);
        // A current toll of zero is shown as "-" instead of a formatted amount.
        if (toll == 0)
        {
            util.FindChildRecursive(curBoard.transform, "text_money").gameObject.GetComponent<UILabel>().text = "-";
        }
        else
        {
            util.FindChildRecursive(curBoard.transform, "text_money").gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(toll);
        }

        // The line objects of both regular boards follow _isDefaultActive, whichever board is
        // being filled.
        util.Find(gameObject, "main/normal_block/line").SetActive(_isDefaultActive);
        util.Find(gameObject, "main/resort_block/line").SetActive(_isDefaultActive);

        util.FindChildRecursive(curBoard.transform, "text_tolls_increase").gameObject.SetActive(_isDefaultActive);
        // The multiplier is rounded to one decimal place, so 2.46 is shown as 2.5.
        util.FindChildRecursive(curBoard.transform, "text_tolls_increase").gameObject.GetComponent<UILabel>().text = string.Format(StringManager.Instance().GetString("block_tolls_increase"), Math.Round(_block.GetMultiplyValue(),1));
        GameObject charmObj = util.Find(gameObject, "main/ghostcity_charm_block");
        int curGrade = _block.Grade();
        // Grades are 1-based, and a row named "{i}x" must exist for every grade up to MaxGrade.
        for (int i = 1; i <= _block.MaxGrade(); ++i)
        {
            GameObject go = curBoard.transform.Find(string.Format("{0}x", i)).gameObject;
            go.SetActive(_isDefaultActive);
            GameObject toggleObj = null;
            // For example, at grade 2 of 4, row 1 shows normal, row 2 shows select with
            // select_box_color, and rows 3 and 4 show none. The last row's normal child is left as
            // it is in the current and higher branches.
            if (curGrade == i)
            {
                go.transform.Find("none").gameObject.SetActive(false);
                if(i != _block.MaxGrade())
                    go.transform.Find("normal").gameObject.SetActive(false);
                toggleObj = go.transform.Find("select").gameObject;                
                go.transform.Find("select_box_color").gameObject.SetActive(true);
            }
            else if (i < curGrade)
            {
                go.transform.Find("none").gameObject.SetActive(false);
                toggleObj = go.transform.Find("normal").gameObject;                
                go.transform.Find("select").gameObject.SetActive(false);
                go.transform.Find("select_box_color").gameObject.SetActive(false);
            }
            else
            {
                toggleObj = go.transform.Find("none").gameObject;
                if(i != _block.MaxGrade())
                    go.transform.Find("normal").gameObject.SetActive(false);
                go.transform.Find("select").gameObject.SetActive(false);
                go.transform.Find("select_box_color").gameObject.SetActive(false); 
            }

            // Whichever child was chosen is turned on and shows the toll this block would have at
            // grade i.
            toggleObj.SetActive(true);
            util.FindChildRecursive(toggleObj.transform, "text_money").gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(_main.GetBlockToll(_block, i));

            // This is looked up inside the loop, but the result is the same for every row.
            var tollAddInfo = util.FindChildRecursive(curBoard.transform, "text_explanation");
            if(tollAddInfo != null)
            {
                // The explanation is hidden while a colorful monopoly buff is on the block and
                // shown otherwise.
                if(!_isColorfulInfo)
                    tollAddInfo.gameObject.SetActive(true);
                else
                    tollAddInfo.gameObject.SetActive(false);
            }

            // On maps with useKeepGradeResort of 1 or more, resort blocks get
            // INGAME_POPUP_BLOCK_INFO_VACATION2 as their explanation text.
            if(_main.MapLogicInfo.useKeepGradeResort >= 1 && _block.BlockType() == IngameBlock.Type.BT_RESORT)
            {
                var label = tollAddInfo.GetComponent<UILabel>();
                if(label != null)
                {
                    label.text = StringManager.Instance().GetString("INGAME_POPUP_BLOCK_INFO_VACATION2");
                }
            }

            // When FillCharmInfo has turned the charm panel on for this block, every grade row and
            // the explanation are hidden, so the charm panel takes their place.
            if(charmObj != null && charmObj.activeSelf)
            {
                go.SetActive(false);
                
                if(tollAddInfo != null)
                    tollAddInfo.gameObject.SetActive(false);
            }

            // When the concert panel is active, the explanation is hidden. The grade rows are
            // hidden only if this block carries a concert buff, so a ticket alone leaves them
            // visible.
            GameObject concertObj = util.Find(gameObject, "main/idolsoccer_block");
            if(concertObj != null && concertObj.activeSelf)
            {
                if(tollAddInfo != null)
                {
                    tollAddInfo.gameObject.SetActive(false);
                }

                var concertBuff = curBuffCtrl.GetBuffByType(BUFF_TYPE.BFT_CONCERT);
                if(concertBuff != null)
                {
                    // 해당 위치에 콘서트가 발동중이라 막음
                    go.SetActive(false);
                }
            }
        }

        // The children of the icon grid are slots, filled in order from index 0.
        Transform iconGrid = util.FindChildRecursive(curBoard.transform, "icon");
        int curBuffIconIdx = 0;
        int tollBuffCount = 0;
        bool isBuffIncreaseToll = false;
        bool isOddBuffNum = false;
        // The parity comes from the count of all attached buffs, including buffs that add no icon
        // of their own, and is not taken from the number of icons actually placed.
        if (curBuffCtrl._attachedBuffInfoList.Count % 2 == 1)
        {
            isOddBuffNum = true;
        }

        for (int i = 0; i< curBuffCtrl._attachedBuffInfoList.Count; i++)
        {

            string spriteName = string.Empty;
            BUFF_INFO info = curBuffCtrl._attachedBuffInfoList[i];
            // Each buff either names its own icon, or sets isBuffIncreaseToll so that all
            // toll-raising buffs share one tolls icon added after the loop. The last three cases
            // and any unlisted type add nothing.
            switch (info.buffType)
            {
                case BUFF_TYPE.BFT_BETTING_TYPE_1:
                    spriteName = "ingame_img_block_battingx2";
                    break;
                case BUFF_TYPE.BFT_BETTING_TYPE_2:
                    spriteName = "ingame_img_block_battingx4";
                    break;
                case BUFF_TYPE.BFT_GOLD_COW:
                    spriteName = "ingame_img_block_gold_cow";
                    break;
                case BUFF_TYPE.BFT_INCREASE_BLOCK_TOLL:
                case BUFF_TYPE.BFT_BETTING_RESORT:
                case BUFF_TYPE.BFT_INCREASE_TOLL_BY_MAP_ABILITY:
                case BUFF_TYPE.BFT_INCREASE_TOLL_BY_MOON:
                case BUFF_TYPE.BFT_INCREASE_TOLL_BY_GOODS:
                case BUFF_TYPE.BFT_INCREASE_TOLL_BY_SUMMER:
                case BUFF_TYPE.BFT_INCREASE_TOLL_BY_BOOST:
                case BUFF_TYPE.BFT_INCREASE_TOLL_BY_TELEPORT:
                case BUFF_TYPE.BFT_INCREASE_TOLL_BY_PASS_START:
                case BUFF_TYPE.BFT_INCRESE_TOLL_BY_TAROT_BLOCK:
                case BUFF_TYPE.BFT_INCRESE_TOLL_BY_BANKRUP:
                case BUFF_TYPE.BFT_INCRESE_TOLL_BY_WIN_MINIBATTLE:
                case BUFF_TYPE.BFT_INCRESE_TOLL_BY_TRAVLER:
                case BUFF_TYPE.BFT_INCRESE_TOLL_BY_BT_BUFF_SLOT:
                case BUFF_TYPE.BFT_CONCERT:
                case BUFF_TYPE.BFT_INCRESE_TOLL_BY_ARRIVE_BFT_CONCERT:
                case BUFF_TYPE.BFT_INCREASE_TOLL_BY_MACT_SPECIFIC_TURN:
                case BUFF_TYPE.BFT_INCREASE_TOLL_BY_TWO_SPA:
                case BUFF_TYPE.BFT_INCREASE_TOLL_FIX_DOUBLE_DICE_BUFF:
                case BUFF_TYPE.BFT_INCREASE_TOLL_GTT_DOUBLE_TRAP:
                case BUFF_TYPE.BFT_INCREASE_TOLL_BT_SPA_ABILITY:
                case BUFF_TYPE.BFT_INCRESE_TOLL_BY_BUFF_BLOCK:
                case BUFF_TYPE.BFT_INCRESE_TOLL_BY_CHARM_BLOCK:
                case BUFF_TYPE.BFT_CHARM_BLOCK_GROUP:
                    isBuffIncreaseToll = true;
                    break;
                case BUFF_TYPE.BFT_LIMIT_ACQUISITION_BLOCK:
                    spriteName = "ingame_img_block_no_obtain";
                    break;
                case BUFF_TYPE.BFT_RECONSTRUCTION:
                    spriteName = "ingame_img_block_no_upgrade";
                    break;
                case BUFF_TYPE.BFT_COLOR_MONOPOLY:
                case BUFF_TYPE.BFT_MONOPOLY_COLORFUL:
                    spriteName = "ingame_img_block_color_monopoly";
                    break;
                case BUFF_TYPE.BFT_MULTIPLY_BLOCK_TOLL:
                    spriteName = "ingame_img_block_tolls";
                    break;
                case BUFF_TYPE.BFT_RESERVED_GET:
                    spriteName = "ingame_img_block_buff_my_block";
                    break;
                case BUFF_TYPE.BFT_RESERVED_DESTORY:
                    spriteName = "ingame_img_block_buff_destroy_block";
                    break;
                case BUFF_TYPE.BFT_MOVE_RANDOM_AT_ARRIVE:
                case BUFF_TYPE.BFT_MOVE_PRISON_AT_ARRIVE:
                    spriteName = "ingame_img_block_buff_block_change";
                    break;
                case BUFF_TYPE.BFT_INCRESE_TOLL_BY_LOSE_MINIBATTLE:
                    spriteName = "ingame_img_block_debuff_decrease_toll";
                    break;
                case BUFF_TYPE.BFT_STACK_BETTING_TYPE_1:
                    spriteName = "ingame_img_block_battingx2";
                    break;
                case BUFF_TYPE.BFT_STACK_BETTING_TYPE_2:
                    spriteName = "ingame_img_block_battingx4";
                    break;
                case BUFF_TYPE.BFT_INCREASE_TOLL_UNLIMIT:
                case BUFF_TYPE.BFT_INCREASE_TOLL_UNLIMIT_COLOR_FUL:
                    spriteName = "ingame_img_block_tolls";
                    break;
                case BUFF_TYPE.BFT_INCRESE_TOLL_BY_PERSEVERANCE:
                    break;
                case BUFF_TYPE.BFT_CHARM_WALL:
                    break;
                case BUFF_TYPE.BFT_PASS_BLOCK_CURSE_CHARM:
                    break;
                  
            }

            // 아이콘 출력
            if (!string.IsNullOrEmpty(spriteName) && tollBuffCount < 5)
            {
                // At most five icons are placed, and later buffs that have icons are skipped.
                // SetBuffIcon advances tollBuffCount through ref, so it serves as both the slot
                // index and the count.
                SetBuffIcon(iconGrid.GetChild(tollBuffCount).gameObject, spriteName, isOddBuffNum, ref tollBuffCount);
            }
        }

        // 통행료 증가값이 존재하면 표시
        if (isBuffIncreaseToll == true && tollBuffCount < 5)
        {
            // The shared tolls icon is added once, and only if a slot is left. With five specific
            // icons already placed it is dropped.
            SetBuffIcon(iconGrid.GetChild(tollBuffCount).gameObject, "ingame_img_block_tolls", isOddBuffNum, ref tollBuffCount);
        }

        // 나머지 꺼줌
        for (int i = tollBuffCount; i < iconGrid.childCount; i++)
        {
            // Slots past the last placed icon are turned off, so icons from a block shown earlier
            // do not linger.
            Transform child = iconGrid.GetChild(i);
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Turns the city board on and fills it through the shared toll filler.
    /// </summary>
    private void FillCityBlockInfo()
    {
        _cityBlockBoard.SetActive(true);
        FillBlockTollInfo(_cityBlockBoard);
    }

    /// <summary>
    /// On MAT_SPECIAL maps the resort board is the treasure island board, which uses a different
    /// row layout and has its own filler.
    /// </summary>
    private void FillResortBlockInfo()
    {
        _resortBlockBoard.SetActive(true);
        if (_main.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_SPECIAL)
            FillSpecialResortBlockInfo();
        else
            FillBlockTollInfo(_resortBlockBoard);
    }

    /// <summary>
    /// Fills the special board with the block name, an image named by block_link.popupSpriteName
    /// under Sprite/ingame_block_info, and an explanation chosen by block type and, for some types,
    /// by map ability.
    /// </summary>
    private void FillSpecialBlockInfo()
    {
        _specialBlockBoard.SetActive(true);
        GameObject regionObj = _main.GetRegion(_block.Id());

        block_link block = regionObj.GetComponent<block_link>();
        if (block != null)
            util.FindChildRecursive(_specialBlockBoard.transform, "text_name").gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetString(block.blockName);
            
        UITexture imageText = util.FindChildRecursive(_specialBlockBoard.transform, "img_explanation").gameObject.GetComponent<UITexture>();
        imageText.mainTexture = ResourceManager.Load(string.Format("Sprite/ingame_block_info/{0}", block.popupSpriteName)) as Texture;

        UILabel labelText = util.FindChildRecursive(_specialBlockBoard.transform, "text_explanation").gameObject.GetComponent<UILabel>();
        // The room's start money is used only by the lotto case.
        long startMoney = GameGlobal.Instance().RoomInfo.roomGameStart;
        // Block types not listed here leave the explanation label with whatever text it held
        // before.
        switch (_block.BlockType())
        {
            case IngameBlock.Type.BT_START:
                // The start block text depends on the map ability: vacation, championship and
                // aquarium maps each have their own key, and every other map uses the default key.
                if(_main.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_VACATION) // 휴양지
                {
                    labelText.text = StringManager.Instance().GetString("map_start_8");
                }
                else if(_main.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_CHAMPIONSHIP) // 챔피언스 리그
                {
                    labelText.text = StringManager.Instance().GetString("map_start_9");
                }
                else if (_main.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_AQUARIUM) // 아쿠아리움
                {
                    labelText.text = StringManager.Instance().GetString("map_desc_aqua_start");
                }
                else // 기본
                {
                    labelText.text = StringManager.Instance().GetString("s1486");
                }
                break;
            case IngameBlock.Type.BT_PRISON:
                // Mystery maps get their own prison text, and all other maps get the default.
                if(_main.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_MYSTERY)
                {
                    labelText.text = StringManager.Instance().GetString("Mystery_special2_popup");
                }
                else
                    labelText.text = StringManager.Instance().GetString("s1488");                
                break;
            case IngameBlock.Type.BT_GOOD_CROSS:
                // Pirate maps replace the text for both the good and bad cross blocks.
                if(_main.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_PIRATE)
                {
                    labelText.text = StringManager.Instance().GetString("pirate_luckyroad0_popup");
                }
                else
                    labelText.text = StringManager.Instance().GetString("s1491");
                break;
            case IngameBlock.Type.BT_BAD_CROSS:
                if(_main.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_PIRATE)
                {
                    labelText.text = StringManager.Instance().GetString("pirate_curseroad0_popup");
                }
                else
                    labelText.text = StringManager.Instance().GetString("s1492");
                break;
            case IngameBlock.Type.BT_TAX:
                labelText.text = StringManager.Instance().GetString("s1489");
                break;
            case IngameBlock.Type.BT_REWARD:
                labelText.text = StringManager.Instance().GetString("s1490");
                break;
            case IngameBlock.Type.BT_GET_ACQUIRING:
                labelText.text = StringManager.Instance().GetString("s1493");
                break;
            case IngameBlock.Type.BT_GET_BLOCK:
                labelText.text = StringManager.Instance().GetString("s1494");
                break;
            case IngameBlock.Type.BT_LOTTO:                   
                // lottoReward acts as a percentage of the room's start money. For example, a start
                // of 1,000,000 with lottoReward 30 gives 300,000, which is formatted and put into
                // s_lucky3.
                string lottoWinText = StringManager.Instance().GetStringFromMoney(util.GetMoneyFromDoubleType(startMoney * _main.MapLogicInfo.lottoReward * 0.01), false);
                labelText.text = string.Format(StringManager.Instance().GetString("s_lucky3"), lottoWinText);
                break;
            case IngameBlock.Type.BT_GO_TAX:
                labelText.text = StringManager.Instance().GetString("s1495");
                break;
            case IngameBlock.Type.BT_DONATE_BLOCK:
                labelText.text = StringManager.Instance().GetString("s1496");
                break;
            case IngameBlock.Type.BT_TORNADO:
                labelText.text = StringManager.Instance().GetString("s1497");
                break;
            case IngameBlock.Type.BT_GO_START:
                labelText.text = StringManager.Instance().GetString("pirate_luckyroad1_popup");
                break;
            case IngameBlock.Type.BT_GUN_SALUTE:
                labelText.text = StringManager.Instance().GetString("mystery_LuckyRoad2_popup");
                break;
            case IngameBlock.Type.BT_PANDORA_BOX:
                labelText.text = StringManager.Instance().GetString("mystery_CurseRoad2_popup");
                break;
            case IngameBlock.Type.BT_LEVEL_UP:
                labelText.text = StringManager.Instance().GetString("Mystery_special1_popup");
                break;
            case IngameBlock.Type.BT_ROULETTE:
                labelText.text = StringManager.Instance().GetString("kitty_wheel_popup");
                break;
            case IngameBlock.Type.BT_REGION_BUFF:
                labelText.text = StringManager.Instance().GetString("summer_map_ability_1_popup");
                break;
            case IngameBlock.Type.BT_ROBBERY:
                labelText.text = StringManager.Instance().GetString("summer_map_ability_2_popup");
                break;
            case IngameBlock.Type.BT_SELECT_TELEPORT:
                labelText.text = StringManager.Instance().GetString("champion_map_ability_1_popup");
                break;
            case IngameBlock.Type.BT_BLIZZARD:
                labelText.text = StringManager.Instance().GetString("icecity_map_name_2_popup");
                break;
            case IngameBlock.Type.BT_BUFF_BLOCK:
                labelText.text = StringManager.Instance().GetString("BT_LOSTCITY_TOLL");
                break;
            case IngameBlock.Type.BT_CHARM:
                labelText.text = StringManager.Instance().GetString("blockinfo_charm_setup");
                break;
            case IngameBlock.Type.BT_TAROT:
                labelText.text = StringManager.Instance().GetString("blockinfo_Tarot");
                break;
            case IngameBlock.Type.BT_GO_TAROT:
                labelText.text = StringManager.Instance().GetString("go_tarot");
                break;
            case IngameBlock.Type.BT_RESERVE_MOVE_BLOCK:
                labelText.text = StringManager.Instance().GetString("blockinfo_Next_Turn_Move");
                break;
            case IngameBlock.Type.BT_BLACK_HOLE:
                labelText.text = StringManager.Instance().GetString("blockinfo_moveBoom");
                break;
            case IngameBlock.Type.BT_BUFF_SLOT:
                labelText.text = StringManager.Instance().GetString("blockinfo_hologram");
                break;
            case IngameBlock.Type.BT_GO_SPECIAL_BLOCK:
                labelText.text = StringManager.Instance().GetString("blockinfo_go_hologram");
                break;
            case IngameBlock.Type.BT_CONCERT:
                labelText.text = StringManager.Instance().GetString("blockinfo_concert");
                break;
            case IngameBlock.Type.BT_SPA:
                labelText.text = StringManager.Instance().GetString("blockinfo_spa");
                break;
            case IngameBlock.Type.BT_COLORFUL:
                labelText.text = StringManager.Instance().GetString("blockinfo_colorful");
                break;
        }
    }

    /// <summary>
    /// Shows the gold cow board. Its labels were written in Init, so here only the visible child of
    /// each row changes with CurGoldCowStep: the current row shows select, earlier rows show normal
    /// and later rows show none. For example, at step 2 row 1 is normal, row 2 is select, and rows
    /// 3 and 4 are none.
    /// </summary>
    private void FillGoldCowBlockInfo()
    {
        _goldCowBlockBoard.SetActive(true);

        for (int i = 1; i < 5; ++i)
        {
            GameObject go = _goldCowBlockBoard.transform.Find(string.Format("{0}x", i)).gameObject;
            if (_main.CurGoldCowStep == i)
            {
                go.transform.Find("none").gameObject.SetActive(false);
                // Row 4 has no normal child touched in either branch, matching Init.
                if(i != 4)
                    go.transform.Find("normal").gameObject.SetActive(false);
                go.transform.Find("select").gameObject.SetActive(true);
            }
            else if (i < _main.CurGoldCowStep)
            {
                go.transform.Find("none").gameObject.SetActive(false);
                go.transform.Find("normal").gameObject.SetActive(true);
                go.transform.Find("select").gameObject.SetActive(false);
            }
            else
            {
                go.transform.Find("none").gameObject.SetActive(true);
                if(i != 4)
                    go.transform.Find("normal").gameObject.SetActive(false);
                go.transform.Find("select").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills the mini-battle board with the current multiplier, then picks an image and text by
    /// mini-battle type.
    /// </summary>
    private void FillMiniBattleBlockInfo()
    {
        _miniBattleBlockBoard.SetActive(true);

        // Shows the current multiply value of the mini battle as plain ToString output.
        util.Find(_miniBattleBlockBoard, "multiple/text_num").GetComponent<UILabel>().text = _main.MiniBattleStep.CurMultiplyValue.ToString();

        UITexture imageText = util.FindChildRecursive(_miniBattleBlockBoard.transform, "img_explanation").gameObject.GetComponent<UITexture>();
        UILabel labelText = util.FindChildRecursive(_miniBattleBlockBoard.transform, "text_explanation").gameObject.GetComponent<UILabel>();
        // Rock-paper-scissors gets image 09 and map_minibattle_8. Any type not listed keeps the
        // board's default image and gets s1487.
        if (_main.MiniBattleSettingInfo.miniBattleType == (int)MINI_BATTLE_TYPE.MBT_ROCK_SIZER_PAPER)
        {
            imageText.mainTexture = ResourceManager.Load("Sprite/ingame_block_info/ingame_img_special_block_09") as Texture;
            labelText.text = StringManager.Instance().GetString("map_minibattle_8");
        }
        else if(_main.MiniBattleSettingInfo.miniBattleType == (int)MINI_BATTLE_TYPE.MBT_TRICKERY)
        {
            // Cup-and-ball and penalty both hide the bet money and name labels and replace the
            // title with their own name key.
            util.Find(_miniBattleBlockBoard, "text_curt_bet_money").SetActive(false);
            util.Find(_miniBattleBlockBoard, "text_name").SetActive(false);
            util.Find(_miniBattleBlockBoard, "text_title").GetComponent<UILabel>().text = StringManager.Instance().GetString("blockinfo_Cup_and_Ball_name");

            imageText.mainTexture = ResourceManager.Load("Sprite/ingame_block_info/ingame_img_special_block_11") as Texture;
            labelText.text = StringManager.Instance().GetString("blockinfo_Cup_and_Ball");
        }
        else if(_main.MiniBattleSettingInfo.miniBattleType == (int)MINI_BATTLE_TYPE.MBT_PENALTY)
        {
            util.Find(_miniBattleBlockBoard, "text_curt_bet_money").SetActive(false);
            util.Find(_miniBattleBlockBoard, "text_name").SetActive(false);
            util.Find(_miniBattleBlockBoard, "text_title").GetComponent<UILabel>().text = StringManager.Instance().GetString("blockinfo_Penalty_name");

            imageText.mainTexture = ResourceManager.Load("Sprite/ingame_block_info/ingame_img_special_block_14") as Texture;
            labelText.text = StringManager.Instance().GetString("blockinfo_Penalty");
        }
        else
            labelText.text = StringManager.Instance().GetString("s1487");
    }

    /// <summary>
    /// Uses the same grade highlighting as FillBlockTollInfo, but for the treasure island layout,
    /// with rows under block_info/resort_block. It places no buff icons, checks no overlays and
    /// ignores _isDefaultActive.
    /// </summary>
    private void FillSpecialResortBlockInfo()
    {
        GameObject regionObj = _main.GetRegion(_block.Id());

        block_link block = regionObj.GetComponent<block_link>();
        if (block != null)
            util.FindChildRecursive(_resortBlockBoard.transform, "text_name").gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetString(block.blockName);

        // As on the regular boards, a zero toll is shown as "-".
        long toll = _main.GetBlockCurrentToll(_block);
        if (toll == 0)
        {
            util.FindChildRecursive(_resortBlockBoard.transform, "text_money").gameObject.GetComponent<UILabel>().text = "-";
        }
        else
        {
            util.FindChildRecursive(_resortBlockBoard.transform, "text_money").gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(toll);
        }

        util.FindChildRecursive(_resortBlockBoard.transform, "text_tolls_increase").gameObject.GetComponent<UILabel>().text = string.Format(StringManager.Instance().GetString("block_tolls_increase"), Math.Round(_block.GetMultiplyValue(),1));
        int curGrade = _block.Grade();
        for (int i = 1; i <= _block.MaxGrade(); ++i)
        {
            // The rows sit deeper in this board, so they are found by full path rather than as
            // direct children.
            GameObject go = util.Find(_resortBlockBoard, string.Format("block_info/resort_block/{0}x", i));

            GameObject toggleObj = null;
            if (curGrade == i)
            {
                go.transform.Find("none").gameObject.SetActive(false);
                if(i != _block.MaxGrade())
                    go.transform.Find("normal").gameObject.SetActive(false);
                toggleObj = go.transform.Find("select").gameObject;                
                go.transform.Find("select_box_color").gameObject.SetActive(true);
            }
            else if (i < curGrade)
            {
                go.transform.Find("none").gameObject.SetActive(false);
                toggleObj = go.transform.Find("normal").gameObject;                
                go.transform.Find("select").gameObject.SetActive(false);
                go.transform.Find("select_box_color").gameObject.SetActive(false);
            }
            else
            {
                toggleObj = go.transform.Find("none").gameObject;
                if(i != _block.MaxGrade())
                    go.transform.Find("normal").gameObject.SetActive(false);
                go.transform.Find("select").gameObject.SetActive(false);
                go.transform.Find("select_box_color").gameObject.SetActive(false);
            }

            toggleObj.SetActive(true);
            // Each row shows the toll this block would have at grade i, on whichever child was
            // chosen above.
            util.FindChildRecursive(toggleObj.transform, "text_money").gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(_main.GetBlockToll(_block, i));
        }
    }

    /// <summary>
    /// Fills the special board like FillSpecialBlockInfo, but the text key is the current type name
    /// plus "_RANDOM". For example, a block now of type BT_DEAL reads key "BT_DEAL_RANDOM".
    /// </summary>
    private void FillRandomBlockInfo()
    {
        _specialBlockBoard.SetActive(true);
        GameObject regionObj = _main.GetRegion(_block.Id());

        block_link block = regionObj.GetComponent<block_link>();
        if (block != null)
            util.FindChildRecursive(_specialBlockBoard.transform, "text_name").gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetString(block.blockName);

        UITexture imageText = util.FindChildRecursive(_specialBlockBoard.transform, "img_explanation").gameObject.GetComponent<UITexture>();
        imageText.mainTexture = ResourceManager.Load(string.Format("Sprite/ingame_block_info/{0}", block.popupSpriteName)) as Texture;

        UILabel labelText = util.FindChildRecursive(_specialBlockBoard.transform, "text_explanation").gameObject.GetComponent<UILabel>();

        // Enum ToString gives the member name, so every current type a random block can take needs
        // its own "_RANDOM" string entry.
        string stringKey = string.Format("{0}_RANDOM",_block.BlockType().ToString());
        labelText.text = StringManager.Instance().GetString(stringKey);
    }

    /// <summary>
    /// Shows the charm panel only when _attachCharmBlockMap has an entry for this block id. In that
    /// entry, Key is passed to GetCharmData and Value is the owner's player id.
    /// </summary>
    private void FillCharmInfo()
    {
        GameObject charmBlockObj = util.Find(gameObject, "main/ghostcity_charm_block");
        if(charmBlockObj != null)
        {
            if(_main._attachCharmBlockMap.ContainsKey(_block.Id()))
            {
                charmBlockObj.SetActive(true);
                ingame_character ownerCharacter = _main.GetIngameCharacter(_main._attachCharmBlockMap[_block.Id()].Value);
                
                // Both charm signs are turned off first, and at most one is turned back on below.
                GameObject charmSign = util.Find(charmBlockObj, "text_tolls_increase/img_charm");
                if(charmSign != null)
                {
                    charmSign.SetActive(false);
                }
                GameObject charmSign2 = util.Find(charmBlockObj, "text_tolls_increase/img_charm_02");
                if(charmSign2 != null)
                {
                    charmSign2.SetActive(false);
                }

                GameObject charmSign_choosed = null;
                // MAT_MONSTERKITTY maps use img_charm, and every other map uses img_charm_02.
                if (_main.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_MONSTERKITTY)
                {
                    charmSign_choosed = charmSign;
                }
                else
                {
                    charmSign_choosed = charmSign2;
                }

                // The sign is shown only if it exists and the owner's character is found.
                if (charmSign_choosed != null && ownerCharacter != null)
                {
                    charmSign_choosed.SetActive(true);

                    ModifyColor[] charmSignColorChangeList = charmSign_choosed.GetComponentsInChildren<ModifyColor>();
                    if(charmSignColorChangeList != null)
                    {
                        for(int i = 0; i < charmSignColorChangeList.Length; i++)
                        {
                            UISprite sprite = charmSignColorChangeList[i].GetComponent<UISprite>();
                            if(sprite != null)
                            {
                                // Team rooms use the _colors_Team palette and other rooms use
                                // _colors, both indexed by the owner's ColorIndex, so each palette
                                // must be long enough for every index.
                                if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
                                {
                                    sprite.color = charmSignColorChangeList[i]._colors_Team[ownerCharacter.ColorIndex];
                                }
                                else
                                {
                                    sprite.color = charmSignColorChangeList[i]._colors[ownerCharacter.ColorIndex];
                                }
                            }
                        }
                    }
                }

                UILabel charmDescLabel = util.GetComponent<UILabel>(util.Find(charmBlockObj, "text_charm_desc"));
                if(charmDescLabel != null)
                {
                    // Observers always see the generic enemy text. A player sees the charm's own
                    // description only when the owner is on their team; otherwise they see the
                    // generic enemy text.
                    if(GameGlobal.Instance().isObserverMode)
                        charmDescLabel.text = StringManager.Instance().GetString("blockinfo_charm_enemy_1");
                    else
                    {
                        if(_main.IsSameTeam(_main._attachCharmBlockMap[_block.Id()].Value, _main.CurrentMyPlayerID))
                        {
                            // If no charm data is found, the label keeps its previous text.
                            CHARM_DATA charmData = DataManager.instance.GetCharmData(_main._attachCharmBlockMap[_block.Id()].Key);
                            if(charmData != null)
                                charmDescLabel.text = StringManager.Instance().GetString(charmData.stringDescIndex);
                        }
                        else
                            charmDescLabel.text = StringManager.Instance().GetString("blockinfo_charm_enemy_1");
                    }             
                }
            }
            else
            {
                // A block without a charm keeps the panel hidden, and FillBlockTollInfo then shows
                // the grade rows as usual.
                charmBlockObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Resets the concert panel and its three children to hidden, then turns parts back on for a
    /// concert ticket buff and for a concert buff on this block, colouring each sign with its
    /// trigger player's color.
    /// </summary>
    private void FillConcertTicketInfo()
    {
        GameObject concertTicketBlockObj = util.Find(gameObject, "main/idolsoccer_block");
        if(concertTicketBlockObj != null)
        {
            GameObject ticketSign = util.Find(concertTicketBlockObj, "text_tolls_increase/img_ticket");
            if(ticketSign != null)
                ticketSign.SetActive(false);

            GameObject concertSign = util.Find(concertTicketBlockObj, "text_tolls_increase/img_concert");
            if(concertSign != null)
                concertSign.SetActive(false);

            GameObject charmDescObj = util.Find(concertTicketBlockObj, "text_charm_desc");
            if(charmDescObj != null)
                charmDescObj.SetActive(false);

            // The panel is hidden before the checks, so it stays hidden for blocks with neither
            // buff. FillBlockTollInfo reads this state afterwards.
            concertTicketBlockObj.SetActive(false);

            var curBuffCtrl = _block.GetBuffControl();
            if(curBuffCtrl != null)
            {
                // 티켓 유무 확인
                var ticketRegisterInfo = curBuffCtrl.GetBuffByType(BUFF_TYPE.BFT_CONCERT_TICKET);
                // A ticket buff shows the panel and the ticket sign.
                if(ticketRegisterInfo != null)
                {
                    // 티켓 있음
                    concertTicketBlockObj.SetActive(true);
                    if(ticketSign)
                    {
                        ticketSign.SetActive(true);
                    }
                    ingame_character character = _main.GetIngameCharacter(ticketRegisterInfo.triggerPlayerId);
                    if(character != null && ticketSign != null)
                    {
                        // Passing true includes inactive children, so the colors are set even on
                        // sign parts that are currently hidden.
                        ModifyColor[] charmSignColorChangeList = ticketSign.GetComponentsInChildren<ModifyColor>(true);
                        if (charmSignColorChangeList != null)
                        {
                            for (int i = 0; i < charmSignColorChangeList.Length; i++)
                            {
                                UISprite sprite = charmSignColorChangeList[i].GetComponent<UISprite>();
                                if (sprite != null)
                                {
                                    if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
                                    {
                                        sprite.color = charmSignColorChangeList[i]._colors_Team[character.ColorIndex];
                                    }
                                    else
                                    {
                                        sprite.color = charmSignColorChangeList[i]._colors[character.ColorIndex];
                                    }
                                }
                            }
                        }
                    }
                    // Both cases write to text_info/text. When a block has both a ticket and a
                    // concert, the concert text written later replaces the ticket text.
                    UILabel ticketDescLabel = util.GetComponent<UILabel>(util.Find(concertTicketBlockObj, "text_info/text"));
                    if(ticketDescLabel != null)
                    {
                        ticketDescLabel.text = StringManager.Instance().GetString("blockinfo_concert_ticket");
                    }
                }

                // 콘서트 유무 확인
                var concertRegisterInfo = curBuffCtrl.GetBuffByType(BUFF_TYPE.BFT_CONCERT);
                // A concert buff shows the panel and the concert sign. FillBlockTollInfo then also
                // hides this block's grade rows.
                if(concertRegisterInfo != null)
                {
                    // 콘서트 있음
                    concertTicketBlockObj.SetActive(true);
                    if(concertSign)
                    {
                        concertSign.SetActive(true);
                    }
                    ingame_character character = _main.GetIngameCharacter(concertRegisterInfo.triggerPlayerId);
                    if(character != null && concertSign != null)
                    {
                        ModifyColor[] charmSignColorChangeList = concertSign.GetComponentsInChildren<ModifyColor>(true);
                        if (charmSignColorChangeList != null)
                        {
                            for (int i = 0; i < charmSignColorChangeList.Length; i++)
                            {
                                UISprite sprite = charmSignColorChangeList[i].GetComponent<UISprite>();
                                if (sprite != null)
                                {
                                    if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
                                    {
                                        sprite.color = charmSignColorChangeList[i]._colors_Team[character.ColorIndex];
                                    }
                                    else
                                    {
                                        sprite.color = charmSignColorChangeList[i]._colors[character.ColorIndex];
                                    }
                                }
                            }
                        }
                    }
                    UILabel concertDescLabel = util.GetComponent<UILabel>(util.Find(concertTicketBlockObj, "text_info/text"));
                    if(concertDescLabel != null)
                    {
                        concertDescLabel.text = StringManager.Instance().GetString("blockinfo_concert_desc_2");
                    }

                    // 콘서트 존재시 참 액션 알림창 보여줌
                    if(charmDescObj != null)
                    {
                        // text_charm_desc is shown only for a concert and holds the concert's
                        // second description.
                        charmDescObj.SetActive(true);
                        concertDescLabel = util.GetComponent<UILabel>(charmDescObj);
                        if(concertDescLabel != null)
                        {
                            concertDescLabel.text = StringManager.Instance().GetString("blockinfo_concert_desc_1");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// When the block has a colorful monopoly buff, this shows the colorful panel, colours its
    /// paint icons, marks which chain bonuses are met, and opens the popup on the colorful view.
    /// </summary>
    private void FillColorfulInfo()
    {
        _colorfulBlockInfoObj = util.Find(gameObject, "main/colorful_block");
        if(_colorfulBlockInfoObj != null)
        {
            // The panel starts hidden and is shown only once the buff is found.
            _colorfulBlockInfoObj.SetActive(false);

            var ctrl = _block.GetBuffControl();
            if(ctrl != null)
            {
                var buff = ctrl.GetBuffByType(BUFF_TYPE.BFT_MONOPOLY_COLORFUL);
                if(buff != null)
                {
                    // This flag makes FillBlockTollInfo keep text_explanation hidden.
                    _isColorfulInfo = true;
                    // Assigning onClick replaces any earlier handler, so showing the popup many
                    // times does not stack handlers.
                    UIEventListener.Get(util.Find(_colorfulBlockInfoObj, "btn_color_buff")).onClick = OnButton_btn_colorBuff;
                    UIEventListener.Get(util.Find(_colorfulBlockInfoObj, "btn_block_info")).onClick = OnButton_btn_blockinfo;

                    // 이미지 변경
                    UISprite[] spriteArr = new UISprite[5];
                    // The five paint icons are children "01" to "05", built by appending i + 1 to
                    // "0".
                    ModifyColor[] colorArr = new ModifyColor[5];
                    for (int i = 0; i < spriteArr.Length; i++)
                    {
                        _colorfulBlockInfoObj.SetActive(true);
                        spriteArr[i] = util.GetComponent<UISprite>(_colorfulBlockInfoObj, "text_tolls_increase/img_paint/0"+(i+1));
                        colorArr[i] = util.GetComponent<ModifyColor>(_colorfulBlockInfoObj, "text_tolls_increase/img_paint/0"+(i+1));

                        // Falls back to color index 1 when the buff's trigger player has no
                        // character.
                        int colorIndex = 1;
                        ingame_character character = _main.GetIngameCharacter(buff.triggerPlayerId);
                        if(character != null)
                        {
                            colorIndex = character.ColorIndex;
                        }

                        if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
                        {
                            spriteArr[i].color = colorArr[i]._colors_Team[colorIndex];
                        }
                        else
                        {
                            spriteArr[i].color = colorArr[i]._colors[colorIndex];
                        }
                    }

                    // 필요 개수에 따라 UI 보여줌
                    int colorNum = 0;
                    // Chains of 3, 4 and 5 each read a threshold from
                    // GetMapColorfulProb(i).buffValue. For example, if buff.value is 4 and the
                    // thresholds are 3, 4 and 5, rows 3x and 4x show normal and row 5x shows none.
                    for (int i = 3; i <= 5; i++)
                    {
                        var data = DataManager.instance.GetMapColorfulProb(i);
                        // 설명문구 생성
                        var desc1 = util.GetComponent<UILabel>(_colorfulBlockInfoObj, string.Format("colorful_option/{0}x/normal/text_{0}x_desc", i));
                        // Each chain's description is written into both its normal and its none
                        // child, so the text is the same whichever one is shown.
                        var desc2 = util.GetComponent<UILabel>(_colorfulBlockInfoObj, string.Format("colorful_option/{0}x/none/text_{0}x_desc", i));
                        if(i == 3)
                        {
                            // The 3-chain text takes buffValue and buffAdditionalData from the
                            // data with id 536. The 5-chain text takes buffAdditionalData from id
                            // 540. The 4-chain text has no arguments.
                            var binggoData = DataManager.instance.GetMapColorfulProb(536);
                            desc1.text = StringManager.Instance().Format(string.Format("s_{0}chain_desc", i), binggoData.buffValue, binggoData.buffAdditionalData);
                            desc2.text = StringManager.Instance().Format(string.Format("s_{0}chain_desc", i), binggoData.buffValue, binggoData.buffAdditionalData);
                        }
                        else if(i == 4)
                        {
                            desc1.text = StringManager.Instance().GetString(string.Format("s_{0}chain_desc", i));
                            desc2.text = StringManager.Instance().GetString(string.Format("s_{0}chain_desc", i));
                        }
                        else if(i == 5)
                        {
                            var rainbowData = DataManager.instance.GetMapColorfulProb(540);
                            desc1.text = StringManager.Instance().Format(string.Format("s_{0}chain_desc", i), rainbowData.buffAdditionalData);
                            desc2.text = StringManager.Instance().Format(string.Format("s_{0}chain_desc", i), rainbowData.buffAdditionalData);
                        }

                        // 보너스 효과 생성
                        if(buff.value >= data.buffValue)
                        {
                            // colorNum ends as the largest chain whose threshold is met.
                            colorNum = i;

                            util.Find(_colorfulBlockInfoObj, string.Format("colorful_option/{0}x/normal", i)).SetActive(true);
                            util.Find(_colorfulBlockInfoObj, string.Format("colorful_option/{0}x/none", i)).SetActive(false);
                        }
                        else
                        {
                            util.Find(_colorfulBlockInfoObj, string.Format("colorful_option/{0}x/normal", i)).SetActive(false);
                            util.Find(_colorfulBlockInfoObj, string.Format("colorful_option/{0}x/none", i)).SetActive(true);
                        }
                    }

                    // The popup opens on the colorful view. This also clears _isDefaultActive
                    // before the board filler runs, so the grade rows stay hidden.
                    OnButton_btn_colorBuff(null);
                }
                else
                {
                    // A block with a buff control but no colorful buff restores the default view
                    // flags.
                    _isDefaultActive = true;
                    _isColorfulInfo = false;
                }
            }
        }
    }

    /// <summary>
    /// Switches to the colorful chain view. It hides the grade rows, line, toll increase and
    /// explanation on both the city and the resort board, since either one may be the board being
    /// shown.
    /// </summary>
    private void OnButton_btn_colorBuff(GameObject go)
    {
        util.Find(_cityBlockBoard, "1x").SetActive(false);
        util.Find(_cityBlockBoard, "2x").SetActive(false);
        util.Find(_cityBlockBoard, "3x").SetActive(false);
        util.Find(_cityBlockBoard, "4x").SetActive(false);
        util.Find(_cityBlockBoard, "line").SetActive(false);
        util.Find(_cityBlockBoard, "text_tolls_increase").SetActive(false);

        util.Find(_cityBlockBoard, "text_explanation").SetActive(false);
        // Cleared so that a toll fill run after this keeps the grade rows hidden.
        _isDefaultActive = false;

        util.Find(_resortBlockBoard, "1x").SetActive(false);
        util.Find(_resortBlockBoard, "2x").SetActive(false);
        util.Find(_resortBlockBoard, "3x").SetActive(false);
        util.Find(_resortBlockBoard, "4x").SetActive(false);
        util.Find(_resortBlockBoard, "line").SetActive(false);
        util.Find(_resortBlockBoard, "text_tolls_increase").SetActive(false);

        util.Find(_resortBlockBoard, "text_explanation").SetActive(false);
        // The chain options take the place of the grade rows, and the buttons swap so only the way
        // back is offered.
        util.Find(_colorfulBlockInfoObj, "colorful_option").SetActive(true);
       
        util.Find(_colorfulBlockInfoObj, "btn_color_buff").SetActive(false);
        util.Find(_colorfulBlockInfoObj, "btn_block_info").SetActive(true);
    }

    /// <summary>
    /// Switches back to the grade view on both boards and swaps the buttons back. text_explanation
    /// stays hidden in both views.
    /// </summary>
    private void OnButton_btn_blockinfo(GameObject go)
    {
        util.Find(_cityBlockBoard, "1x").SetActive(true);
        util.Find(_cityBlockBoard, "2x").SetActive(true);
        util.Find(_cityBlockBoard, "3x").SetActive(true);
        util.Find(_cityBlockBoard, "4x").SetActive(true);
        util.Find(_cityBlockBoard, "line").SetActive(true);
        util.Find(_cityBlockBoard, "text_tolls_increase").SetActive(true);

        util.Find(_cityBlockBoard, "text_explanation").SetActive(false);
        // Set so that a toll fill run after this shows the grade rows again.
        _isDefaultActive = true;

        util.Find(_resortBlockBoard, "1x").SetActive(true);
        util.Find(_resortBlockBoard, "2x").SetActive(true);
        util.Find(_resortBlockBoard, "3x").SetActive(true);
        util.Find(_resortBlockBoard, "4x").SetActive(true);
        util.Find(_resortBlockBoard, "line").SetActive(true);
        util.Find(_resortBlockBoard, "text_tolls_increase").SetActive(true);

        util.Find(_resortBlockBoard, "text_explanation").SetActive(false);
        util.Find(_colorfulBlockInfoObj, "colorful_option").SetActive(false);

        util.Find(_colorfulBlockInfoObj, "btn_color_buff").SetActive(true);
        util.Find(_colorfulBlockInfoObj, "btn_block_info").SetActive(false);
    }
}
