/*
 * Shows one dice item, picked by the int passed as the popup argument: its 3D models, star grade,
 * ability table, dust and gold cost, and a button that sends a create or enchant request.
 * OnInitialized looks up the child widgets through InitComponent, seeds _curDiceGrade and calls
 * Refresh. Refresh is the public entry that is called again after a create or enchant. Refresh
 * fills each UI area and compares the stored grade with the inventory grade to start the
 * new-ability scroll effect. SetUI_DiceDustCountAndButton caches the dust and gold costs, which
 * OnButton_btnCompose and ShowResultToast read later, so it must run before them. The play button
 * rolls the 3D dice and plays swing and bounce sounds.
 */
using GodLib;
using System.Collections;
using UnityEngine;

/// <summary>
/// _PopupInfo, which holds the dice id and the close callback, and _cbClickBackBoard are not
/// declared in this class and come from POPUP_Base.
/// </summary>
public class POPUP_dice_dust_compose : POPUP_Base
{
    /// <summary>
    /// Chooses which toast ShowResultToast shows at the end of Refresh; NONE shows nothing.
    /// </summary>
    public enum COMPOSE_RESULT_TOAST
    {
        NONE = 0,
        CREATED,    
        ENCHANTED,  
    }

    /// <summary>
    /// Set once from the popup argument. The same id is also used to look up the matching dust
    /// item, both in the dust item table and among the inventory's dust items.
    /// </summary>
    int _itemInfoID_Dice;

    // TOP
    UILabel _lblPoupName;
    // LEFT
    UnityEngine.Animation _aniDice;
    UILabel _lblDiceName;
    /// <summary>
    /// The left and right dice pivots are parents for the models that SetDice3D_Model instantiates.
    /// The tail-effect pivots sit under them, so tails follow the rolling dice.
    /// </summary>
    Transform _trnPivotDice3D_Left;
    Transform _trnPivotEffectTailLeft;
    Transform _trnPivotEffectLeft1, _trnPivotEffectLeft2;
    Transform _trnPivotDice3D_Right;
    Transform _trnPivotEffectTailRight;
    Transform _trnPivotEffectRight1, _trnPivotEffectRight2;
    TextureGuider _textureGuider;
    UnityEngine.Animation _aniStar;
    /// <summary>
    /// Each array is filled by InitComponent with the numbered star widgets of one layout.
    /// SetUIFormat_StarCount gives every element of an array the same texture.
    /// </summary>
    UITexture[] _txtrStar6 = new UITexture[6];
    UITexture[] _txtrStar5 = new UITexture[5];
    UITexture[] _txtrStar4 = new UITexture[4];
    GameObject _goStatInfo;
    // RIGHT
    UIScrollView _scrollView;
    UIGrid _grid;
    /// <summary>
    /// Scroll view Y position captured before any scrolling; CoNewAbilityEffect measures all scroll
    /// movement from this value.
    /// </summary>
    float _scrollViewOriginPosY;
    /// <summary>
    /// Number of ability rows; every per-row array below is indexed by ability slot 0 to 3.
    /// </summary>
    const int MAX_INFO_COUNT = 4;
    GameObject[] _goInfo = new GameObject[MAX_INFO_COUNT];
    /// <summary>
    /// Dark cover for a row. It is shown when the row's probability is zero or less, and for the
    /// duration of the new-ability reveal.
    /// </summary>
    GameObject[] _goBlind = new GameObject[MAX_INFO_COUNT];
    GameObject[] _goNow = new GameObject[MAX_INFO_COUNT];
    GameObject[] _goMax = new GameObject[MAX_INFO_COUNT];
    UILabel[] _lblInfoName = new UILabel[MAX_INFO_COUNT];
    UILabel[] _lblInfoDesc = new UILabel[MAX_INFO_COUNT];
    UILabel[] _lblAbillityProb = new UILabel[MAX_INFO_COUNT];
    UILabel[] _lblAfterEnchant = new UILabel[MAX_INFO_COUNT];
    UILabel[] _lblMaxAbility = new UILabel[MAX_INFO_COUNT];
    GameObject[] _goNewAbilityEffect = new GameObject[MAX_INFO_COUNT];
    // DICE DUST AND BUTTON
    UIProgressBar _sldrDustCount;
    UITexture _txtrDiceDust;
    UILabel _lblDustCount;
    UILabel _lblBtnComposeName;
    UILabel _lblBtnComposeValue;
    GameObject _goEff_btn_active;           // 재료가 충족되었을 때 보이는 이펙트
    GameObject _goDefaultLabel, _goMaxLabel;
    GameObject _goComposeDiscount;          // infomation table 에 설정된 제작비 할인
    UILabel _lblComposeDiscountValue;
    UITexture _texVipGrade;                 // vip button icon
    /// <summary>
    /// Holds every UIButton on the compose object, so SetButtonEnable can disable all of them
    /// together at the top grade.
    /// </summary>
    UIButton[] _btnCompose;

    /// <summary>
    /// Built from the dice table with a "Sound/" prefix. The bounce name is a prefix to which
    /// PlayBounceSound_1 appends a digit from 0 to 3.
    /// </summary>
    string _swingSoundName;
    string _boundSoundName;

