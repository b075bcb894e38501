/*
 * Plays the reveal sequence for a goods gacha result and lets the player flip each result card to
 * see what was drawn. OnInitialized finds the scene objects, wires the clicks and reads the ARG.
 * SetInfo then fills up to five card slots and starts CoPlay, which runs the pack animation and,
 * once it ends, idles the cards and offers the all-view button. Every per-card lookup goes through
 * _dicSlotNums, which maps the number of goods to the slot indices they occupy, so a list index
 * and its slot index can differ. Card clicks flip a slot through ProcessCardClick and then show
 * its description; once every used slot is open, bonus toasts appear and the confirm and one-more
 * buttons replace all-view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 굿즈 가챠 결과화면
/// 결과화면은 굿즈 팝업의 카메라2에서 랜더링한다.
/// </summary>
public class POPUP_goods_gacha_result : POPUP_Base
{
    /// <summary>
    /// Passed in as _PopupInfo.arg. _Grade picks the effect and the sound for the whole result,
    /// while each Goods' own _grade and _star pick that card's open animation and star effects.
    /// </summary>
    public struct ARG
    {
        /// <summary>결과물 전용 UI bundle 명</summary>
        public string _GachaDisplayResource;
        /// <summary>굿즈 가챠 한번 더</summary>
        public bool _OneMore;
        /// <summary>결과물의 등급(1 : 일반, 2~4 : 이벤트)</summary>
        public int _Grade;
        /// <summary>결과물 리스트</summary>
        public List<Goods> _goods_list;
        /// <summary>구매한 product ID</summary>
        public int _product_id;
        /// <summary>재시도 팝업 호출에 필요한 Gacha정보</summary>
        public GACHA_MALL_INFO _gachaInfo;
    }

    /// <summary>
    /// Set once from _PopupInfo.arg in OnInitialized before SetInfo runs; every later method reads
    /// it.
    /// </summary>
    private ARG _arg;

    /// <summary>결과가 show 될 object</summary>
    private GameObject[] _pivotAnis = new GameObject[5];
    /// <summary>카드 오픈 여부</summary>
    private bool[] _overturnCard = new bool[5];
    /// <summary>굿즈 슬롯 번호</summary>
    private Dictionary<int, List<int>> _dicSlotNums = new Dictionary<int, List<int>>();
    /// <summary>열린 카드 정보</summary>
    private GoodsInfo[] _goods_info = new GoodsInfo[5];

    /// <summary>카메라2 좌측 버튼</summary>
    private GameObject _goBtnConfirm;
    /// <summary>카메라2 우측버튼 위쪽 버튼</summary>
    private GameObject _goBtnAllView;
    /// <summary>카메라2 우측버튼 아래쪽 버튼</summary>
    private GameObject _goBtnOneMore;
    /// <summary>카메라2의 배경</summary>
    private MeshRenderer[] _meshRenderer = new MeshRenderer[4];
    /// <summary>카메라2의 팩 연출 오브젝트</summary>
    private GameObject _goEffectPack5;
    /// <summary>카메라2의 팩 연출 오브젝트</summary>
    private GameObject _goEffectPack1;
    /// <summary>카메라4의 일반 등급 연출 오브젝트</summary>
    private GameObject _goEffectNormal;
    /// <summary>카메라4의 이벤트 등급 연출 오브젝트</summary>
    private GameObject _goEffectEvent;
    /// <summary>
    /// The icon and price label on the one-more button are filled in SetInfo only when _gachaInfo
    /// is not null.
    /// </summary>
    private UITexture _ui_texture_sell_item;
    private UILabel _ui_label_sell_cost;

    public POPUP_goods_gacha_result()
    {
    }

    /// <summary>
    /// Holds one slot's description box and its labels; the array index is the slot index, not the
    /// goods list index.
    /// </summary>
    private struct GoodsInfo
    {
        public GameObject _go_info;
        public UILabel _ui_label_name;
        public UILabel _ui_label_desc;
    }

    /// <summary>
    /// Must run before SetInfo, which indexes _pivotAnis, _goods_info and _dicSlotNums. Calling it
    /// twice would throw, because Dictionary.Add rejects the keys 1 to 5 when they are already
    /// present.
    /// </summary>
    private void InitComponent()
    {
        for (int i = 0; i < _pivotAnis.Length; i++)
        {
            // The pivot_1 to pivot_5 objects map to slot indices 0 to 4.
            _pivotAnis[i] = util.Find(gameObject, string.Format("art_cam_3/Anchor/card/pivot_{0}/card_ani", i + 1));
        }
        _goBtnConfirm = util.Find(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_confirm");
        _goBtnAllView = util.Find(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_all_view");
        _goBtnOneMore = util.Find(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_one_more");

        _ui_label_sell_cost = util.GetComponent<UILabel>(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_one_more/upgrade/lblPrice");
        _ui_texture_sell_item = util.GetComponent<UITexture>(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_one_more/upgrade/ico_flour");

        _meshRenderer[0] = util.GetComponent<MeshRenderer>(gameObject, "art_cam_2/goods_five_box1/skill_card_ani/skill_card_top");
        _meshRenderer[1] = util.GetComponent<MeshRenderer>(gameObject, "art_cam_2/goods_five_box1/skill_card_ani/skill_card_bot");
        _meshRenderer[2] = util.GetComponent<MeshRenderer>(gameObject, "art_cam_2/goods_one_box1/skill_card_ani/skill_card_top");
        _meshRenderer[3] = util.GetComponent<MeshRenderer>(gameObject, "art_cam_2/goods_one_box1/skill_card_ani/skill_card_bot");

        _goEffectPack1 = util.Find(gameObject, "art_cam_2/goods_one_box1");
        _goEffectPack5 = util.Find(gameObject, "art_cam_2/goods_five_box1");
        _goEffectNormal = util.Find(gameObject, "art_cam_4/eff_goods_origin");
        _goEffectEvent = util.Find(gameObject, "art_cam_4/eff_goods_event");

        for (int i = 0; i < _goods_info.Length; i++)
        {            
            _goods_info[i] = new GoodsInfo();
            // Builds slot_01 to slot_05 from i + 1; for example, i = 4 gives slot_05.
            _goods_info[i]._go_info = util.Find(gameObject, string.Format("art_cam_3/Anchor/slot_0{0}_info", i + 1));
            _goods_info[i]._ui_label_name = util.GetComponent<UILabel>(gameObject, string.Format("art_cam_3/Anchor/slot_0{0}_info/back/name", i + 1));
            _goods_info[i]._ui_label_desc = util.GetComponent<UILabel>(gameObject, string.Format("art_cam_3/Anchor/slot_0{0}_info/back/desc", i + 1));
            _goods_info[i]._go_info.SetActive(false);
        }
        // Key is the goods count and value is the slots used, in list order: 1 good uses slot 2, 2
        // use slots 1 and 2, 3 use slots 1 to 3, 4 use slots 0 to 3, and 5 use all five.
        List<int> slotNum1 = new List<int>();
        slotNum1.Add(2);
        List<int> slotNum2 = new List<int>();
        slotNum2.Add(1);
        slotNum2.Add(2);
        List<int> slotNum3 = new List<int>();
        slotNum3.Add(1);
        slotNum3.Add(2);
        slotNum3.Add(3);
        List<int> slotNum4 = new List<int>();
        slotNum4.Add(0);
        slotNum4.Add(1);
        slotNum4.Add(2);
        slotNum4.Add(3);
        List<int> slotNum5 = new List<int>();
        slotNum5.Add(0);
        slotNum5.Add(1);
        slotNum5.Add(2);
        slotNum5.Add(3);
        slotNum5.Add(4);

        _dicSlotNums.Add(1, slotNum1);
        _dicSlotNums.Add(2, slotNum2);
        _dicSlotNums.Add(3, slotNum3);
        _dicSlotNums.Add(4, slotNum4);
        _dicSlotNums.Add(5, slotNum5);
        // The card back of each pivot is the flip target. The goods hexa placed on the pivot in
        // SetInfo gets the description click instead.
        GameObject btn_card_0 = util.Find(_pivotAnis[0], "img_skillcard_back");
        GameObject btn_card_1 = util.Find(_pivotAnis[1], "img_skillcard_back");
        GameObject btn_card_2 = util.Find(_pivotAnis[2], "img_skillcard_back");
        GameObject btn_card_3 = util.Find(_pivotAnis[3], "img_skillcard_back");
        GameObject btn_card_4 = util.Find(_pivotAnis[4], "img_skillcard_back");
        UIEventListener.Get(btn_card_0).onClick = OnButton_btn_card_0;
        UIEventListener.Get(btn_card_1).onClick = OnButton_btn_card_1;
        UIEventListener.Get(btn_card_2).onClick = OnButton_btn_card_2;
        UIEventListener.Get(btn_card_3).onClick = OnButton_btn_card_3;
        UIEventListener.Get(btn_card_4).onClick = OnButton_btn_card_4;
        UIEventListener.Get(_goBtnConfirm).onClick = OnButton_btn_confirm;
        UIEventListener.Get(_goBtnAllView).onClick = OnButton_btn_allview;
        UIEventListener.Get(_goBtnOneMore).onClick = OnButton_btn_onemore;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // The three bottom buttons stay hidden until CoPlay or the last card flip turns them on.
        _goBtnConfirm.SetActive(false);
        _goBtnAllView.SetActive(false);
        _goBtnOneMore.SetActive(false);
        // The back button first acts as all-view. Wait = true holds it back until CoPlay clears
        // it, and CoPlay does so only when the all-view button is shown.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_allview", 0);
        BackButtonController.instance.Wait = true;

        _arg = (ARG)_PopupInfo.arg;
        SetInfo();

        // Stays true while this popup is open; Close resets it and then calls
        // ShowBundleChangePopup.
        ChatManager.Instance._isIgnoreChangedBundle = true;
    }

    private void SetInfo()
    {
        // One prefab is loaded and instantiated once per good under that good's pivot, so the hexa
        // takes the pivot's layer.
        GameObject prefabBtnDesc = ResourceManager.Load("Prefab/GUI/Goods/ITEM_GOODS_HEXA") as GameObject;
        for (int i = 0; i < _arg._goods_list.Count; ++i)
        {
            // Converts list position to slot; for example, with 3 goods, i = 0 lands in slot 1 and
            // i = 2 in slot 3.
            int slot = _dicSlotNums[_arg._goods_list.Count][i];
            GameObject goHexa = ResourceManager.Instantiate(prefabBtnDesc, _pivotAnis[slot].transform, _pivotAnis[slot].gameObject.layer);            
            ITEM_GoodsHexa hexa = goHexa.AddComponent<ITEM_GoodsHexa>();
            hexa.Initialize(null);
            hexa.SetGoods(_arg._goods_list[i]);
            hexa.SetGachaBack(_arg._goods_list[i]._grade);

            // Each slot gets its own handler because the NGUI click delegate passes only the
            // GameObject, not the slot index.
            switch (slot)
            {
                case 0:
                    UIEventListener.Get(goHexa).onClick = OnButton_btn_desc_0;
                    break;
                case 1:
                    UIEventListener.Get(goHexa).onClick = OnButton_btn_desc_1;
                    break;
                case 2:
                    UIEventListener.Get(goHexa).onClick = OnButton_btn_desc_2;
                    break;
                case 3:
                    UIEventListener.Get(goHexa).onClick = OnButton_btn_desc_3;
                    break;
                case 4:
                    UIEventListener.Get(goHexa).onClick = OnButton_btn_desc_4;
                    break;
            }

            // Description text is stored per slot, so ShowGoodsDesc can show it later by slot
            // index alone.
            _goods_info[slot]._ui_label_name.text = _arg._goods_list[i]._name;
            _goods_info[slot]._ui_label_desc.text = _arg._goods_list[i]._desc;
        }

        if (_arg._gachaInfo != null)
        {
            MALL_INFO mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, 2, _arg._gachaInfo.productID);
            // discount_wday is indexed by today's day of week, and an entry of 1 switches to the
            // discount price table.
            bool isDiscount = _arg._gachaInfo.discount_wday[(int)TimeManager.NowDayOfWeek()] == 1;
            int buyCount = GachaPopupBase.GetBuyCount(GACHA_MALL_INDEX.GACHA_MALL_INDEX_GOODS, mallInfo);
            // The buy count indexes both price arrays. For example, with buyCount 1 on a discount
            // day, discountPrice[1] is shown and formatted with group separators.
            long priceItemValue = isDiscount ? _arg._gachaInfo.discountPrice[buyCount] : _arg._gachaInfo.priceItemValue[buyCount];
            _ui_label_sell_cost.text = priceItemValue.ToString("N0", ResourceManager.GetCultureInfo());

            string textureName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_arg._gachaInfo.priceItemType, 0);
            UtilForNGUI.SetTexture2(_ui_texture_sell_item, textureName);
        }
        // Stopping by name before starting keeps a single CoPlay running if SetInfo is ever called
        // again.
        StopCoroutine("CoPlay");
        StartCoroutine("CoPlay");
    }

    /// <summary>
    /// Drives the opening animation, then leaves the cards idling and waiting to be flipped; it
    /// reads _arg and the objects found in InitComponent.
    /// </summary>
    private IEnumerator CoPlay()
    {
        string materialName = GetMaterialName();
        GameObject goEffect = GetEffectGameObject();
        goEffect.SetActive(true);

        // More than one good shows the five-pack object, and a single good shows the one-pack
        // object.
        if (_arg._goods_list.Count > 1)
        {
            _goEffectPack5.SetActive(true);
        }
        else
        {
            _goEffectPack1.SetActive(true);
        }

        // The same material goes on the top and bottom renderers of both packs, whichever pack is
        // active.
        Material m = ResourceManager.Load(materialName, typeof(Material)) as Material;
        for (int i = 0; i < _meshRenderer.Length; ++i)
        {
            _meshRenderer[i].material = m;
        }

        // The volume is lowered while the pack sound plays and raised to 0.6 after the animation
        // ends.
        SoundManager.instance.SetVolume(0.2f);
        string sound = GetSoundName();
        SoundManager.instance.Play(new SoundInfo() { soundName = sound, isBGM = false });

        string anim = GetAniName();
        for (int i = 0; i < _arg._goods_list.Count; ++i)
        {
            int slot = _dicSlotNums[_arg._goods_list.Count][i];
            Transform tr = null;
            // Only goods with _grade above 1 get a star effect, named from _star. For example,
            // _star 3 looks for eff_goods_gacha_3sung; if no such child exists, Find returns null
            // and nothing is turned on.
            if (_arg._goods_list[i]._grade > 1)
            {
                tr = _pivotAnis[slot].transform.Find(string.Format("eff_goods_gacha_{0}sung", _arg._goods_list[i]._star));
            }
            if (tr != null)
            {
                tr.gameObject.SetActive(true);
            }
        }

        // Blocks until this popup's own Animation finishes the count-specific clip from
        // GetAniName.
        yield return StartCoroutine(util.WaitAnimation(GetComponent<Animation>(), anim));

        SoundManager.instance.SetVolume(0.6f);

        // All-view is offered only for more than one good, and only then is the back button
        // released.
        _goBtnAllView.SetActive(_arg._goods_list.Count > 1);
        if (_goBtnAllView.activeInHierarchy)//all view가 켜져있다면 wait해제, 닫기버튼 활성화되게 설정
        {
            BackButtonController.instance.Wait = false;
        }

        for (int i = 0; i < _arg._goods_list.Count; ++i)
        {
            int slot = _dicSlotNums[_arg._goods_list.Count][i];
            _pivotAnis[slot].GetComponent<Animation>().Play("goods_gacha_result_goods_idle");
            // Goods of grade 1 or below use the shared special idle effect, and higher grades
            // replace it with the star-specific one.
            Transform tr = _pivotAnis[slot].transform.Find("eff_goods_gacha_special_idle");
            if (_arg._goods_list[i]._grade > 1)
            {
                tr = _pivotAnis[slot].transform.Find(string.Format("eff_goods_gacha_special_idle_{0}sung", _arg._goods_list[i]._star));
            }
            if (tr != null)
            {
                tr.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>결과물 전용 UI bundle 명</summary>
    private string GetMaterialName()
    {
        // Loads from the Effect/Material folder, using the resource name carried in the ARG.
        return string.Format("Effect/Material/{0}", _arg._GachaDisplayResource);
    }

    /// <summary>결과물 등급에 따른 연출 object</summary>
    private GameObject GetEffectGameObject()
    {
        // _Grade 1 or below uses the normal effect. Higher grades get the event effect.
        if (_arg._Grade <= 1)
        {
            return _goEffectNormal;
        }

        return _goEffectEvent;
    }

    /// <summary>결과물 등급과 카운트에 따른 사운드 명칭</summary>
    private string GetSoundName()
    {
        // A single good always gets Buy1 whatever the grade. Multiple goods get Buy2 for grade 1
        // or below and Buy3 above it.
        if (_arg._Grade <= 1)
        {
            if (_arg._goods_list.Count == 1)
            {
                return "Sound/FX_Skillcard_Buy1";
            }
            else
            {
                return "Sound/FX_Skillcard_Buy2";
            }
        }
        else
        {
            if (_arg._goods_list.Count == 1)
            {
                return "Sound/FX_Skillcard_Buy1";
            }
            else
            {
                return "Sound/FX_Skillcard_Buy3";
            }
        }
    }

    /// <summary>결과물 수에 따른 애니매이션 명칭</summary>
    private string GetAniName()
    {
        // Any count other than 2 to 5 falls back to "one"; for example, 3 goods play
        // goods_gacha_result_three.
        string type = "one";
        if (_arg._goods_list.Count == 2)
        {
            type = "two";
        }
        else if (_arg._goods_list.Count == 3)
        {
            type = "three";
        }
        else if (_arg._goods_list.Count == 4)
        {
            type = "four";
        }
        else if (_arg._goods_list.Count == 5)
        {
            type = "five";
        }

        string aniName = string.Format("goods_gacha_result_{0}", type);

        return aniName;
    }

    /// <summary>
    /// Closes by popup type and then lets the chat manager show any bundle-change popup it held
    /// back while this was open.
    /// </summary>
    private void Close()
    {
        PopupManager.ClosePopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.COMMON_GACHA_RESULT }, this.gameObject);

        ChatManager.Instance._isIgnoreChangedBundle = false;
        ChatManager.Instance.ShowBundleChangePopup();
    }

    /// <summary> 카드 모두 오픈 했는지 체크
    /// </summary>
    private bool IsOverturnAll()
    {
        // Checks only the slots in use. For example, with 2 goods only slots 1 and 2 must be open,
        // and the unused slots 0, 3 and 4 never block completion.
        for (int i = 0; i < _arg._goods_list.Count; ++i)
        {
            int slot = _dicSlotNums[_arg._goods_list.Count][i];
            if (_overturnCard[slot] == false)
                return false;
        }

        return true;
    }

    #region desc click

    /// <summary>굿즈 정보 팝업 설명 상자 클릭</summary>
    private void OnButton_btn_desc_0(GameObject btn_obj)
    {
        ShowGoodsDesc(0);
    }

    /// <summary>굿즈 정보 팝업 설명 상자 클릭</summary>
    private void OnButton_btn_desc_1(GameObject btn_obj)
    {
        ShowGoodsDesc(1);
    }

    /// <summary>굿즈 정보 팝업 설명 상자 클릭</summary>
    private void OnButton_btn_desc_2(GameObject btn_obj)
    {
        ShowGoodsDesc(2);
    }

    /// <summary>굿즈 정보 팝업 설명 상자 클릭</summary>
    private void OnButton_btn_desc_3(GameObject btn_obj)
    {
        ShowGoodsDesc(3);
    }

    /// <summary>굿즈 정보 팝업 설명 상자 클릭</summary>
    private void OnButton_btn_desc_4(GameObject btn_obj)
    {
        ShowGoodsDesc(4);
    }

    /// <summary>굿즈 정보 팝업설명 상자 표시
    /// </summary>
    private void ShowGoodsDesc(int slot)
    {
        // Acts only after the card has been flipped and when its box is not already visible. It
        // hides all five boxes first, so at most one description is shown at a time.
        if (_overturnCard[slot] && _goods_info[slot]._go_info.activeInHierarchy == false)
        {
            for (int i = 0; i < _goods_info.Length; i++)
            {
                _goods_info[i]._go_info.SetActive(false);
            }

            _goods_info[slot]._go_info.SetActive(true);
        }
    }

    /// <summary>카드 클릭 처리
    /// 굿즈 설명 표시하지 않는다.
    /// </summary>
    /// <param name="clickIndex">클릭 위치 인덱스</param>
    private void ProcessCardClick(int clickIndex, bool playSound, bool show_desc = true)
    {
        // Plays the open animation and marks the slot open. Once every used slot is open, it shows
        // bonus toasts and swaps the buttons. A card that is already open is left as it is.
        if (_overturnCard[clickIndex])
            return;

        // Maps the clicked slot back to its goods list index by searching the slot list for the
        // current count. For example, with 3 goods, slot 3 maps to index 2.
        int grade = 0;
        List<int> notpretty_slots = _dicSlotNums[_arg._goods_list.Count];

        int fountIndex = -1;
        for (int i = 0; i < notpretty_slots.Count; ++i)
        {
            if (notpretty_slots[i] == clickIndex)
            {
                fountIndex = i;
                break;
            }
        }

        grade = _arg._goods_list[fountIndex]._grade;

        string aniName = "goods_gacha_result_goods_open";

        // Grades above 1 use a star-numbered clip two higher than the grade; for example, grade 2
        // plays goods_gacha_result_goods_4sung_open.
        if (grade > 1)
            aniName = string.Format("goods_gacha_result_goods_{0}sung_open", grade + 2);

        _pivotAnis[clickIndex].GetComponent<Animation>().Play(aniName);

        if (playSound)
        {
            SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/FX_Skillcard_Get1", isBGM = false });
        }

        // Marking the card before the check below lets this flip count toward completion.
        _overturnCard[clickIndex] = true;

        // Runs once, on the flip that opens the last used slot. It shows the bonus toasts, swaps
        // all-view for confirm, sends the back button to confirm and shows one-more only when
        // _OneMore is set.
        if (IsOverturnAll())
        {
            ShowToastBuyProductWithReward(_arg._product_id);

            _goBtnConfirm.SetActive(true);
            BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_confirm", 0);
            _goBtnAllView.SetActive(false);
            _goBtnOneMore.SetActive(_arg._OneMore);
        }
    }

    /// <summary>카드 클릭 처리
    /// 굿즈 설명 표시한다.
    /// </summary>
    /// <param name="clickIndex">클릭 위치 인덱스</param>
    private void ProcessShowGoodsDesc(int clickIndex)
    {
        // Finds the same open clip that ProcessCardClick played, so the coroutine can wait for it
        // to finish.
        int grade = 0;
        List<int> notpretty_slots = _dicSlotNums[_arg._goods_list.Count];

        int fountIndex = -1;
        for (int i = 0; i < notpretty_slots.Count; ++i)
        {
            if (notpretty_slots[i] == clickIndex)
            {
                fountIndex = i;
                break;
            }
        }

        grade = _arg._goods_list[fountIndex]._grade;

        string aniName = "goods_gacha_result_goods_open";

        if (grade > 1)
            aniName = string.Format("goods_gacha_result_goods_{0}sung_open", grade + 2);

        StopCoroutine("CoShowGoodsDesc");
        // If the card was already open and no open clip is playing, the coroutine shows the
        // description at once instead of waiting.
        StartCoroutine(CoShowGoodsDesc(clickIndex, aniName));
    }

    /// <summary>카드 오픈 애니 끝나고 desc 표시</summary>
    private IEnumerator CoShowGoodsDesc(int slot_index, string aniName)
    {
        // Polls once per frame until the open clip stops playing on that slot.
        while (_pivotAnis[slot_index].GetComponent<Animation>().IsPlaying(aniName))
        {
            yield return null;
        }
        ShowGoodsDesc(slot_index);
    }

    #endregion

    #region banner button
    /// <summary>
    /// If the current root UI has a GUIgoods, its list is re-sorted before closing, so the new
    /// goods appear in order.
    /// </summary>
    private void OnButton_btn_confirm(GameObject go)
    {
        GUIgoods guiGoods = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIgoods>();
        if (guiGoods != null)
        {
            guiGoods.Sort();
        }
        Close();
    }

    private void OnButton_btn_allview(GameObject go)
    {
        // One sound is played for the whole batch, and ProcessCardClick is told not to play its
        // own per-card sound.
        SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/FX_Skillcard_Get2", isBGM = false });
        List<int> firstClickSlots = new List<int>();
        for (int i = 0; i < _arg._goods_list.Count; ++i)
        {
            int slot = _dicSlotNums[_arg._goods_list.Count][i];
            if (_overturnCard[slot])
                continue;

            // Only closed cards are flipped. The last of them triggers the completion path inside
            // ProcessCardClick.
            ProcessCardClick(slot, false, false);
            firstClickSlots.Add(slot);
        }

        //desc 는 맨 첫번째 클릭된 칸 기준으로 처리하고 뒤에 칸은 굿즈 정보만 처리하기로 기획이 정해짐
        firstClickSlots.Sort();
        // Sorting means the lowest newly opened slot gets the description. For example, with 3
        // goods and slot 1 already open, slots 2 and 3 flip and slot 2's description appears.
        ProcessShowGoodsDesc(firstClickSlots[0]);
    }

    private void OnButton_btn_card_0(GameObject go)
    {
        // Flips the card and then queues its description. A second click on an open card skips the
        // flip and shows only the description.
        ProcessCardClick(0, true, true);
        ProcessShowGoodsDesc(0);
    }

    private void OnButton_btn_card_1(GameObject go)
    {
        ProcessCardClick(1, true, true);
        ProcessShowGoodsDesc(1);
    }

    private void OnButton_btn_card_2(GameObject go)
    {
        ProcessCardClick(2, true, true);
        ProcessShowGoodsDesc(2);
    }

    private void OnButton_btn_card_3(GameObject go)
    {
        ProcessCardClick(3, true, true);
        ProcessShowGoodsDesc(3);
    }

    private void OnButton_btn_card_4(GameObject go)
    {
        ProcessCardClick(4, true, true);
        ProcessShowGoodsDesc(4);
    }

    private void OnButton_btn_onemore(GameObject go)
    {
        // Re-sorts the goods UI. It retries with the same gacha info and count when the gacha
        // popup is available, and otherwise shows an OK message.
        GUIgoods guiGoods = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIgoods>();
        if (guiGoods != null)
        {
            guiGoods.Sort();
            if (guiGoods.IsEnableGachaPopup() == true)
            {
                guiGoods._popupGacha.RetryGacha(_arg._gachaInfo, _arg._goods_list.Count);
            }
            else
            {
                PopupManager.ShowPopupEx(new PopupInfo()
                {
                    popupType = PopupManager.POPUPTYPE.OK,
                    message = StringManager.Instance().GetString("shop_0980")
                });
            }
        }

        // Closes in every case, including when the current root has no GUIgoods.
        Close();
    }
    #endregion

    void ShowToastBuyProductWithReward(int productID)
    {
        // Product IDs of zero or below have no bonus and show no toast.
        if (productID <= 0)
            return;

        // 굿즈 뽑기 팝업 전용 처리. GachaProductWithReward를 만들 수 없으니.. (wait)

        int buyType = 2; // 구매개수처리 타입
        // The nested map goes from buy type to product ID to a list of bonus entries; if either
        // key is missing, nothing is shown.
        Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>> bonusInfoList = GameGlobal.Instance().AllMall.GetBonusInfoList(Define.PRODUCT_TYPE.PRODUCT_TYPE_GACHA_MALL); // product type으로 보너스List 구함

        if (bonusInfoList.ContainsKey(buyType) == false || bonusInfoList[buyType].ContainsKey(productID) == false)
            return;

        PRODUCT_BONUS_INFO foundBonus = null;

        MALL_INFO mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, buyType, productID);
        // The bonus entry is chosen by the current buy count from the mall info.
        int buyCount = GachaPopupBase.GetBuyCount(GACHA_MALL_INDEX.GACHA_MALL_INDEX_GOODS, mallInfo);
        if (buyCount == 0 && GachaPopupBase.IsCounting((int)GachaPopupBase.GetRewardType(GACHA_MALL_INDEX.GACHA_MALL_INDEX_GOODS), productID))
        {
            // 카운팅 진행중이었다면 count == 0이 될 수 있다.
            buyCount = 3;
        }

        List<PRODUCT_BONUS_INFO> bonus_list = bonusInfoList[buyType][productID];
        // The first entry whose buyCount equals the current count wins; if none matches, no toast
        // is shown.
        foreach (PRODUCT_BONUS_INFO bonus_info in bonus_list)
        {
            if (buyCount == bonus_info.buyCount)
            {
                foundBonus = bonus_info;
                break;
            }
        }

        if (foundBonus == null)
            return;

        // 획득한 보상들을 Toast로 표현
        for (int i = 0; i < 3; ++i)
        {
            // At most the first three rewards are shown. The loop stops at the first entry whose
            // type is ITEM_TYPE_BEGIN, so rewards after it are never shown.
            REWARD_ITEM_INFO rewardInfo = foundBonus.bonusReward[i];
            if (rewardInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_BEGIN)
                break;

            string itemCountStr = StringManager.Instance().GetItemCountString(rewardInfo);
            string message = string.Format(StringManager.Instance().GetString("MISSION_BUY_PRODUCT_WITH_REWARD_TOAST_MSG"), itemCountStr);
            // One toast is shown for each reward, with the item count filled into the mission
            // message template.
            PopupManager.ShowToastQueue(message);
        }
    }
}