    /// <summary>
    /// Default roll clip. SetDice3D_Model replaces it with a per-dice clip when the animation holds
    /// one.
    /// </summary>
    string _rollAnimationName = "dice_dust_compose_dice_3d_roll";
    /// <summary>
    /// Refresh runs many times, but models, effects and sounds are built only on the first call.
    /// </summary>
    bool _isDice3DModelCreated = false;

    int _layer_ui_2;
    /// <summary>
    /// Dust owned, dust needed and gold needed, all written by SetUI_DiceDustCountAndButton.
    /// OnButton_btnCompose reads them later without recomputing.
    /// </summary>
    int _curOwnDiceDustCount;
    long _needDiceDustCount;
    long _needGold;
    /// <summary>
    /// Grade as of the previous Refresh. Comparing it with the inventory grade shows when an
    /// enchant unlocked a new ability row.
    /// </summary>
    int _curDiceGrade;

    public POPUP_dice_dust_compose()
    {
    }

    /// <summary>
    /// Looks up every widget by hierarchy path and hooks up the click handlers. All the fields
    /// above are unset until this runs, so it must come before the first Refresh.
    /// </summary>
    void InitComponent()
    {
        // === TOP ===
        _lblPoupName = util.GetComponent<UILabel>(this.gameObject, "Title/label");
        // === LEFT ===
        // dice and name
        _lblDiceName = util.GetComponent<UILabel>(this.gameObject, "LeftInfo/DiceName/label");
        _aniDice = util.GetComponent<UnityEngine.Animation>(this.gameObject, "LeftInfo/Dice/dice_3d");
        _trnPivotDice3D_Left = util.Find(this.gameObject, "LeftInfo/Dice/dice_3d/dice_left/dice_r").transform;
        _trnPivotEffectTailLeft = util.Find(this.gameObject, "LeftInfo/Dice/dice_3d/dice_left/dice_r/dice_effect_tail_left").transform;
        _trnPivotEffectLeft1 = util.Find(this.gameObject, "LeftInfo/Dice/dice_3d/dice_effect_left").transform;
        _trnPivotEffectLeft2 = util.Find(this.gameObject, "LeftInfo/Dice/dice_3d/dice_effect_left2").transform;
        _trnPivotDice3D_Right = util.Find(this.gameObject, "LeftInfo/Dice/dice_3d/dice_right/dice_r").transform;
        _trnPivotEffectTailRight = util.Find(this.gameObject, "LeftInfo/Dice/dice_3d/dice_right/dice_r/dice_effect_tail_right").transform;
        _trnPivotEffectRight1 = util.Find(this.gameObject, "LeftInfo/Dice/dice_3d/dice_effect_right").transform;
        _trnPivotEffectRight2 = util.Find(this.gameObject, "LeftInfo/Dice/dice_3d/dice_effect_right2").transform;
        _trnPivotDice3D_Right = util.Find(this.gameObject, "LeftInfo/Dice/dice_3d/dice_right/dice_r").transform;

        // star
        _textureGuider = util.GetComponent<TextureGuider>(this.gameObject, "LeftInfo/star_info/Stars_ani");
        // 0~5개의 별만 사용할 것 이기 때문에 0~5개의 별만 등록
        for (int i = 0; i < 6; ++i)
        {
            // The {0:00} format makes two-digit suffixes: i = 0 gives "6star_01". The i < 5 and i
            // < 4 checks fill only five and four entries of the smaller arrays.
            _txtrStar6[i] = util.GetComponent<UITexture>(this.gameObject, string.Format("LeftInfo/star_info/Stars_ani/6star_{0:00}", i + 1));
            if (i < 5)
                _txtrStar5[i] = util.GetComponent<UITexture>(this.gameObject, string.Format("LeftInfo/star_info/Stars_ani/5star_{0:00}", i + 1));
            if (i < 4)
                _txtrStar4[i] = util.GetComponent<UITexture>(this.gameObject, string.Format("LeftInfo/star_info/Stars_ani/4star_{0:00}", i + 1));
        }
        _aniStar = util.GetComponent<UnityEngine.Animation>(this.gameObject, "LeftInfo/star_info/Stars_ani");
        _goStatInfo = util.Find(this.gameObject, "LeftInfo/Dice/stat_info");

        // === RIGHT ===
        _scrollView = util.GetComponent<UIScrollView>(this.gameObject, "RightInfo/Info/ScrollView");
        // Read here, before CoNewAbilityEffect can move the view, so it stays the resting
        // position.
        _scrollViewOriginPosY = _scrollView.transform.localPosition.y;
        _grid = util.GetComponent<UIGrid>(this.gameObject, "RightInfo/Info/ScrollView/Grid");
        for (int i = 0; i < MAX_INFO_COUNT; ++i)
        {
            // Row paths end in the slot index, Ability0 to Ability3, and each row's child widgets
            // are found relative to that row.
            _goInfo[i] = util.Find(this.gameObject, string.Format("RightInfo/Info/ScrollView/Grid/Ability{0}/", i));
            _goBlind[i] = util.Find(_goInfo[i], "black_cover");
            _goNow[i] = util.Find(_goInfo[i], "now_Ability");
            _goMax[i] = util.Find(_goInfo[i], "max_Ability");
            _lblInfoName[i] = util.GetComponent<UILabel>(_goInfo[i], "lblName");
            _lblInfoDesc[i] = util.GetComponent<UILabel>(_goInfo[i], "lblDesc");
            _lblAbillityProb[i] = util.GetComponent<UILabel>(_goInfo[i], "now_Ability/lblAbillityProb/lblAbillityProb");
            _lblAfterEnchant[i] = util.GetComponent<UILabel>(_goInfo[i], "now_Ability/AfterEnchant/lblAfterEnchant");
            _lblMaxAbility[i] = util.GetComponent<UILabel>(_goInfo[i], "max_Ability/lblAfterEnchant");
            // Transform.Find returns null when the child does not exist. The effect is optional
            // per row: its slot stays null and CoNewAbilityEffect checks for that.
            Transform trnGoNewAbilityEffect = _goInfo[i].transform.Find("eff_open_a3_active");
            if (trnGoNewAbilityEffect != null)
            {
                _goNewAbilityEffect[i] = trnGoNewAbilityEffect.gameObject;
                _goNewAbilityEffect[i].SetActive(false);
            }
        }
        _goDefaultLabel = util.Find(this.gameObject, "RightInfo/Info/top_default");
        _goMaxLabel = util.Find(this.gameObject, "RightInfo/Info/top_max");

        _sldrDustCount = util.GetComponent<UIProgressBar>(this.gameObject, "RightInfo/DiceDust/Slider");
        _txtrDiceDust = util.GetComponent<UITexture>(this.gameObject, "RightInfo/DiceDust/imgDiceDust/txtrDiceDust");
        _lblDustCount = util.GetComponent<UILabel>(this.gameObject, "RightInfo/DiceDust/imgDiceDust/lblDustCount");
        _lblBtnComposeName = util.GetComponent<UILabel>(this.gameObject, "RightInfo/DiceDust/btnCompose/Compose/lblName");
        _lblBtnComposeValue = util.GetComponent<UILabel>(this.gameObject, "RightInfo/DiceDust/btnCompose/Compose/price/lblValue");
        _btnCompose = util.GetComponents<UIButton>(this.gameObject, "RightInfo/DiceDust/btnCompose");

        _goEff_btn_active = util.Find(this.gameObject, "eff_btn_active");
        _goComposeDiscount = util.Find(this.gameObject, "RightInfo/DiceDust/btnCompose/Discount");
        _lblComposeDiscountValue = util.GetComponent<UILabel>(this.gameObject, "RightInfo/DiceDust/btnCompose/Discount/num");
        _texVipGrade = util.GetComponent<UITexture>(this.gameObject, "RightInfo/DiceDust/btnCompose/Discount/ico_vip");

        // Compose, play and close buttons are wired here. The back button and a click on the
        // backboard also route to OnButton_btnClose, so every close path runs okAction.
        UIEventListener.Get(util.Find(this.gameObject, "RightInfo/DiceDust/btnCompose")).onClick = OnButton_btnCompose;
        UIEventListener.Get(util.Find(this.gameObject, "LeftInfo/btn_play")).onClick = OnButton_btn_play;
        UIEventListener.Get(util.Find(this.gameObject, "btnClose")).onClick = OnButton_btnClose;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btnClose");
        this._cbClickBackBoard = OnButton_btnClose;
    }

    public override void OnInitialized()
    {
        // Layer index resolved once and applied to the dice hierarchy at the end of OnInitialized.
        _layer_ui_2 = LayerMask.NameToLayer("UI_2");
        base.OnInitialized();

        InitComponent();

        // The popup argument must be a boxed int; the cast throws for any other type.
        _itemInfoID_Dice = (int)_PopupInfo.arg;
        // Seeds the stored grade with the current one, so the first Refresh finds no grade
        // increase and starts no reveal effect.
        _curDiceGrade = GameGlobal.Instance().Inventory.GetDiceEnchantGrade(_itemInfoID_Dice);
        Refresh(false, COMPOSE_RESULT_TOAST.NONE);

        // Runs after Refresh so that the dice models instantiated during Refresh are moved to the
        // UI_2 layer as well. NGUITools.SetLayer changes the object and all of its children.
        NGUITools.SetLayer(_aniDice.gameObject, _layer_ui_2);
    }

    // 주사위 강화 후, refresh 할 때는 이 함수를 호출해 줍니다.
    public void Refresh(bool isUpgrade, COMPOSE_RESULT_TOAST eComposeResultToast)
    {
        // Nothing on the popup is updated if the item table has no dice entry for this id.
        ITEM_DICE dice = null;
        DataManager.instance.GetItemInfo(_itemInfoID_Dice, out dice);
        if (dice == null)
            return;

        SetUI_Title();
        _lblDiceName.text = StringManager.Instance().GetString(dice.nameIndex);

        SetDice3D_Model(dice);

        // Grade read after the server update, compared below with _curDiceGrade.
        int _nextDiceGrade = GameGlobal.Instance().Inventory.GetDiceEnchantGrade(_itemInfoID_Dice);
        SetUI_StarCount(_nextDiceGrade, isUpgrade);
        SetUI_RightInfo(dice);
        SetUI_DiceDustCountAndButton();
        ShowResultToast(eComposeResultToast);

        // The number of ability rows at the old grade and at the new grade. For example, if the
        // count goes from 2 to 3, the coroutine receives 3 and reveals row index 2.
        int curAblityCount = DataManager.instance.GetDiceAbilityCount(_itemInfoID_Dice, _curDiceGrade);
        int newAbilityCount = DataManager.instance.GetDiceAbilityCount(_itemInfoID_Dice, _nextDiceGrade);

        if (newAbilityCount > curAblityCount)
            StartCoroutine(CoNewAbilityEffect(newAbilityCount));

        // Stored only after the comparison, so the next Refresh compares against this grade.
        _curDiceGrade = _nextDiceGrade;

        // Stays -1 if the left background sprite is not found; otherwise the stat display is drawn
        // relative to that sprite's depth.
        int baseDepth = -1;
        UISprite sprBgLeft = util.GetComponent<UISprite>(util.Find(this.gameObject, "LeftInfo/bg_img"));
        if (sprBgLeft != null)
            baseDepth = sprBgLeft.depth;
        util.ShowBuffStatDice(_goStatInfo, _itemInfoID_Dice, baseDepth, true);
    }

    void SetUI_Title()
    {
        // Picks a different title string depending on whether the user already owns this dice.
        USER_ITEM_DICE userItemDice = GameGlobal.Instance().Inventory.GetDice(_itemInfoID_Dice);
        if (userItemDice == null)
        {
            _lblPoupName.text = StringManager.Instance().GetString("s1659");
        }
        else
        {
            _lblPoupName.text = StringManager.Instance().GetString("s1665");
        }
    }

    void SetDice3D_Model(ITEM_DICE baseItemDice)
    {
        if (_isDice3DModelCreated)
            return;

        // The default prefab name is the icon path with its shop-icon folder removed. Table entry
        // 0 overrides it for the left model and entry 1 for the right.
        string prefabName = baseItemDice.prefabName.Replace("/icon_group/img_shop/", string.Empty);
        DICE_PREFAB_DATA dicePrefab = DataManager.instance.GetDicePrefab(baseItemDice.itemInfoID);
        if (dicePrefab != null && dicePrefab.prefabName[0].Length > 0)
            prefabName = dicePrefab.prefabName[0];

        // Prefabs are loaded from "Dice/" with the name in upper case.
        GameObject objLoad = ResourceManager.Load("Dice/" + prefabName.ToUpper()) as GameObject;
        GameObject goDice = ResourceManager.Instantiate(objLoad, _trnPivotDice3D_Left);
        // Prefabs that carry NoneRotateDice keep their own orientation; all others show a random
        // face.
        if (goDice.GetComponent<NoneRotateDice>() == null)
            goDice.transform.localEulerAngles = GetRandomDice3DModelRotation();

        // prefabName still holds the left name here. If entry 1 is empty, the right model uses the
        // same prefab as the left one.
        if (dicePrefab != null && dicePrefab.prefabName[1].Length > 0)
            prefabName = dicePrefab.prefabName[1];

        objLoad = ResourceManager.Load("Dice/" + prefabName.ToUpper()) as GameObject;
        goDice = ResourceManager.Instantiate(objLoad, _trnPivotDice3D_Right);
        if (goDice.GetComponent<NoneRotateDice>() == null)
            goDice.transform.localEulerAngles = GetRandomDice3DModelRotation();

        // Only element 5 of the tail and bounce effect name arrays is read. Each effect is placed
        // on both the left and right pivots.
        DICE_EFFECT diceEffect = DataManager.instance.GetDiceEffect(baseItemDice.itemInfoID);
        // Tail Effect
        if (!string.IsNullOrEmpty(diceEffect.tailEffectName[5]))
        {
            objLoad = ResourceManager.Load("Effect/Prefab/dice/" + diceEffect.tailEffectName[5]) as GameObject;
            ResourceManager.Instantiate(objLoad, _trnPivotEffectTailLeft);
            ResourceManager.Instantiate(objLoad, _trnPivotEffectTailRight);
        }
        // Bounce Effect
        if (!string.IsNullOrEmpty(diceEffect.bounceEffectName[5]))
        {
            // The first bounce prefab is named from the item id: id 7 gives
            // "dice_effect_bounce_07_0". The second comes from the table name.
            string perfabDice = string.Format("dice_effect_bounce_{0:00}_0", baseItemDice.itemInfoID);
            objLoad = ResourceManager.Load(string.Format("Effect/Prefab/dice/{0}", perfabDice)) as GameObject;
            ResourceManager.Instantiate(objLoad, _trnPivotEffectLeft1);
            ResourceManager.Instantiate(objLoad, _trnPivotEffectRight1);

            objLoad = ResourceManager.Load(string.Format("Effect/Prefab/dice/{0}", diceEffect.bounceEffectName[5])) as GameObject;
            ResourceManager.Instantiate(objLoad, _trnPivotEffectLeft2);
            ResourceManager.Instantiate(objLoad, _trnPivotEffectRight2);
        }

        // SoundName
        _swingSoundName = "Sound/" + baseItemDice.swingSoundName;
        _boundSoundName = "Sound/" + baseItemDice.boundSoundName;
        // The per-dice roll clip is used only if this Animation actually contains it; otherwise
        // the default name is kept.
        AnimationClip clip = _aniDice.GetClip(string.Format("dice_dust_compose_dice_3d_roll_{0}", baseItemDice.itemInfoID));
        if (clip != null)
            _rollAnimationName = string.Format("dice_dust_compose_dice_3d_roll_{0}", baseItemDice.itemInfoID);

        _isDice3DModelCreated = true;
    }

    void SetUI_RightInfo(ITEM_DICE baseItemDice)
    {
        int itemInfoID_dice = _itemInfoID_Dice;

        //# 오른쪽 UI Setting
        int abilityCount, abilityValue;
        long abilityProb = 0;       // 확률

        // A single inventory grade is used for every row.
        int userEnchantGrade = GameGlobal.Instance().Inventory.GetDiceEnchantGrade(itemInfoID_dice);
        for (int i = 0; i < MAX_INFO_COUNT; ++i)
        {
            // 일단 확률과 능력치 구하기
            DataManager.instance.GetDiceAbility(baseItemDice.abilityIndex, i, itemInfoID_dice, userEnchantGrade, out abilityCount, out abilityProb);

            // A negative abilityCount means the slot is unused for this dice, so the row is
            // hidden.
            if (0 > abilityCount)
            {
                _goInfo[i].SetActive(false);
                continue;
            }

            _goBlind[i].SetActive(abilityProb <= 0);

            // abilityCount is cast to the ability type that selects the row's name and description
            // strings.
            Define.ABILITY_TYPE eAbilityType = (Define.ABILITY_TYPE)abilityCount;
            _lblInfoName[i].text = StringManager.Instance().GetAbilityName(eAbilityType);
            _lblInfoDesc[i].text = StringManager.Instance().GetAbilityDesc(eAbilityType);

            // coin gain 능력치일 경우 => hard coding 포함됨
            if (abilityProb > 0 && abilityCount == (int)Define.ABILITY_TYPE.ABILITY_COIN_GAIN_UP)
            {
                int statBuff = DataManager.instance.GetDiceEventStatBuff(_itemInfoID_Dice, userEnchantGrade + 1, TimeManager.GetCurrntUTCTime());
                abilityProb += statBuff;
            }

            // The probability is shown as a whole number with "%", for example 15 gives "15%".
            _lblAbillityProb[i].text = abilityProb + "%";

            string txtAfterEnchant = "-";
            // enchantMax is the highest reachable grade. For example, enchantValueMax 6 gives
            // grade 5, which is six stars because the star count is grade + 1.
            int enchantValueMax = DataManager.instance.GetDiceEnchantInfo(itemInfoID_dice).enchantValueMax;
            int enchantMax = enchantValueMax - 1;
            // At the top grade the row shows the max column and the header switches to the max
            // label. The after-enchant text stays "-".
            if (userEnchantGrade == enchantMax)
            {
                _goMax[i].SetActive(true);
                _goNow[i].SetActive(false);

                DataManager.instance.GetDiceAbility(baseItemDice.abilityIndex, i, itemInfoID_dice, enchantMax, out abilityCount, out abilityProb);

                _goMaxLabel.SetActive(true);
                _goDefaultLabel.SetActive(false);

                if (abilityProb > 0 && abilityCount == (int)Define.ABILITY_TYPE.ABILITY_COIN_GAIN_UP)
                {
                    int statBuff = DataManager.instance.GetDiceEventStatBuff(_itemInfoID_Dice, userEnchantGrade + 1, TimeManager.GetCurrntUTCTime());
                    abilityProb += statBuff;
                }

                _lblMaxAbility[i].text = abilityProb + "%";
            }
            else
            {
                _goMax[i].SetActive(false);
                _goNow[i].SetActive(true);

                DataManager.instance.GetDiceAbility(baseItemDice.abilityIndex, i, itemInfoID_dice, enchantMax, out abilityCount, out abilityProb);
                if(abilityProb > 0 && abilityCount == (int)Define.ABILITY_TYPE.ABILITY_COIN_GAIN_UP)
                {
                    int statBuff = DataManager.instance.GetDiceEventStatBuff(_itemInfoID_Dice, userEnchantGrade + 1, TimeManager.GetCurrntUTCTime());
                    abilityProb += statBuff;
                }

                txtAfterEnchant = abilityProb + "%";
            }

            _lblAfterEnchant[i].text = txtAfterEnchant;
            // Rows are activated last, so a row hidden by an earlier Refresh reappears once its
            // slot is valid.
            _goInfo[i].SetActive(true);
        }
    }

    void SetUI_DiceDustCountAndButton()
    {
        USER_ITEM_DICE userItemDice = GameGlobal.Instance().Inventory.GetDice(_itemInfoID_Dice);
        // The compose button label depends on whether the dice is owned.
        if (userItemDice == null)
        {
            _lblBtnComposeName.text = StringManager.Instance().GetString("b1078");
        }
        else
        {
            _lblBtnComposeName.text = StringManager.Instance().GetString("b1079");
        }

        _curOwnDiceDustCount = GameGlobal.Instance().Inventory.GetOwnDiceDustCount(_itemInfoID_Dice);
        int curDiceGrade = GameGlobal.Instance().Inventory.GetDiceEnchantGrade(_itemInfoID_Dice);
        // An unowned dice is priced at its current grade, which is the creation cost. An owned
        // dice is priced at the next grade: grade 2 uses the grade 3 cost.
        int nextDiceGrade = userItemDice == null ? curDiceGrade : curDiceGrade + 1;           // 가진 주사위(userDice != null)

        _needDiceDustCount = DataManager.instance.GetDiceEnchantDustNeedValue(_itemInfoID_Dice, nextDiceGrade);
        _needGold = DataManager.instance.GetDiceEnchantGoldNeedValue(_itemInfoID_Dice, nextDiceGrade);
        // The VIP discount applies only to gold, and only for an owned dice. For example, 20% of
        // 999 gives 999 × 0.8 = 799.2, which the long cast truncates to 799. The badge is shown
        // only if both the discount and the resulting gold are above zero.
        if (userItemDice != null)
        {
            int discount = GameGlobal.Instance().curUserVipInfo.discountEnchant_dice;
            double discountRate = (100 - discount) * 0.01;
            _needGold = (long)(_needGold * discountRate);
            _goComposeDiscount.SetActive(discount > 0 && _needGold > 0);
            _lblComposeDiscountValue.text = string.Format("{0}%", discount);
        }
        UtilForNGUI.SetTexture2(_texVipGrade, StringManager.Instance().GetTextureNameVIP());

        // update ui - dust icon, slider, label, button
        {
            ITEM_DICE_DUST chkItemTable;
            // The dust icon comes from the dust item with the same id and is left unchanged if
            // that entry is missing.
            if (DataManager.instance.GetItemInfo(_itemInfoID_Dice, out chkItemTable))
            {
                string strIcon = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.DICE_DUST, chkItemTable.prefabName);
                UtilForNGUI.SetTexture2(_txtrDiceDust, strIcon);
            }

            // For example, 30 owned and 50 needed shows "30/50" and a slider filled to 30/50.
            _lblDustCount.text = string.Format("{0:0}/{1:0}", _curOwnDiceDustCount, _needDiceDustCount);
            UtilForNGUI.SetSliderValue(_sldrDustCount, (float)_curOwnDiceDustCount, _needDiceDustCount);

            // A dust cost of zero means there is nothing left to compose. The label and button
            // show the same string, and the slider is set full.
            if (_needDiceDustCount == 0)
            {
                _lblDustCount.text = StringManager.Instance().GetString("s1657");
                UtilForNGUI.SetSliderValue(_sldrDustCount, 1, 1);
                _lblBtnComposeName.text = StringManager.Instance().GetString("s1657");
            }

            // Gold is shown with culture-specific thousands separators, or "-" when it is zero.
            _lblBtnComposeValue.text = (_needGold == 0) ? "-" : _needGold.ToString("N0", ResourceManager.GetCultureInfo());
        }

        // update information
        DICE_ENCHANT_INFO enchantInfo = DataManager.instance.GetDiceEnchantInfo(_itemInfoID_Dice);
        // The button is disabled once the next grade would reach enchantValueMax. With a maximum
        // of 6, grade 5 gives 6 >= 6.
        if ((curDiceGrade + 1) >= enchantInfo.enchantValueMax)
        {
            UtilForNGUI.SetButtonEnable(_btnCompose, false);
            _goComposeDiscount.SetActive(false);
        }

        // The ready effect is shown only when some dust is needed and the owned amount covers it.
        if (_needDiceDustCount == 0 || _curOwnDiceDustCount < _needDiceDustCount)
            _goEff_btn_active.SetActive(false);
        else if (_needDiceDustCount <= _curOwnDiceDustCount)
            _goEff_btn_active.SetActive(true);
    }

    void ShowResultToast(COMPOSE_RESULT_TOAST eComposeResultToast)
    {
        if (eComposeResultToast == COMPOSE_RESULT_TOAST.NONE)
            return;

        // The toast is shown only after a create or enchant, when the dice must already be in the
        // inventory.
        USER_ITEM_DICE userItemDice = GameGlobal.Instance().Inventory.GetDice(_itemInfoID_Dice);
        if (userItemDice == null)
        {
            MLog.LogError("Should not come here!!! must exist userItemDice!!");
            return;
        }

        // The grade has already been updated, and + 1 turns it into the star count that
        // SetUI_StarCount shows.
        int nextDiceGrade = GameGlobal.Instance().Inventory.GetDiceEnchantGrade(_itemInfoID_Dice) + 1;

        ITEM_DICE itemInfo = null;
        DataManager.instance.GetItemInfo(_itemInfoID_Dice, out itemInfo);
        if (itemInfo == null)
            return;

        string diceName = StringManager.Instance().GetString(itemInfo.nameIndex);
        string strToastMsg = string.Empty;

        switch (eComposeResultToast)
        {
            case COMPOSE_RESULT_TOAST.CREATED:
                strToastMsg = StringManager.Instance().GetSpecialString("dice_create", diceName);
                break;
            case COMPOSE_RESULT_TOAST.ENCHANTED:
                // _needDiceDustCount was recomputed for the new grade earlier in Refresh. Zero
                // here therefore means the dice just reached the top grade, so the max-upgrade
                // message is used.
                if (_needDiceDustCount == 0)
                    strToastMsg = StringManager.Instance().GetSpecialString("dice_maxupgrade", diceName, nextDiceGrade);
                else
                    strToastMsg = StringManager.Instance().GetSpecialString("dice_upgrade", diceName, nextDiceGrade);
                break;
        }

        PopupManager.ShowToast(strToastMsg);
    }

    void SetUI_StarCount(int grade, bool isUpgrade)
    {
        // The star count is one more than the grade. For example, grade 2 gives 3 stars, which is
        // odd, so the five-star set gets Blue and the four-star set gets Purple.
        int starCount = grade + 1;
        if (starCount % 2 == 1)
        {
            SetUIFormat_StarCount(starCount, _textureGuider, _txtrStar5);
            SetUIFormat_StarCount(starCount + 1, _textureGuider, _txtrStar4);
        }
        else if (starCount % 2 == 0)
        {
            SetUIFormat_StarCount(starCount, _textureGuider, _txtrStar4);
            SetUIFormat_StarCount(starCount + 1, _textureGuider, _txtrStar5);
            SetUIFormat_StarCount(starCount, _textureGuider, _txtrStar6);
        }

        PlayStarAnimation(grade, isUpgrade);
    }

    void SetUIFormat_StarCount(int starCount, TextureGuider textureGuider, UITexture[] txtrStar)
    {
        UnityEngine.Texture textureStar = null;

        // Maps a star count to a texture key in the TextureGuider. Counts 1 and 2 share Bronze,
        // and any count without a case keeps Bronze.
        string grade = "Bronze";
        switch(starCount)
        {
        case 1:
        case 2: grade = "Bronze"; break;
        case 3: grade = "Blue"; break;
        case 4: grade = "Purple"; break;
        case 5: grade = "Gold"; break;
        case 6: grade = "Star_6"; break;
        }

        textureStar = textureGuider.GetTexture(grade);

        // after enchant grade=6 - not cases over 7
        for(int i = 0; i < txtrStar.Length; ++i)
        {
            txtrStar[i].mainTexture = textureStar;
        }
    }

    void PlayStarAnimation(int grade, bool isUpgrade)
    {
        int starCount = grade + 1;
        // Picks the idle clip that matches the star count; counts without a case use the six-star
        // clip.
        string aniName = "dice_dust_compose_stand_6star";
        switch (starCount)
        {
        case 1: aniName = "dice_dust_compose_stand_1star"; break;
        case 2: aniName = "dice_dust_compose_stand_2star"; break;
        case 3: aniName = "dice_dust_compose_stand_3star"; break;
        case 4: aniName = "dice_dust_compose_stand_4star"; break;
        case 5: aniName = "dice_dust_compose_stand_5star"; break;
        case 6: aniName = "dice_dust_compose_stand_6star"; break;
        }

        // After an upgrade, the matching "upgrade_to" clip replaces the idle clip. One star has no
        // upgrade clip because no grade upgrades into it.
        if (isUpgrade)
        {
            switch (starCount)
            {
            case 2: aniName = "dice_dust_compose_upgrade_to_2star"; break;
            case 3: aniName = "dice_dust_compose_upgrade_to_3star"; break;
            case 4: aniName = "dice_dust_compose_upgrade_to_4star"; break;
            case 5: aniName = "dice_dust_compose_upgrade_to_5star"; break;
            case 6: aniName = "dice_dust_compose_upgrade_to_6star"; break;
            }
        }
        _aniStar.Play(aniName);
    }

    public void OnButton_btnClose(GameObject btnobj)
    {
        // The caller's okAction runs before the popup closes.
        if(_PopupInfo.okAction != null)
        {
            _PopupInfo.okAction();
        }
        PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
    }

    public void OnButton_btnCompose(GameObject btnObj)
    {
        // The checks run in a fixed order: no dust cost left, then gold through the wallet check,
        // then dust. Gold is therefore checked before dust.
        if (_needDiceDustCount == 0)
        {
            PopupManager.ShowToastID("GOODS_SMELT_ERROR2");
            return;
        }

        if (!util.CheckWallet(Define.ITEM_TYPE.ITEM_TYPE_GOLD, _needGold, this))
        {
            return;
        }

        if (_needDiceDustCount > _curOwnDiceDustCount)
        {
            // 나무 주사위는 이벤트 때 무료로 드릴 수 있으니까 예외처리합니다
            if (_itemInfoID_Dice == 10)
            {
                // For this dice id a plain OK popup is shown and there is no redirect to dust
                // creation.
                PopupManager.ShowPopupEx(
                    new PopupInfo()
                    {
                        popupType = PopupManager.POPUPTYPE.OK,
                        message = StringManager.Instance().GetString("s2440"),
                    });
                return;
            }

            //"먼지가 부족합니다." 뜨고
            //-> 확인 누르면
            // x=닫히면서
            // "먼지" 생성창이 열림
            string messageText = StringManager.Instance().GetString("s1975");
            // On OK, this popup closes and the dust gacha popup opens. Cancel leaves this popup
            // open.
            PopupManager.ShowPopupEx(new PopupInfo()
            {
                isLock = true,
                popupType = PopupManager.POPUPTYPE.OKCANCEL,
                message = messageText,
                okAction = () =>
                {
                    PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);

                    PopupManager.ShowWaitPopupEx(new PopupInfo() { isLock = true, popupType = PopupManager.POPUPTYPE.DICE_DUST_GACHA });
                },
            });

            return;
        }

        // An unowned dice is bought with the dust item's seq. An owned dice is enchanted using
        // both the dice seq and the dust seq.
        USER_ITEM_DICE userItemDice = GameGlobal.Instance().Inventory.GetDice(_itemInfoID_Dice);
        if (userItemDice == null)
        {
            USER_ITEM_OTHER userItemOther = GameGlobal.Instance().Inventory.GetOtherItem(Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST, _itemInfoID_Dice);
            NetworkProcess.Instance().Send_CG_BUY_ITEM_DICE(_itemInfoID_Dice, userItemOther.seq);
        }
        else
        {
            USER_ITEM_OTHER userItemOther = GameGlobal.Instance().Inventory.GetOtherItem(Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST, _itemInfoID_Dice);
            NetworkProcess.Instance().Send_CG_ENCHANT_DICE(userItemDice.seq, userItemOther.seq);
        }
    }

    public void OnButton_btn_play(GameObject go)
    {
        // Stop ends any roll in progress before the roll clip is set and played again.
        _aniDice.Stop();
        _aniDice.clip = _aniDice.GetClip(_rollAnimationName);
        _aniDice.Play();
        // CompleteOthers starts the idle clip only after the roll clip finishes.
        _aniDice.PlayQueued("dice_dust_compose_dice_3d_idle", QueueMode.CompleteOthers);

        SoundManager.instance.Play(new SoundInfo() { soundName = _swingSoundName });
        // The coroutine is started by name, so StopCoroutine with the same name can cancel a
        // pending bounce. Repeated taps then restart the timing instead of stacking sounds.
        StopCoroutine("PlayBounceSound_1");
        StartCoroutine("PlayBounceSound_1");
    }

    IEnumerator PlayBounceSound_1()
    {
        // The first bounce sound plays 1 s after the swing. Random.Range(0, 4) picks a suffix from
        // 0 to 3.
        yield return new WaitForSeconds(1f);
        int rand = UnityEngine.Random.Range(0, 4);
        MLog.Log("PlayBounceSound_1-1");
        SoundManager.instance.Play(new SoundInfo() { soundName = string.Format("{0}{1}", _boundSoundName, rand) });
        yield return new WaitForSeconds(0.4f);
        // The second bounce sound plays 0.4 s later with the next suffix, wrapping from 3 back to
        // 0.
        rand = (rand + 1) % 4;
        MLog.Log("PlayBounceSound_1-2");
        SoundManager.instance.Play(new SoundInfo() { soundName = string.Format("{0}{1}", _boundSoundName, rand) });
    }

    Vector3 GetRandomDice3DModelRotation()
    {
        Vector3 rotation = new Vector3();

        // Random.Range(1, 7) returns 1 to 6. Each case turns the dice 90, 180 or 270 degrees about
        // X or Z, so every call returns one of six rotations.
        switch (UnityEngine.Random.Range(1, 7))
        {
            case 1:
                rotation.x = 90f;
                break;
            case 2:
                rotation.x = 180f;
                break;
            case 3:
                rotation.x = 270f;
                break;
            case 4:
                rotation.z = 90f;
                break;
            case 5:
                rotation.z = 180f;
                break;
            case 6:
                rotation.z = 270f;
                break;
        }

        return rotation;
    }

    // coroutine _ new ability effect
    IEnumerator CoNewAbilityEffect(int newAbilityCount)
    {
        // 스크롤 포지션을 맨 위부터 시작한다.
        _scrollView.ResetPosition();
        // 다음 프레임에서 레이아웃이 완전히 구성되고 나야 메서드 사용이 가능하기 때문에 함수를 호출함.
        yield return null;
        // Bounds restriction is turned off so the spring can move the view freely; it is restored
        // at the end.
        _scrollView.restrictWithinPanel = false;
        // The new row is the last unlocked one: a count of 3 gives row index 2, which stays
        // covered until the scroll ends.
        int infoIndex = newAbilityCount - 1;
        _goBlind[infoIndex].SetActive(true);
        UIPanel panel = _scrollView.GetComponent<UIPanel>();
        Vector2 panelOriginOffset = panel.clipOffset;
        // Scroll distance is the height of the rows up to the new one minus the clip height, never
        // negative. For example, cell height 100 with 4 rows and a clip height of 300 gives diffY
        // 100.
        float toNewAbilityCellHeight = _grid.cellHeight * newAbilityCount;
        float diffY = toNewAbilityCellHeight - _scrollView.panel.baseClipRegion.w;
        diffY = Mathf.Max(0f, diffY);
        float targetY = _scrollViewOriginPosY + diffY;

        // SpringVal eases toward targetY, and its finish callback ends the loop.
        SpringVal springVal = util.GetOrAddComponent<SpringVal>(_scrollView.gameObject);
        bool moveFinished = false;
        springVal._TargetVal = targetY;
        springVal.enabled = true;
        springVal._OnFinished = () => moveFinished = true;

        while (!moveFinished)
        {
            // Each frame copies the spring value into the view's Y. It also shifts clipOffset by
            // the same distance the other way, so the clip window stays in place on screen while
            // the content scrolls.
            _scrollView.transform.localPosition = new Vector3(_scrollView.transform.localPosition.x, springVal._CurVal, _scrollView.transform.localPosition.z);
            float diffPosY = _scrollViewOriginPosY - _scrollView.transform.localPosition.y;
            panel.clipOffset = new Vector2(panelOriginOffset.x, panelOriginOffset.y + diffPosY);

            yield return null;
        }

        // Sets the final clip offset from diffY directly, which matches the position the spring
        // settles on.
        panel.clipOffset = new Vector2(panelOriginOffset.x, panelOriginOffset.y - diffY);

        // The reveal effect and sound play only when the row has the optional effect child. The
        // cover and bounds restriction are restored either way.
        if (_goNewAbilityEffect[infoIndex] != null)
        {
            _goNewAbilityEffect[infoIndex].SetActive(true);
            SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/FX_Dice6Upgrade" });
        }
        _goBlind[infoIndex].SetActive(false);
        _scrollView.restrictWithinPanel = true;
    }
}
