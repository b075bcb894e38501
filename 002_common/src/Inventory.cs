/*
 * Keeps the client-side record of a player's holdings: characters, skill cards, dice, goods,
 * stackable other items, titles, hidden cards, mail, spoint mail and popup-store entries. Each
 * kind lives in its own list or dictionary identified by seq. Incoming records go through
 * Add/Update/Remove methods that reject duplicate or non-positive seqs. Query methods scan those
 * collections and combine them with DataManager tables, the global EquipInfo and SkillDeckInfo,
 * the current UTC time and comma-separated PlayerPrefs strings to answer ownership, equip, lock,
 * badge and timer questions. Several methods read GameGlobal.Instance().Inventory instead of this
 * instance, so their answers follow the global inventory's data. Material-collection methods
 * append matches to a caller-supplied USE_MAKE_ITEM_PARTS list.
 */
using System.Collections.Generic;
using System.Linq;
using ObveVik.Packet;
using UnityEngine;
using Debug = GodLib.MLog;
using System;


/// <summary>
/// All state is in plain fields with no locking, and many are public. The seq-keyed collections
/// below are what every Add, Get and Remove method reads and writes.
/// </summary>
public class Inventory
{
    /// <summary>
    /// Within this class it is only written by InitInventory, which sets it to false.
    /// </summary>
    public bool _IsPromotionCharacterBuyState;

    public int          charMaxCount;           // 캐릭터 보관 가능 최대 수량
    public int          skillCardMaxCount;      // 스킬카드 보관 가능 최대 수량
    public int          otherItemMaxCount;      // 기타 아이템 보관 가능 최대 수량
    /// <summary>
    /// Running total built by AddCharacterResellValue. ClearCharacterResellValue and InitInventory
    /// set it back to zero.
    /// </summary>
    public long         _recellValue = 0;
    /// <summary>
    /// Skill Card 별점
    /// </summary>
    public List<SkillCardRatingItem> _lstSkillCardRatingItem = null;
    /// <summary>
    /// 칭호
    /// </summary>
    public HashSet<int> _hsCharacterTitle = new HashSet<int>();
    /// <summary>
    /// 캐릭터 리스트
    /// </summary>
    public Dictionary<long, Character> _characterList = new Dictionary<long, Character>();
    /// <summary>
    /// 히든 카드 리스트
    /// </summary>
    public List<USER_HIDDEN_CARD> _hiddenCardList = new List<USER_HIDDEN_CARD>();
    /// <summary>
    /// 타이틀 리스트
    /// </summary>
    public List<USER_TITLE>         _titleList = new List<USER_TITLE>();
    /// <summary>
    /// 주사위 리스트
    /// Key : seq 값
    /// </summary>
    public Dictionary<long, USER_ITEM_DICE> _diceList = new Dictionary<long, USER_ITEM_DICE>();
    /// <summary>
    /// 스킬 카드 리스트
    /// Key  : seq 값
    /// Value: SkillCard
    /// </summary>
    public List<SkillCard> _skillCardList = new List<SkillCard>();
    /// <summary>
    /// 기타 아이템 리스트
    /// Key : seq 값
    /// </summary>
    public Dictionary<long, USER_ITEM_OTHER> _otherItemList = new Dictionary<long, USER_ITEM_OTHER>();
    /// <summary>
    /// Searched linearly by _seq. AddOrUpdateGoods keeps at most one entry per positive seq.
    /// </summary>
    public List<Goods> _lstGoods = new List<Goods>();
    /// <summary>
    /// Starts as an empty list, but InitInventory sets it to null. A null list means no rating data
    /// has arrived yet, and HasNoneRatedGoods then returns false. AddOrUpdateGoodsRating recreates
    /// it on first use.
    /// </summary>
    public List<GoodsRatingItem> _lstGoodsRatingItem = new List<GoodsRatingItem>();
    /// <summary>
    /// Total grown by AddGoodsResellValue from each goods' _sellPrice; InitInventory sets it back
    /// to zero.
    /// </summary>
    public long _goods_sell_price = 0;

    /// <summary>
    /// The timebox methods treat null as having no timebox and return false or 0 early.
    /// </summary>
    public USER_EQUIP_TIMEBOX _userEquipTimeBox = null;

    /// <summary>
    /// AddMail keeps this in descending seq order, but SetMailSort reorders it by expiry. Code that
    /// needs the newest seq should use GetMaliLastSeq rather than the first element.
    /// </summary>
    public List<USER_MAIL_INFO> _lstMail = new List<USER_MAIL_INFO>();

    /// <summary>
    /// Private; AddMailSpoint re-sorts it by descending seq after each insert. Its count is added
    /// into GetAllMailCount.
    /// </summary>
    List<USER_MAIL_SPOINT_INFO> _lstMailSpoint = new List<USER_MAIL_SPOINT_INFO>();

    /// <summary>
    /// These capacity fields are only reset to zero here; nothing in these methods checks them
    /// before adding mail or popup entries.
    /// </summary>
    public int      mailMaxCount;   // 메일 보관 가능 최대 수량
    public int      spointMaxCount; // Spoint 메일 보관 가능 최대 수
    public int      popupStoreMaxCount;

    /// <summary>
    /// Private list kept in descending popupstoreID order by AddPopupStoreInfo.
    /// </summary>
    List<USER_POPUPSTORE_INFO> _lstPopupStore = new List<USER_POPUPSTORE_INFO>();

    /// <summary>
    /// Calling InitInventory from the constructor gives a new object the same starting state as one
    /// that has just been reset.
    /// </summary>
    public Inventory()
    {
        InitInventory();
    }

    /// <summary>
    /// Collections are emptied with Clear rather than replaced, so any reference to them held
    /// elsewhere sees them emptied too. The two rating lists are the exception: they are set to
    /// null.
    /// </summary>
    public void InitInventory()
    {
        _IsPromotionCharacterBuyState = false;
        
        charMaxCount = 0;
        skillCardMaxCount = 0;
        otherItemMaxCount = 0;

        _recellValue = 0;
        _hsCharacterTitle.Clear();
        _characterList.Clear();
        _hiddenCardList.Clear();
        _titleList.Clear();
        _diceList.Clear();
        _skillCardList.Clear();

        // Setting the list to null rather than only clearing it matters: HasNoneRatedSkillCard
        // reads null as "no rating list received" and skips the check, while an empty list would
        // make every book-listed card count as unrated.
        if (_lstSkillCardRatingItem != null)
        {
            _lstSkillCardRatingItem.Clear();
            _lstSkillCardRatingItem = null;
        }

        _otherItemList.Clear();
        _lstGoods.Clear();
        if (_lstGoodsRatingItem != null)
        {
            _lstGoodsRatingItem.Clear();
            _lstGoodsRatingItem = null;
        }
        _goods_sell_price = 0;

        _lstMail.Clear();
        _lstMailSpoint.Clear();
        _lstPopupStore.Clear();

        _userEquipTimeBox = null;

        mailMaxCount = 0;
        spointMaxCount = 0;
        popupStoreMaxCount = 0;
    }

    /// <summary>
    /// Character 아이템 새 항목 아이콘 표시 여부
    /// </summary>
    /// <returns></returns>
    public bool IsNewCharacterIcon()
    {
        // Reads the global inventory's pending-title list from PlayerPrefs; any stored new title
        // ID lights the badge.
        bool bResult = false;

        if (GameGlobal.Instance().Inventory.GetNewCharacterTitleList().Count > 0)
            bResult = true;

        // The VIP free-enhance check is listed first in the expression, so it is evaluated on
        // every call whatever bResult holds.
        return util.IsAbleVipEnhanceFreeCharacter() || bResult;
    }

    /// <summary>
    /// Game이 진행될 때마다 호출하여 Hidden Card 의 언락 여부가 바뀌는 것을 체크하여 표시해준다.
    /// </summary>
    /// <returns></returns>
    public bool IsHiddenCardOpen()
    {
        // Returns true without looking at _hiddenCardList or any other state.
        return true;
    }

    /// <summary>
    /// 장착한 캐릭터 정보 갱신
    /// </summary>
    /// <param name="characterSeq"></param>
    public void EquipCharacter(long characterSeq)
    {
        Character curChar = null;
        // The character must already be in _characterList under this seq; otherwise an error is
        // logged and the equip info is left untouched.
        if (!_characterList.TryGetValue(characterSeq, out curChar))
        {
            Debug.LogError("Not Found Equip Character seq : " + characterSeq);
            return;
        }

        USER_EQUIP_INFO equipInfo = GameGlobal.Instance().EquipInfo;
        if (equipInfo == null)
        {
            Debug.LogError("equipInfo == null");
            return;
        }

        // Fields are copied into the existing equipInfo.character object instead of replacing it,
        // so anything already holding that object sees the new values. EquipDice, by contrast,
        // stores a reference to the inventory's own dice record.
        equipInfo.character.seq = curChar.seq;
        equipInfo.character.exp = curChar.userItemCharacter.exp;
        equipInfo.character.grade = curChar.userItemCharacter.grade;
        equipInfo.character.iteminfo_char_ID = curChar.iteminfo_char_ID;
        equipInfo.character.limittime = curChar.limittime;
    }

    /// <summary>
    /// 인벤토리 리스트에 персонаж 추가
    /// </summary>
    /// <param name="userItemCharacter"></param>
    public void AddCharacter(USER_ITEM_CHARACTER userItemCharacter, bool isNew)
    {
        // A duplicate seq is logged and ignored, and the existing Character is kept. The
        // dictionary key is taken from the created Character's seq.
        if (_characterList.ContainsKey(userItemCharacter.seq))
        {
            Debug.LogError("AddCharacter failed. already has character seq : " + userItemCharacter.seq);
            return;
        }

        Character curChar = Character.Create(userItemCharacter, isNew);
        _characterList.Add(curChar.seq, curChar);
    }

    /// <summary>
    /// Call this before a series of AddCharacterResellValue calls so the total covers only the
    /// current selection.
    /// </summary>
    public void ClearCharacterResellValue()
    {
        _recellValue = 0;
    }

    /// <summary>
    /// 환급 가격을 증가시킨다
    /// </summary>
    /// <param name="seq"></param>
    public void AddCharacterResellValue(long seq)
    {
        // An unknown seq adds nothing, apart from the error GetCharacter logs. Example: selecting
        // two characters priced 100 and 250 after a clear leaves _recellValue at 350.
        Character character = GetCharacter(seq);

        if (character == null)
            return;

        _recellValue += util.GetCharacterResellPrice(character);
    }


    /// <summary>
    /// On a miss this logs an error and returns null. IsLockItem relies on that null to treat the
    /// seq as locked.
    /// </summary>
    public Character GetCharacter(long seq)
    {
        if (!_characterList.ContainsKey(seq))
        {
            Debug.LogError("GetCharacter failed. invalid character seq : " + seq);
            return null;
        }

        return _characterList[seq];
    }

    /// <summary>
    /// 인벤토리 리스트에서 персонаж 삭제
    /// </summary>
    /// <param name="seq"></param>
    public void RemoveCharacter(long seq)
    {
        // A missing seq is logged and leaves the dictionary unchanged; it does not throw.
        if (!_characterList.ContainsKey(seq))
        {
            Debug.LogError("RemoveCharacter failed. invalid character seq : " + seq);
            return;
        }

        _characterList.Remove(seq);
    }

    /// <summary>
    /// 새로운 히든 카드 추가
    /// </summary>
    /// <param name="itemHiddenCard"></param>
    public void AddHiddenCard(USER_HIDDEN_CARD itemHiddenCard)
    {
        // Duplicates are detected by hiddenCardID, not by any seq, using a linear Find over the
        // list.
        if (_hiddenCardList.Find((USER_HIDDEN_CARD x) => { return x.hiddenCardID == itemHiddenCard.hiddenCardID; }) != null)
        {
            Debug.LogError("AddHiddenCard failed. already has HiddenCard ID : " + itemHiddenCard.hiddenCardID);
            return;
        }
        _hiddenCardList.Add(itemHiddenCard);
    }

    public bool IsNewSkillCardIcon()
    {
        // Both checks are evaluated before combining. The rating check runs against the global
        // inventory.
        bool hasNoneRatedSkillCard = GameGlobal.Instance().Inventory.HasNoneRatedSkillCard();
        bool bVip = util.IsAbleVipEnhanceFreeSkillCard();
        return hasNoneRatedSkillCard || bVip;
    }

    /// <summary>
    /// Linear scan that returns the first card whose seq matches, or null when there is none.
    /// HasSkillCard, RemoveSkillCard-style lookups and IsLockItem all depend on this null.
    /// </summary>
    public SkillCard GetSkillCard(long seq)
    {
        for (int i = 0; i < _skillCardList.Count; i++)
        {
            if (_skillCardList[i].seq == seq)
            {
                return _skillCardList[i];
            }
        }

        return null;
    }

    public bool HasSkillCard(long seq)
    {
        return GetSkillCard(seq) != null;
    }

    /// <summary>
    /// Only the type and season pair of skillCardInfo is compared; level and id are ignored. Any
    /// one matching card is enough.
    /// </summary>
    public bool HasSkillTypeSeason(int type, int season)
    {
        SkillCard skillCard = _skillCardList.Find((SkillCard x) => 
		{
			return (x.skillCardInfo.type == type && x.skillCardInfo.season == season);
		});
        
		return skillCard != null;
    }

    public void RemoveSkillCard(long skillcardSeq)
    {
        SkillCard curSkill = null;
        // The loop does not stop at a match, so curSkill ends up as the last entry with this seq.
        // A missing seq returns silently, whereas RemoveCharacter logs.
        for (int i = 0; i < _skillCardList.Count; i++)
        {
            if (_skillCardList[i].seq == skillcardSeq)
            {
                curSkill = _skillCardList[i];
            }
        }

        if (curSkill == null)
        {
            return;
        }

        _skillCardList.Remove(curSkill);
    }

    /// <summary>
    /// Parses the comma-separated seq list stored in PlayerPrefs. Example: "12,34" gives [12, 34].
    /// For "12,x" the key is reset to empty and [12] is returned, because entries parsed before the
    /// bad one stay in the list. Empty entries are not removed by this Split, so an empty stored
    /// string also fails to parse and resets the key.
    /// </summary>
    public List<long> GetSkillCardTrialList()
    {
        List<long> cardSeqList = new List<long>();
        string cardSeqString = PlayerPrefs.GetString(PlayerPrefsKey.TRIAL_SKILLCARD_LIST, string.Empty);

        string[] splitString = cardSeqString.Split(',');
        for (int i = 0; i < splitString.Length; i++)
        {
            long cardSeq = 0;
            if (!long.TryParse(splitString[i], out cardSeq))
            {
                PlayerPrefs.SetString(PlayerPrefsKey.TRIAL_SKILLCARD_LIST, string.Empty);
                return cardSeqList;
            }

            cardSeqList.Add(cardSeq);
        }

        return cardSeqList;
    }

    /// <summary>
    /// Skill Card를 INVEN에 추가
    /// </summary>
    /// <param name="userItemSkill"></param>
    public void AddSkillCard(USER_ITEM_SKILL userItemSkill)
    {
        // A seq that is already present is logged and the new record is dropped. SkillCard.Create
        // wraps the record only after this check passes.
        for (int i = 0; i < _skillCardList.Count; i++)
        {
            if (_skillCardList[i].seq == userItemSkill.seq)
            {
                Debug.LogError("AddSkillCard failed. already has seq : " + userItemSkill.seq);
                return;
            }
        }

        SkillCard skillCard = SkillCard.Create(userItemSkill);
        _skillCardList.Add(skillCard);
    }

    /// <summary>
    /// Skill Card 정보를 갱신 (Count 증가)
    /// </summary>
    /// <param name="userItemSkill"></param>
    public void UpdateUserItemSkill(USER_ITEM_SKILL userItemSkill)
    {
        // Every entry with a matching seq is updated, since the loop never breaks. An unknown seq
        // is a silent no-op, so this cannot be used to add a card.
        for (int i = 0; i < _skillCardList.Count; i++)
        {
            if (_skillCardList[i].seq == userItemSkill.seq)
            {
                _skillCardList[i].SetUserItemSkillVaule(userItemSkill);
            }
        }
    }

    /// <summary>
    /// Skill Card 장착 정보 갱신
    /// </summary>
    /// <param name="skillcardSeq"></param>
    /// <param name="slotNum"></param>
    public void EquipSkillCard(long skillcardSeq, int slotNum)
    {
        // slotNum으로 들어온 것은 사실 서버에 넣을 스킬덱의 숫자이다.
        SkillCard curSkill = null;
        // First card with this seq; a miss is logged and the deck slot is left unchanged.
        curSkill = _skillCardList.FirstOrDefault(x => (x.seq == skillcardSeq));
        if (curSkill == null)
        {
            Debug.LogError("Not Found Equip Skillcard Seq : " + skillcardSeq);
            return;
        }

        USER_EQUIP_INFO equipInfo = GameGlobal.Instance().EquipInfo;
        if (equipInfo == null)
        {
            Debug.LogError("equipInfo == null");
            return;
        }

        // slotNum has to be below the slot array length, and the slot at that index must already
        // hold an object. A null slot is logged and not filled by this method.
        if (equipInfo.skillList.skillList.Length <= slotNum)
        {
            Debug.LogError("this skill slot is can't equip");
            return;
        }

        if (equipInfo.skillList.skillList[slotNum] == null)
        {
            Debug.LogError("skill == null");
            return;
        }

        // A ShallowCopy is stored, so the slot gets its own record object rather than the card's,
        // and later reassignment of fields on the card's record does not show up in the slot.
        equipInfo.skillList.skillList[slotNum] = curSkill.UserItemSkill.ShallowCopy();
    }

    /// <summary>
    /// Skill Card 가 장착된 상태인지 체크하는 함수 (서버의 데이터를 기준으로, 그래도 어떻게 보면 보여지는 데이터는 inventory list 에 보여지지만, inventory를 전부 순환해가며 체크해야 하므로)
    /// </summary>
    /// <param name="seq"></param>
    /// <returns></returns>
    public bool HasSkillCardInDeck(long seq)
    {
        // 장착한 자신의 스킬 리스트
        for (int i = 0; i < GameGlobal.Instance().SkillDeckInfo.seq_list.Length; ++i)
        {
            // Scans every deck in the jagged seq_list and returns true on a match in any deck.
            // Unlike the GetSkillSeqInDeck overloads, it does not skip non-positive entries, so a
            // seq of 0 matches any slot that holds 0.
            for (int j = 0; j < GameGlobal.Instance().SkillDeckInfo.seq_list[i].Length; ++j)
                if (seq == GameGlobal.Instance().SkillDeckInfo.seq_list[i][j])
                    return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the first deck seq whose card in the global inventory has this item info ID, or -1
    /// when none does. Non-positive entries are skipped before the card lookup.
    /// </summary>
    public long GetSkillSeqInDeck(int skillID)
    {
        for (int i = 0; i < GameGlobal.Instance().SkillDeckInfo.seq_list.Length; ++i)
        {
            for (int j = 0; j < GameGlobal.Instance().SkillDeckInfo.seq_list[i].Length; ++j)
            {
                long seqSkill = GameGlobal.Instance().SkillDeckInfo.seq_list[i][j];
                if (seqSkill <= 0)
                    continue;

                if (GameGlobal.Instance().Inventory.GetSkillCard(seqSkill).iteminfo_skill_ID == skillID)
                    return seqSkill;
            }
        }

        return -1;
    }

    /// <summary>
    /// This overload is chosen by a long argument and returns bool; an int argument picks the
    /// skill-ID overload above, which returns a seq. Apart from skipping non-positive entries, it
    /// matches the same way as HasSkillCardInDeck.
    /// </summary>
    public bool GetSkillSeqInDeck(long find_seq)
    {
        for (int i = 0; i < GameGlobal.Instance().SkillDeckInfo.seq_list.Length; ++i)
        {
            for (int j = 0; j < GameGlobal.Instance().SkillDeckInfo.seq_list[i].Length; ++j)
            {
                long seqSkill = GameGlobal.Instance().SkillDeckInfo.seq_list[i][j];
                if (seqSkill <= 0)
                    continue;

                if (find_seq == seqSkill)
                    return true;
            }
        }

        return false;
    }



    /// <summary>
    /// Skill Card에 별점 추가 또는 업데이트
    /// </summary>
    /// <param name="type"></param>
    /// <param name="season"></param>
    /// <param name="rating"></param>
    public void AddOrUpdateSkillCardRating(int type, int season, float rating)
    {
        // The list is created on first use. This is what turns HasNoneRatedSkillCard from "no
        // rating data" into real per-card checks.
        if (_lstSkillCardRatingItem == null)
        {
            _lstSkillCardRatingItem = new List<SkillCardRatingItem>();
        }

        // The key includes literal double quotes. Example: type 3, season 2 gives the
        // seven-character text "3:2" with a quote on each side. HasNoneRatedSkillCard builds the
        // same format, so the two must change together.
        string typeSeason = string.Format("\"{0}:{1}\"", type, season);
        SkillCardRatingItem item = _lstSkillCardRatingItem.Find((SkillCardRatingItem x) => { return x.typeSeason == typeSeason; });
        
        if (item == null)
        {
            item = new SkillCardRatingItem();
            item.typeSeason = typeSeason;
            _lstSkillCardRatingItem.Add(item);
        }

        // There is one item per type/season key, and a later rating overwrites the earlier one.
        item.rating = rating;
    }


    /// <summary>
    /// Skill Card Rating이 필요한 SkillCard가 있는지 여부
    /// </summary>
    /// <returns></returns>
    public bool HasNoneRatedSkillCard()
    {
        // 최초 Rating List 없는 경우, Booking 불필요.
        if (_lstSkillCardRatingItem == null)
            return false;

        // Cards whose type/season pair is absent from the book table are skipped; the book's
        // season goes through Convert.ToInt32 before comparison. The first book-listed card with
        // no matching rating item returns true. Example: a card of type 3, season 2 that is in the
        // book, with no "\"3:2\"" item, gives true.
        for (int i = 0; i < _skillCardList.Count; ++i)
        {
            int invenSkillType = _skillCardList[i].skillCardInfo.type;
            int invenSkillSeason = _skillCardList[i].skillCardInfo.season;
            // Rating 책에 없는 스킬 카드
            if (DataManager.instance._skillCardBookInfoList.FindIndex(x => ((x.type == invenSkillType) && (Convert.ToInt32(x.season) == invenSkillSeason))) == -1)
                continue;

            string typeSeason = string.Format("\"{0}:{1}\"", invenSkillType, invenSkillSeason);
            SkillCardRatingItem item = _lstSkillCardRatingItem.Find((SkillCardRatingItem x) => { return x.typeSeason == typeSeason; });
            if (item == null)
                return true;
        }

        return false;
    }

    /// <summary>
    /// seq에 해당하는 SkillCard가 덱에 장착중인지 여부
    /// </summary>
    /// <param name="cardSeq"></param>
    /// <returns></returns>
    public bool IsEquipSkillCard(long cardSeq)
    {
        // Same scan as HasSkillCardInDeck: every deck, with no skipping of non-positive entries.
        for (int i = 0; i < GameGlobal.Instance().SkillDeckInfo.seq_list.Length; ++i)
        {
            for (int j = 0; j < GameGlobal.Instance().SkillDeckInfo.seq_list[i].Length; ++j)
            {
                if (cardSeq == GameGlobal.Instance().SkillDeckInfo.seq_list[i][j])
                    return true;
            }
        }
        return false;
    }






    /// <summary>
    /// 타임박스 새 항목 아이콘 표시 여부
    /// </summary>
    /// <returns></returns>
    public bool IsNewTimeBoxIcon()
    {
        // Reads the global inventory's timebox. Slots whose itemInfoID is 0 or less count as
        // empty.
        if (GameGlobal.Instance().Inventory._userEquipTimeBox == null)
            return false;

        for (int i = 0; i < GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot.Length; ++i)
        {
            TIMEBOX_OPENSLOT_INFO curTimeBoxSlot = GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot[i];

            if (curTimeBoxSlot.itemInfoID <= 0)
                continue;

            // The current time is fetched for each slot. A filled slot whose openTime has been
            // reached makes the result true. Example: openTime 1000 at time 1000 leaves 0
            // remaining, which counts.
            long remainedTime = curTimeBoxSlot.openTime - TimeManager.GetCurrntUTCTime();
            if (remainedTime <= 0)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 타임박스 open시간이 남아있는 가장 최소값
    /// </summary>
    /// <returns></returns>
    public long GetTimeBoxRemainTime()
    {
        // Returns 0 when there is no timebox and Int64.MaxValue when no slot is filled, so callers
        // must tell those two apart. The result goes negative once a slot is past its openTime.
        // Example: slots with 300 and -20 remaining return -20.
        if (GameGlobal.Instance().Inventory._userEquipTimeBox == null)
            return 0;

        long remainedTime = Int64.MaxValue;
        for (int i = 0; i < GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot.Length; ++i)
        {
            TIMEBOX_OPENSLOT_INFO curTimeBoxSlot = GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot[i];

            if (curTimeBoxSlot.itemInfoID <= 0)
                continue;

            long curRemainedTime = curTimeBoxSlot.openTime - TimeManager.GetCurrntUTCTime();
            if (curRemainedTime < remainedTime)
                remainedTime = curRemainedTime;
        }

        return remainedTime;
    }

    /// <summary>
    /// True as soon as one slot has a positive itemInfoID; a timebox object with only empty slots
    /// gives false.
    /// </summary>
    public bool HasEquipedTimeBox()
    {
        if (GameGlobal.Instance().Inventory._userEquipTimeBox == null)
            return false;

        for (int i = 0; i < GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot.Length; ++i)
        {
            TIMEBOX_OPENSLOT_INFO curTimeBoxSlot = GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot[i];

            if (curTimeBoxSlot.itemInfoID <= 0)
                continue;

            return true;
        }

        return false;
    }




    /// <summary>
    /// Rejects a title whose seq or titleID is already listed. On success the titleID also goes
    /// into _hsCharacterTitle, so the set covers server-granted titles before the next refresh.
    /// </summary>
    public bool AddTitle(USER_TITLE userTitle)
    {
        if (_titleList.Find(x => (x.seq == userTitle.seq || x.titleID == userTitle.titleID)) != null)
            return false;

        _hsCharacterTitle.Add(userTitle.titleID);
        _titleList.Add(userTitle);
        return true;
    }




    /// <summary>
    /// Goods 새 항목 아이콘 표시 유무
    /// </summary>
    /// <returns></returns>
    public bool IsNewGoodsIcon()
    {
        // A level lock on the goods scene overrides everything else. Otherwise the badge shows
        // when an unrated book-listed goods exists or the VIP check passes.
        bool isGoodsLock = util.IsUserLevelLocked(GameGlobal.SCENE.SCENE_GOODS);
        bool hasNoneRatedGoods = GameGlobal.Instance().Inventory.HasNoneRatedGoods();
        bool isVip = util.IsAbleVipEnhanceFree(2);
        return (isGoodsLock == false) && (hasNoneRatedGoods || isVip);
    }

    /// <summary>
    /// Goods 추가 또는 업데이트
    /// </summary>
    /// <param name="userItemGoods"></param>
    /// <param name="isNew"></param>
    /// <param name="tutorialOrder"></param>
    public void AddOrUpdateGoods(USER_ITEM_GOODS userItemGoods, bool isNew = true, int tutorialOrder = 0)
    {
        // Records with seq 0 or less are ignored. An existing entry is replaced through
        // UpdateGoods; tutorialOrder and isNew only take effect when a new Goods is created.
        if (userItemGoods.seq <= 0)
            return;

        if (!UpdateGoods(userItemGoods))
        {
            Goods goods = Goods.Create(userItemGoods, isNew, tutorialOrder);
            _lstGoods.Add(goods);
        }
    }

    public bool UpdateGoods(USER_ITEM_GOODS userItemGoods)
    {
        if (userItemGoods.seq <= 0)
            return false;

        // First entry with this seq; a miss returns false so AddOrUpdateGoods creates one instead.
        int find = _lstGoods.FindIndex(x => (x._seq == userItemGoods.seq));
        if (find == -1)
            return false;

        // The Goods is rebuilt from the record instead of being modified in place, keeping only
        // the old _isNew flag. Code still holding the old Goods object keeps an object that is no
        // longer in the list.
        Goods newGoods = Goods.Create(userItemGoods, _lstGoods[find]._isNew);
        _lstGoods[find] = null;
        _lstGoods[find] = newGoods;
        return true;
    }






    /// <summary>
    /// 환급 가격을 증가시킨다
    /// </summary>
    /// <param name="seq"></param>
    public void AddGoodsResellValue(long seq)
    {
        // An unknown seq adds nothing; otherwise this goods' _sellPrice is added to the running
        // total.
        Goods goods = GetGoods(seq);

        if (goods == null)
            return;

        _goods_sell_price += goods._sellPrice;
    }



    /// <summary>
    /// Goods 제거
    /// </summary>
    /// <param name="seq"></param>
    public void RemoveGoods(long seq)
    {
        // Removes only the first entry with this seq and does nothing when there is none.
        int find = _lstGoods.FindIndex(x => (x._seq == seq));
        if (find != -1)
            _lstGoods.RemoveAt(find);
    }

    /// <summary>
    /// seq에 해당하는 Goods 찾기
    /// </summary>
    /// <param name="seq"></param>
    /// <returns></returns>
    public Goods GetGoods(long seq)
    {
        // Null when no goods has this seq. IsLockItem treats that null as locked.
        Goods goods = _lstGoods.Find(x => (x._seq == seq));
        return goods;
    }

    public Goods GetGoodsExp()
    {
        // First goods, in list order, whose _exp is positive, or null when none has experience.
        return _lstGoods.Find(x => (x._exp > 0));
    }
    

    /// <summary>
    /// Goods에 별점 추가 또는 업데이트
    /// </summary>
    /// <param name="type"></param>
    /// <param name="rating"></param>
    public void AddOrUpdateGoodsRating(int type, float rating)
    {
        // The list is created on first use; there is one item per goodsType, and a later rating
        // overwrites the earlier one.
        if (_lstGoodsRatingItem == null)
        {
            _lstGoodsRatingItem = new List<GoodsRatingItem>();
        }

        GoodsRatingItem item = _lstGoodsRatingItem.Find((GoodsRatingItem x) => { return x.goodsType == type; });
        if (item == null)
        {
            item = new GoodsRatingItem();
            item.goodsType = type;
            _lstGoodsRatingItem.Add(item);
        }

        item.rating = rating;
    }

    /// <summary>
    /// Goods Rating이 필요한 Goods가 있는지 체크
    /// </summary>
    /// <returns></returns>
    public bool HasNoneRatedGoods()
    {
        // 최초 Rating List 없는 경우, Booking 불필요.
        if (_lstGoodsRatingItem == null)
            return false;

        // Goods whose _type is missing from the goods book table are skipped. The first
        // book-listed type with no rating item returns true.
        for (int i = 0; i < _lstGoods.Count; ++i)
        {
            int invenGoodsType = _lstGoods[i]._type;
            // Rating 책에 없는 굿즈
            if (DataManager.instance._goodsBookInfoList.FindIndex(x => (x.type == invenGoodsType)) == -1)
                continue;

            GoodsRatingItem item = _lstGoodsRatingItem.Find((GoodsRatingItem x) => { return x.goodsType == invenGoodsType; });
            if (item == null)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Goods중 goods type을 가진 것이 존재하는지 체크
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool HasGoodsType(int type)
    {
        // True if any goods has this _type, whatever its grade, level or lock state.
        Goods goods = _lstGoods.Find(x => (x._type == type));
        return goods != null;
    }

    public long GetGoodsItemInfoID(int iteminfoID)
    {
        // Returns the seq of the first goods whose _id equals the item info ID, or -1 when none
        // matches.
        long seq = -1;
        Goods find = _lstGoods.Find(x => (x._id == iteminfoID));
        if (find != null)
            seq = find._seq;

        return seq;
    }

    public long GetUnlockGoodsItemInfoID(int iteminfoID)
    {
        long seq = -1;
        // Same as GetGoodsItemInfoID but also requires _isLock to be false, so a locked copy is
        // passed over for an unlocked one.
        Goods find = _lstGoods.Find(x => ((x._id == iteminfoID) && (x._isLock == false)));
        if (find != null)
            seq = find._seq;

        return seq;
    }



    public bool IsNewDiceIcon()
    {
        // Walks the dice table and stops at the first owned dice whose reward is ready. Unowned
        // dice and dice below the unlock grade are skipped.
        bool bRet = false;

        USER_ITEM_DICE invenDice;
        foreach (ITEM_DICE curDice in DataManager.instance._itemDiceMap.Values)
        {
            invenDice = GameGlobal.Instance().Inventory.GetDice(curDice.itemInfoID);
            if (invenDice == null)
            {
                continue;
            }

            // The enchant value is shifted by one before comparing. Example: a rewardUnlockGrade
            // of 3 needs enchant_value of at least 2.
            if (invenDice.enchant_value + 1 < curDice.rewardUnlockGrade)
                continue;

            // A reward_limittime of 0 or less counts as ready immediately.
            if (invenDice.reward_limittime <= 0)
            {
                bRet = true;
                break;
            }

            // Ready once reward_limittime plus the charge time minus the VIP dice discount has
            // passed. Example: limit 1000, charge 600, discount 100 is ready from time 1500.
            if ((invenDice.reward_limittime + (curDice.rewardChargeTime - GameGlobal.Instance().curUserVipInfo.discountChargeTime_dice)) <= TimeManager.GetCurrntUTCTime())
            {
                bRet = true;
                break;
            }
        }


        return bRet;
    }



    /// <summary>
    /// 장착한 주사위 정보 갱신
    /// </summary>
    /// <param name="diceSeq"></param>
    public void EquipDice(long diceSeq)
    {
        // The dice must be in _diceList under this seq and EquipInfo must exist; otherwise an
        // error is logged and nothing changes.
        USER_ITEM_DICE curDice = null;
        if (!_diceList.TryGetValue(diceSeq, out curDice))
        {
            Debug.LogError("Not Found Equip Dice Seq : " + diceSeq);
            return;
        }

        USER_EQUIP_INFO equipInfo = GameGlobal.Instance().EquipInfo;
        if (equipInfo == null)
        {
            Debug.LogError("equipInfo == null");
            return;
        }

        // Stores the inventory's own record object, not a copy. A later UpdateDice that swaps the
        // record leaves this slot pointing at the previous object.
        equipInfo.dice = curDice;
    }

    /// <summary>
    /// 장착한 주사위 정보 갱신
    /// </summary>
    /// <param name="diceSeq"></param>
    public void EquipSecondDice(long diceSeq)
    {
        // The check reads equipInfo.dice.enchant_value, so the primary dice has to be equipped
        // first.
        USER_ITEM_DICE curDice = null;
        USER_EQUIP_INFO equipInfo = GameGlobal.Instance().EquipInfo;

        // A seq of 0 or less, or a primary dice not enchanted enough for a hidden second dice,
        // clears the slot to a fresh empty USER_ITEM_DICE instead of leaving the old one.
        if (diceSeq <= 0 || !util.IsEnableHiddenDiceEquip(equipInfo.dice.enchant_value))
        {
            equipInfo.secondDice = new USER_ITEM_DICE();
            return;
        }

        if (!_diceList.TryGetValue(diceSeq, out curDice))
        {
            Debug.LogError("Not Found Equip Dice Seq : " + diceSeq);
            return;
        }

        if (equipInfo == null)
        {
            Debug.LogError("equipInfo == null");
            return;
        }

        // As with EquipDice, the inventory's record object is shared with the equip info.
        equipInfo.secondDice = curDice;
    }

    /// <summary>
    /// 나의 Dice 보유 갯수
    /// </summary>
    /// <returns></returns>
    public int GetOwnDiceCount()
    {
        // Counts table dice IDs owned at least once. Several copies of one ID count once, and
        // owned dice whose ID is not in _itemDiceMap are not counted.
        int count = 0;

        foreach (int itemInfoID in DataManager.instance._itemDiceMap.Keys)
        {
            if (IsOwnDice(itemInfoID))
                ++count;
        }

        return count;
    }

    /// <summary>
    /// Dice를 현재 보유하고 있는지 여부
    /// </summary>
    /// <returns></returns>
    public bool IsOwnDice(int itemInfoID_Dice)
    {
        if (GetDice(itemInfoID_Dice) == null)
            return false;

        return true;
    }

    /// <summary>
    /// Linear scan over records keyed by seq, looking for the first one with this item info ID. If
    /// several match, which one is returned follows dictionary enumeration order.
    /// </summary>
    public USER_ITEM_DICE GetDice(int itemInfoID_Dice)
    {
        foreach (USER_ITEM_DICE dice in _diceList.Values)
        {
            if (dice.iteminfo_dice_ID == itemInfoID_Dice)
            {
                return dice;
            }
        }

        return null;
    }

    public int GetDiceEnchantGrade(int itemInfoID)
    {
        // 강화제가 가지고 있는 강화가능수치의 (최소-1) 만큼을 리턴하는데 Dice가 없으면 계산의 의미가 없으므로 예외처리
        DICE_ENCHANT_INFO diceEnchantInfo = DataManager.instance.GetDiceEnchantInfo(itemInfoID);
        // An item info ID unknown to the enchant table is logged and returns 0.
        if (diceEnchantInfo == null)
        {
            Debug.LogError("GetDiceEnchantGrade - Invalid itemInfoID:" + itemInfoID);
            return 0;
        }

        USER_ITEM_DICE dice = GetDice(itemInfoID);

        // An unowned dice reports one below the table's minimum enchant value. Example:
        // enchantValueMin 1 gives 0. An owned dice reports its own enchant_value, cast to int.
        int grade = diceEnchantInfo.enchantValueMin - 1;
        if (dice != null)
        {
            grade = (int)dice.enchant_value;
        }

        return grade;
    }

    public int GetOwnDiceDustCount(int itemInfoID_Dice)
    {
        // The dice ID is mapped to its dust item info ID, and the stack is then found in the
        // global inventory under the ITEM_TYPE_DICE_DUST type. A missing stack gives 0.
        int itemInfoID = DataManager.instance.GetDiceDustItemInfoID(itemInfoID_Dice);

        USER_ITEM_OTHER other = GameGlobal.Instance().Inventory.GetOtherItem(Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST, itemInfoID);
        if (other == null)
            return 0;

        return (int)other.value;
    }


    /// <summary>
    /// 주사위 추가
    /// </summary>
    /// <param name="userItemDice"></param>
    /// <returns> false : seq 중복으로 인해 추가 실패 </returns>
    public bool AddDice(USER_ITEM_DICE userItemDice)
    {
        // Returns false on a duplicate seq without logging. The caller's record object itself is
        // stored.
        if (_diceList.ContainsKey(userItemDice.seq))
        {
            return false;
        }

        _diceList.Add(userItemDice.seq, userItemDice);
        return true;
    }

    /// <summary>
    /// The stored record object is replaced as a whole; an unknown seq returns false rather than
    /// adding.
    /// </summary>
    public bool UpdateDice(USER_ITEM_DICE userItemDice)
    {
        if (!_diceList.ContainsKey(userItemDice.seq))
        {
            return false;
        }

        _diceList[userItemDice.seq] = userItemDice;
        return true;
    }



    private bool AddOtherItem(USER_ITEM_OTHER userItemOther)
    {
        if (_otherItemList.ContainsKey(userItemOther.seq))
        {
            Debug.LogError("Fail AddOtherItem. DuplicateItem :" + userItemOther.seq);
            return false;
        }

        // Both ticket types are stored as CharacterTicket or SkillCardTicket wrappers carrying the
        // grade taken from the item-info table; every other type is stored as the record itself.
        // GetOtherItemByGrade casts on the assumption that this wrapping happened.
        Define.ITEM_TYPE itemType = (Define.ITEM_TYPE)userItemOther.itemtype;
        USER_ITEM_OTHER newItemOther = null;
        switch (itemType)
        {
            case Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET:
                {
                    ITEM_CHARACTER_TICKET characterTicketInfo = null;
                    DataManager.instance.GetItemInfo(userItemOther.iteminfo_ID, out characterTicketInfo);
                    newItemOther = new CharacterTicket(userItemOther)
                    {
                        grade = characterTicketInfo.grade
                    };
                    break;
                }
            case Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET:
                {
                    ITEM_SKILLCARD_TICKET cardTicketInfo = null;
                    DataManager.instance.GetItemInfo(userItemOther.iteminfo_ID, out cardTicketInfo);
                    newItemOther = new SkillCardTicket(userItemOther)
                    {
                        grade = cardTicketInfo.grade
                    };
                    break;
                }
            default:
                newItemOther = userItemOther;
                break;
        }
        // Keyed by the incoming record's seq, which matches the wrapper's seq.
        _otherItemList.Add(userItemOther.seq, newItemOther);
        return true;
    }

    /// <summary>
    /// _otherItemList만큼 정보 갱신
    /// </summary>
    /// <param name="userItemOther"></param>
    /// <returns></returns>
    public bool UpdateOtherItem(USER_ITEM_OTHER userItemOther)
    {
        if (userItemOther == null)
        {
            return false;
        }

        if (!_otherItemList.ContainsKey(userItemOther.seq))
        {
            return false;
        }

        // A value of 0 or less removes the entry, and the result of RemoveOtherItem is returned.
        // Example: an update carrying value 0 deletes the stack and returns true.
        if (userItemOther.value <= 0)    // 아이템 개수가 0이 되면 삭제
        {
            return RemoveOtherItem(userItemOther.seq);
        }

        // Only value is copied into the stored object, so a ticket wrapper and its grade survive
        // the update, and fields such as limittime keep their old values.
        _otherItemList[userItemOther.seq].value = userItemOther.value;
        return true;
    }

    /// <summary>
    /// 아이템 추가 또는 갯수갱신
    /// </summary>
    /// <param name="userItemOther"></param>
    /// <returns></returns>
    public bool AddOrUpdateOtherItem(USER_ITEM_OTHER userItemOther)
    {
        // 가끔 서버에서 seq 0짜리 데이터가 올 때가 있다
		if (userItemOther.seq <= 0 )
			return false;

        // 이미 있는 아이템이면 갯수를 갱신한다.
        if (!_otherItemList.ContainsKey(userItemOther.seq))
        {
            // A new seq is added through AddOtherItem with its ticket wrapping; a known seq has
            // its count overwritten by the incoming value.
            return AddOtherItem(userItemOther);
        }

        // 아이템 갯수가 서버의 갯수로 대체
        return UpdateOtherItem(userItemOther);
    }

    /// <summary>
    /// 인벤토리 리스트에서 기타아이템 제거
    /// </summary>
    /// <param name="seq"></param>
    private bool RemoveOtherItem(long seq)
    {
        // Returns false for an unknown seq; otherwise removes the single entry with that key.
        if (!_otherItemList.ContainsKey(seq))
        {
            return false; ;
        }

        _otherItemList.Remove(seq);
        return true;
    }

    /// <summary>
    /// 기타아이템 얻기
    /// </summary>
    /// <param name="seq"></param>
    /// <returns></returns>
    public USER_ITEM_OTHER GetOtherItem(long seq)
    {
        // Null for an unknown seq; GetOtherItemCount(long) turns that into a count of 0.
        if (!_otherItemList.ContainsKey(seq))
        {
            return null;
        }

        return _otherItemList[seq];
    }

    /// <summary>
    /// First match on both item type and item info ID, in dictionary enumeration order, or null.
    /// </summary>
    public USER_ITEM_OTHER GetOtherItem(Define.ITEM_TYPE itemType, int itemInfoID)
    {
        foreach (USER_ITEM_OTHER other in _otherItemList.Values)
        {
            if (other.itemtype == (int)itemType && other.iteminfo_ID == itemInfoID)
                return other;
        }

        return null;
    }

    public long GetOtherItemCount(long seq)
    {
        USER_ITEM_OTHER other = GetOtherItem(seq);

        //  해당 기타 아이템이 존재하지 않으면 갯수는 0개이다.
        if (other == null)
            return 0;

        return other.value;
    }

    /// <summary>
    /// 기타 아이템의 보유개수
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="itemInfoID"></param>
    /// <returns></returns>
    public int GetOtherItemCount(Define.ITEM_TYPE itemType, int itemInfoID = -1, bool useLimitTime = false)
    {
        // Sums value across every stack of the type. An itemInfoID of -1 accepts any ID, and
        // useLimitTime drops stacks whose limittime is already past. Example: stacks of 3 and 5
        // give 8, or 3 when the second has expired and the flag is set.
        int totalCount = 0;

        long curTime = TimeManager.GetCurrntUTCTime();

        foreach (KeyValuePair<long, USER_ITEM_OTHER> pair in _otherItemList)
        {
            if (pair.Value.itemtype != (int)itemType)
                continue;

            if (useLimitTime)
            {
                // A limittime equal to the current time still counts. A stack with limittime 0 is
                // excluded whenever the flag is set.
                if (pair.Value.limittime < curTime) continue;
            }

            if (itemInfoID != -1)
            {
                if (pair.Value.iteminfo_ID != itemInfoID)
                    continue;
            }

            // Each stack is cast to int before it is added, so the total is an int.
            totalCount += (int)pair.Value.value;

        }

        return totalCount;
    }

    /// <summary>
    /// 길드 코인 수량
    /// </summary>
    /// <returns></returns>
    public long GetGuildCoinCount()
    {
        // The guild coin is the ITEM_TYPE_CRAFT stack with item info ID 11000; when it is absent
        // the count is 0.
        USER_ITEM_OTHER coin = GetOtherItem(Define.ITEM_TYPE.ITEM_TYPE_CRAFT, 11000);
        if (coin != null)
            return coin.value;

        return 0;
    }

    /// <summary>
    /// 길드 코인 seq
    /// </summary>
    /// <returns></returns>
    public long GetGuildCoinSeq()
    {
        // The seq of the same craft stack, or 0 when the player has none.
        USER_ITEM_OTHER coin = GetOtherItem(Define.ITEM_TYPE.ITEM_TYPE_CRAFT, 11000);
        if (coin != null)
            return coin.seq;

        return 0;
    }


    /// <summary>
    /// A new list is built on each call, but its elements are the stored objects, so changes to
    /// them show up in the inventory.
    /// </summary>
    public List<USER_ITEM_OTHER> GetOtherItemList(Define.ITEM_TYPE itemType)
    {
        List<USER_ITEM_OTHER> list = new List<USER_ITEM_OTHER>();

        foreach (KeyValuePair<long, USER_ITEM_OTHER> pair in _otherItemList)
        {
            if (pair.Value.itemtype == (int)itemType)
            {
                list.Add(pair.Value);
            }
        }

        return list;
    }

    /// <summary>
    /// 해당 grade를 가진 티켓 아이템을 검색
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="grade"></param>
    /// <returns> 해당 grade를 가진 티켓 아이템이 없을 경우 : null </returns>
    public USER_ITEM_OTHER GetOtherItemByGrade(Define.ITEM_TYPE itemType, int grade)
    {
        foreach (USER_ITEM_OTHER itemOther in _otherItemList.Values)
        {
            if (itemOther.itemtype == (int)itemType)
            {
                // Only the two ticket types are handled, so any other itemType returns null. The
                // casts rely on AddOtherItem having wrapped these records.
                switch (itemType)
                {
                    case Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET:
                        {
                            SkillCardTicket cardTicket = (SkillCardTicket)itemOther;
                            if (cardTicket.grade == grade)
                                return itemOther;
                            break;
                        }
                    case Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET:
                        {
                            CharacterTicket characterTicket = (CharacterTicket)itemOther;
                            if (characterTicket.grade == grade)
                                return itemOther;
                            break;
                        }
                }
            }
        }

        return null;
    }





    /// <summary>
    /// 메일 추가
    /// </summary>
    /// <param name="mailInfo"></param>
    public bool AddMail(USER_MAIL_INFO mailInfo)
    {
        // Rejects a seq of 0 or less and duplicates. Each insert re-sorts the whole list by
        // descending seq. Example: seqs 9 and 5, adding 7, give 9, 7, 5.
        if (mailInfo.seq <= 0)
            return false;

        if (_lstMail.Exists(x => x.seq == mailInfo.seq))
            return false;

        _lstMail.Add(mailInfo);
        _lstMail.Sort((lhs, rhs) => -lhs.seq.CompareTo(rhs.seq));
        return true;
    }

    /// <summary>
    /// 메일 삭제
    /// </summary>
    /// <param name="seqMail"></param>
    public bool DelMail(long seqMail)
    {
        if (seqMail <= 0)
            return false;

        int count = _lstMail.Count;
        // Removes the first mail with this seq; returns false when the seq is not positive or not
        // found.
        int find = _lstMail.FindIndex(x => x.seq == seqMail);
        if (find >= 0)
        {
            _lstMail.RemoveAt(find);
            return true;
        }

        return false;
    }

    public USER_MAIL_INFO GetMail(long seqMail)
    {
        // Null when no mail has this seq.
        return _lstMail.Find(x => x.seq == seqMail);
    }

    public USER_MAIL_INFO GetMailAtIndex(int index)
    {
        return _lstMail.Get(index);
    }

    /// <summary>
    /// The highest seq is found by scanning, not by reading the first element, because SetMailSort
    /// can change the order. An empty list gives 0.
    /// </summary>
    public long GetMaliLastSeq()
    {
        long lastSeq = 0;
        int count = _lstMail.Count;
        for (int i = 0; i < count; ++i)
        {
            if (_lstMail[i].seq > lastSeq)
                lastSeq = _lstMail[i].seq;
        }

        return lastSeq;
    }

    /// <summary>
    /// 전체 메일 개수
    /// </summary>
    /// <returns></returns>
    public int GetAllMailCount()
    {
        // Counts both the regular and the spoint mail lists.
        return _lstMail.Count + _lstMailSpoint.Count;
    }

    /// <summary>
    /// 우편함의 우편 개수
    /// </summary>
    /// <returns></returns>
    public int GetMailCount()
    {
        //  수에 제한 없음
        return _lstMail.Count;
    }

    #region [mail update]
    /// <summary>
    /// 메일 정렬 후 인벤토리 재구성
    /// </summary>
    public void SetMailSort()
    {
        // Splits mail into an expiring group (limitTime not -1 and less than 432000 remaining,
        // including mail already past its limit) and a held group (limitTime -1 or at least 432000
        // remaining). Only the expiring group is sorted, soonest first, and it is placed ahead of
        // the held group, which keeps its existing relative order. Example at time 1000: limits
        // 2000, -1 and 1000000 end up ordered 2000, then -1, then 1000000, with -1 and 1000000 in
        // their previous order.
        List<USER_MAIL_INFO> hList = new List<USER_MAIL_INFO>();
        List<USER_MAIL_INFO> eList = new List<USER_MAIL_INFO>();
        for (int i = 0; i < _lstMail.Count; i++)
        {
            //  남은 기간이 긴 순으로 정렬하기 위해서 current time + remained time을 사용한다.
            long remainTime = _lstMail[i].limitTime - TimeManager.GetCurrntUTCTime();

            if (_lstMail[i].limitTime == -1)
            {
                hList.Add(_lstMail[i]);
            }
            else if(remainTime < 432000)
            {
                eList.Add(_lstMail[i]);
            }
            else
            {
                hList.Add(_lstMail[i]);
            }      
        }
        
        // List.Sort does not keep the order of equal keys, so two mails with the same limitTime
        // can come out in either order.
        eList.Sort((lhs, rhs) => lhs.limitTime.CompareTo(rhs.limitTime));
        _lstMail.Clear();
        _lstMail.AddRange(eList);
        _lstMail.AddRange(hList);
    }

    public void RefreshMail()
    {
        // Deletes mail whose limitTime has passed, while -1 never expires. After a deletion the
        // index steps back so the element that moved into slot i is checked too.
        long remainedTime = 0;
        for (int i = 0; i < _lstMail.Count; ++i)
        {
            remainedTime = _lstMail[i].limitTime - TimeManager.GetCurrntUTCTime();

            if (remainedTime < 0 && _lstMail[i].limitTime != -1)
            {
                if (DelMail(_lstMail[i].seq))
                    --i;
            }
        }
    }
    #endregion


    /// <summary>
    /// 스포인트 메일 추가
    /// </summary>
    /// <param name="mailInfo"></param>
    public bool AddMailSpoint(USER_MAIL_SPOINT_INFO mailInfo)
    {
        // Unlike AddMail, this checks for a duplicate seq but not for a seq of 0 or less. The list
        // is re-sorted by descending seq after each insert.
        int count = _lstMailSpoint.Count;
        for (int i = 0; i < count; ++i)
        {
            if (_lstMailSpoint[i].seq == mailInfo.seq)
                return false;
        }

        _lstMailSpoint.Add(mailInfo);
        _lstMailSpoint.Sort((lhs, rhs) => -lhs.seq.CompareTo(rhs.seq));

        return true;
    }

    /// <summary>
    /// 스포인트 메일 삭제
    /// </summary>
    /// <param name="seqMailSpoint"></param>
    public bool DelMailSpoint(long seqMailSpoint)
    {
        // Removes the first entry with this seq and returns true, or returns false when there is
        // none.
        int count = _lstMailSpoint.Count;
        for (int i = 0; i < count; ++i)
        {
            if (_lstMailSpoint[i].seq == seqMailSpoint)
            {
                _lstMailSpoint.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    public USER_MAIL_SPOINT_INFO GetMailSpoint(long seqMailSpoint)
    {
        int count = _lstMailSpoint.Count;
        for (int i = 0; i < count; ++i)
        {
            if (_lstMailSpoint[i].seq == seqMailSpoint)
            {
                return _lstMailSpoint[i];
            }
        }

        return null;
    }


    /// <summary>
    /// An index outside the list returns null instead of throwing.
    /// </summary>
    public USER_MAIL_SPOINT_INFO GetMailSpointAtIndex(int index)
    {
        if (index < 0 || _lstMailSpoint.Count <= index)
            return null;

        return _lstMailSpoint[index];
    }

    /// <summary>
    /// The highest spoint seq, found by scanning; 0 for an empty list.
    /// </summary>
    public long GetMaliSpointLastSeq()
    {
        long lastSeq = 0;
        int count = _lstMailSpoint.Count;
        for (int i = 0; i < count; ++i)
        {
            if (_lstMailSpoint[i].seq > lastSeq)
                lastSeq = _lstMailSpoint[i].seq;
        }

        return lastSeq;
    }

    /// <summary>
    /// 우편함의 우편 개수
    /// </summary>
    /// <returns></returns>
    public int GetMailSpointCount()
    {
        return _lstMailSpoint.Count;
    }





    /// <summary>
    /// Linear lookup by popupstoreID that returns null on a miss.
    /// </summary>
    public USER_POPUPSTORE_INFO GetPopupStoreInfo(int id)
    {
        int count = _lstPopupStore.Count;
        for (int i = 0; i < count; ++i)
        {
            if (_lstPopupStore[i].popupstoreID == id)
            {
                return _lstPopupStore[i];
            }
        }

        return null;
    }

    public USER_POPUPSTORE_INFO GetPopupInfoAtIndex(int index)
    {
        if (index < 0 || _lstPopupStore.Count <= index)
            return null;

        return _lstPopupStore[index];
    }

    /// <summary>
    /// Rejects an ID of 0 or less and duplicates, then re-sorts by descending popupstoreID.
    /// </summary>
    public bool AddPopupStoreInfo(USER_POPUPSTORE_INFO popupInfo)
    {
        if (popupInfo.popupstoreID <= 0)
            return false;

        int count = _lstPopupStore.Count;
        for (int i = 0; i < count; ++i)
        {
            if (_lstPopupStore[i].popupstoreID == popupInfo.popupstoreID)
                return false;
        }

        _lstPopupStore.Add(popupInfo);
        _lstPopupStore.Sort((lhs, rhs) => -lhs.popupstoreID.CompareTo(rhs.popupstoreID));

        return true;
    }

    public bool DelPopupStoreInfo(int id)
    {
        int count = _lstPopupStore.Count;
        for (int i = 0; i < count; ++i)
        {
            if (_lstPopupStore[i].popupstoreID == id)
            {
                _lstPopupStore.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    public int GetPopupStoreCount()
    {
        return _lstPopupStore.Count;
    }

    /// <summary>
    /// The highest popupstoreID, found by scanning; 0 for an empty list.
    /// </summary>
    public int GetPopupStoreLastID()
    {
        int lastID = 0;
        int count = _lstPopupStore.Count;
        for (int i = 0; i < count; ++i)
        {
            if (_lstPopupStore[i].popupstoreID > lastID)
                lastID = _lstPopupStore[i].popupstoreID;
        }

        return lastID;
    }

    public void RefreshPopupStore()
    {
        long remainedTime = 0;
        // Same expiry sweep as RefreshMail: a limittime of -1 never expires, and the index steps
        // back after each deletion.
        for (int i = 0; i < _lstPopupStore.Count; ++i)
        {
            remainedTime = _lstPopupStore[i].limittime - TimeManager.GetCurrntUTCTime();

            if (remainedTime < 0 && _lstPopupStore[i].limittime != -1)
            {
                if (DelPopupStoreInfo(_lstPopupStore[i].popupstoreID))
                    --i;
            }
        }
    }



    /// <summary>
    /// 현재 주사위나 스킬의 보유중인 아이템 리스트를 loop하여 확인하기 위한 함수
    /// </summary>
    /// <param name="item_type">데이터그레이드로 검사해야하는 아이템 타입</param>
    /// <param name="enchant_value">주사위의 강화치</param>
    /// <param name="item_list">찾아낸 아이템을 넣을 리스트</param>
    public void GetCurrentItemList(int item_type, int item_info_id, int grade, int enchant_value, List<USE_MAKE_ITEM_PARTS> item_list)
    {
        // Appends to the caller's list and clears nothing first; a negative item_type adds
        // nothing. Characters must match ID, grade and level; skill cards match ID only; dice
        // compare enchant_value with the grade argument; goods match ID and level. Characters,
        // skill cards and goods that are equipped or locked are excluded.
        if (item_type < 0)
        {            
            return;
        }

        if (item_type == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
        {
            foreach (KeyValuePair<long, Character> cha in _characterList)
            {
                //장착 중인 캐릭터면
                if (IsEquipItem(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, cha.Value.seq))
                    continue;

                //잠겨 있는 캐릭터면
                if (IsLockItem(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, cha.Value.seq))
                    continue;

                if (cha.Value.iteminfo_char_ID == item_info_id)
                {
                    if ((int)cha.Value.grade == grade)
                    {
                        if (cha.Value._level == enchant_value)
                        {
                            // A seq already in the caller's list has its itemValue raised by one
                            // instead of being added again. Example: running twice with the same
                            // list adds seq 42 with itemValue 1, then raises it to 2.
                            bool is_added = false;
                            for (int i = 0; i < item_list.Count; i++)
                            {
                                if (item_list[i].seq == cha.Value.seq)
                                {
                                    item_list[i].itemValue++;
                                    is_added = true;
                                }
                            }

                            if (!is_added)
                            {
                                USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                                parts.seq = cha.Value.seq;
                                parts.itemType = item_type;
                                parts.itemValue = 1;                                
                                item_list.Add(parts);
                            }
                        }
                    }
                }
            }
        }
        else if (item_type == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
        {
            for (int i = 0; i < _skillCardList.Count; i++)
            {                
                //장착 중인 스킬카드면
                if (IsEquipItem(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, _skillCardList[i].seq))
                    continue;

                //잠겨 있는 스킬카드면
                if (IsLockItem(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, _skillCardList[i].seq))
                    continue;

                if (_skillCardList[i].skillCardInfo.id == item_info_id)
                {                    
                    bool is_added = false;
                    for (int j = 0; j < item_list.Count; j++)
                    {
                        if (item_list[j].seq == _skillCardList[i].seq)
                        {
                            item_list[j].itemValue++;
                            is_added = true;
                        }
                    }

                    if (!is_added)
                    {
                        USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                        parts.seq = _skillCardList[i].seq;
                        parts.itemType = item_type;
                        parts.itemValue = 1;
                        item_list.Add(parts);
                    }
                }                
            }
        }
        else if (item_type == (int)Define.ITEM_TYPE.ITEM_TYPE_DICE)
        {                     
            // Dice are not filtered by equip or lock state here, and the enchant_value argument
            // plays no part for dice.
            foreach (KeyValuePair<long, USER_ITEM_DICE> dice in _diceList)
            {                
                if (dice.Value.iteminfo_dice_ID == item_info_id)
                {
                    if (dice.Value.enchant_value == grade)
                    {
                        bool is_added = false;
                        for (int i = 0; i < item_list.Count; i++)
                        {
                            if (item_list[i].seq == dice.Value.seq)
                            {
                                item_list[i].itemValue++;
                                is_added = true;
                            }
                        }

                        if (!is_added)
                        {
                            USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                            parts.seq = dice.Value.seq;
                            parts.itemType = item_type;
                            parts.itemValue = 1;
                            item_list.Add(parts);
                        }
                    }
                }
            }
        }
        else if (item_type == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS)
        {
            for (int i = 0; i < _lstGoods.Count; i++)
            {
                //장착 중인 굿즈면
                if (_lstGoods[i].IsEquiped())
                    continue;

                //잠겨 있는 굿즈면
                if (_lstGoods[i]._isLock)
                    continue;

                // 타입 + 강화레벨
                if (_lstGoods[i]._id == item_info_id && 
                    _lstGoods[i]._level == enchant_value)
                {
                    bool is_added = false;
                    for (int j = 0; j < item_list.Count; j++)
                    {
                        if (item_list[j].seq == _lstGoods[i]._seq)
                        {
                            item_list[j].itemValue++;
                            is_added = true;
                        }
                    }

                    if (!is_added)
                    {
                        USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                        parts.seq = _lstGoods[i]._seq;
                        parts.itemType = item_type;
                        parts.itemValue = 1;
                        item_list.Add(parts);
                    }
                }

            }
        }
        else
        {
            foreach (KeyValuePair<long, USER_ITEM_OTHER> other in _otherItemList)
            {
                if (other.Value.itemtype == item_type)
                {
                    if (other.Value.iteminfo_ID == item_info_id)
                    {
                        if (item_type == (int)Define.ITEM_TYPE.ITEM_TYPE_CRAFT)
                        {
                            ITEM_CRAFT craft = DataManager.instance.GetItemCraftInfo(item_info_id);
                            if (craft == null)
                            {
                                Debug.LogCritical("Invalid ITEM_CRAFT. item_info_id:" + item_info_id);
                                continue;
                            }
                            // A craft endTime of -1 means the item never ends. Otherwise the stack
                            // is dropped once the current time reaches endTime. Example: endTime
                            // 5000 is skipped from time 5000 on. A craft ID missing from the table
                            // is logged and skipped.
                            if (craft.endTime > -1 && TimeManager.GetCurrntUTCTime() >= craft.endTime)
                            {
                                continue;
                            }
                        }


                        bool is_added = false;
                        for (int i = 0; i < item_list.Count; i++)
                        {
                            if (item_list[i].seq == other.Value.seq)
                            {
                                item_list[i].itemValue++;
                                is_added = true;
                            }
                        }

                        if (!is_added)
                        {
                            USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                            parts.seq = other.Value.seq;
                            parts.itemType = item_type;
                            // An other-item entry starts at its stack count, but a repeat match
                            // only adds one. Example: a stack of 10 enters as 10 and becomes 11 on
                            // a second pass with the same list.
                            parts.itemValue = other.Value.value;
                            item_list.Add(parts);
                        }
                    }
                }
            }
        }

    }


    /// <summary>
    /// 현재 주사위나 스킬의 보유중인 아이템 리스트를 loop하여 확인하기 위한 함수
    /// </summary>
    /// <param name="item_type">데이터그레이드로 검사해야하는 아이템 타입</param>
    /// <param name="enchant_value">주사위의 강화치</param>
    /// <param name="item_list">찾아낸 아이템을 넣을 리스트</param>
    public void GetCurrentItemListIncludeEquip(int item_type, int item_info_id, int grade, int enchant_value, List<USE_MAKE_ITEM_PARTS> item_list)
    {
        // Same matching as GetCurrentItemList, but nothing is filtered out for being equipped or
        // locked. Characters are also accepted through charaterInfo.backwardID, where only the
        // grade must match.
        if (item_type < 0)
        {
            return;
        }

        if (item_type == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
        {
            foreach (KeyValuePair<long, Character> cha in _characterList)
            {
                //기본 적으로 모두 사용 가능
                if (cha.Value.iteminfo_char_ID == item_info_id)
                {
                    if ((int)cha.Value.grade == grade)
                    {
                        if (cha.Value._level == enchant_value)
                        {
                            bool is_added = false;
                            for (int i = 0; i < item_list.Count; i++)
                            {
                                if (item_list[i].seq == cha.Value.seq)
                                {
                                    item_list[i].itemValue++;
                                    is_added = true;
                                }
                            }

                            if (!is_added)
                            {
                                USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                                parts.seq = cha.Value.seq;
                                parts.itemType = item_type;
                                parts.itemValue = 1;
                                item_list.Add(parts);
                            }
                            // The continue keeps a character that matched exactly from also being
                            // counted through the backward-ID branch in the same pass.
                            continue;
                        }
                    }
                }
                
                //하위 호환되는 녀석들은 장착중이거나 지정한 녀석만 사용 가능하도록 체크
                if (cha.Value.charaterInfo.backwardID == item_info_id)
                {
                    //하위호환은 등급만 체크!
                    if ((int)cha.Value.grade == grade)
                    {
                        bool is_added = false;
                        for (int i = 0; i < item_list.Count; i++)
                        {
                            if (item_list[i].seq == cha.Value.seq)
                            {
                                item_list[i].itemValue++;
                                is_added = true;
                            }
                        }

                        if (!is_added)
                        {
                            USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                            parts.seq = cha.Value.seq;
                            parts.itemType = item_type;
                            parts.itemValue = 1;
                            item_list.Add(parts);
                        }
                    }
                }
            }
        }
        else if (item_type == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
        {
            // Skill cards are matched on skillCardInfo.id alone; grade and enchant_value are not
            // used for them.
            for (int i = 0; i < _skillCardList.Count; i++)
            {
                if (_skillCardList[i].skillCardInfo.id == item_info_id)
                {
                    bool is_added = false;
                    for (int j = 0; j < item_list.Count; j++)
                    {
                        if (item_list[j].seq == _skillCardList[i].seq)
                        {
                            item_list[j].itemValue++;
                            is_added = true;
                        }
                    }

                    if (!is_added)
                    {
                        USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                        parts.seq = _skillCardList[i].seq;
                        parts.itemType = item_type;
                        parts.itemValue = 1;
                        item_list.Add(parts);
                    }
                }
            }
        }
        else if (item_type == (int)Define.ITEM_TYPE.ITEM_TYPE_DICE)
        {
            foreach (KeyValuePair<long, USER_ITEM_DICE> dice in _diceList)
            {                
                if (dice.Value.iteminfo_dice_ID == item_info_id)
                {
                    if (dice.Value.enchant_value == grade)
                    {
                        bool is_added = false;
                        for (int i = 0; i < item_list.Count; i++)
                        {
                            if (item_list[i].seq == dice.Value.seq)
                            {
                                item_list[i].itemValue++;
                                is_added = true;
                            }
                        }

                        if (!is_added)
                        {
                            USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                            parts.seq = dice.Value.seq;
                            parts.itemType = item_type;
                            parts.itemValue = 1;
                            item_list.Add(parts);
                        }
                    }
                }                
            }
        }
        else if (item_type == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS)
        {
            for (int i = 0; i < _lstGoods.Count; i++)
            {
                // 타입 + 강화레벨
                if (_lstGoods[i]._id == item_info_id && 
                    _lstGoods[i]._level == enchant_value)
                {
                    bool is_added = false;
                    for (int j = 0; j < item_list.Count; j++)
                    {
                        if (item_list[j].seq == _lstGoods[i]._seq)
                        {
                            item_list[j].itemValue++;
                            is_added = true;
                        }
                    }

                    if (!is_added)
                    {
                        USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                        parts.seq = _lstGoods[i]._seq;
                        parts.itemType = item_type;
                        parts.itemValue = 1;
                        item_list.Add(parts);
                    }
                }
            }
        }
        else
        {
            foreach (KeyValuePair<long, USER_ITEM_OTHER> other in _otherItemList)
            {
                if (other.Value.itemtype == item_type)
                {
                    if (other.Value.iteminfo_ID == item_info_id)
                    {
                        // Craft stacks go through the same table and endTime checks as in
                        // GetCurrentItemList.
                        if (item_type == (int)Define.ITEM_TYPE.ITEM_TYPE_CRAFT)
                        {
                            ITEM_CRAFT craft = DataManager.instance.GetItemCraftInfo(item_info_id);

                            // 가끔 다른 서버에서 생성된 캐릭터에 대해 craft 아이템조차 loading 되지 않는 경우가 있습니다..
                            // 이럴 경우, null reference를 피하기 위해서 로그를 남기고 건너뜁니다
                            if (craft == null)
                            {
                                Debug.LogCritical("Invalid ITEM_CRAFT. item_info_id:" + item_info_id);
                                continue;
                            }

                            if (craft.endTime > -1 && TimeManager.GetCurrntUTCTime() >= craft.endTime)
                            {
                                continue;
                            }
                        }

                        bool is_added = false;
                        for (int i = 0; i < item_list.Count; i++)
                        {
                            if (item_list[i].seq == other.Value.seq)
                            {
                                item_list[i].itemValue++;
                                is_added = true;
                            }
                        }

                        if (!is_added)
                        {
                            USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                            parts.seq = other.Value.seq;
                            parts.itemType = item_type;
                            parts.itemValue = other.Value.value;
                            item_list.Add(parts);
                        }
                    }
                }
            }
        }

    }



    /// <summary>
    /// 업그레이드 재료류의 도감
    /// 기존 GetCurrentItemList와 달리 계열 레벨을 체크하여 리스트를 작성
    /// </summary>
    /// <param name="item_type"></param>
    /// <param name="item_info_id"></param>
    /// <param name="grade"></param>
    /// <param name="enchant_value"></param>
    /// <param name="item_list"></param>
    public void GetCurrentCollectItemList(int item_type, int item_info_id, int grade, int enchant_value, List<USE_MAKE_ITEM_PARTS> item_list)
    {
        // Accepts items at or above a target rather than exact matches, and applies no equip or
        // lock filter.
        if (item_type < 0)
        {
            return;
        }

        // 캐릭터
        if (item_type == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
        {
            foreach (KeyValuePair<long, Character> cha in _characterList)
            {
                // A character with the same ID qualifies with a higher grade, or with the same
                // grade and a level at least enchant_value. Example: for target grade 3, level 5,
                // a grade 4 level 1 character qualifies and a grade 3 level 4 one does not.
                if (cha.Value.iteminfo_char_ID == item_info_id)
                {
                    // 보유 캐릭터가 등급 레벨이 의뢰 대상 등급/레벨 보다 높으면 또는 
                    // 보유 캐릭터 등급과 의뢰 대상 등급이 같은데 보유 캐릭터 레벨이 의뢰 대상 레벨과 같거나 또는 큰 경우
                    if ((int)cha.Value.grade > grade || ((int)cha.Value.grade == grade && cha.Value._level >= enchant_value))
                    {
                        bool is_added = false;
                        for (int i = 0; i < item_list.Count; i++)
                        {
                            if (item_list[i].seq == cha.Value.seq)
                            {
                                item_list[i].itemValue++;
                                is_added = true;
                            }
                        }

                        if (!is_added)
                        {
                            USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                            parts.seq = cha.Value.seq;
                            parts.itemType = item_type;
                            parts.itemValue = 1;
                            item_list.Add(parts);
                        }
                        continue;
                    }
                }

                // 하위호환 대상.
                if (cha.Value.charaterInfo.backwardID == item_info_id)
                {
                    // 보유 캐릭터 등급이 의뢰 대상 등급과 같거나 큰 경우
                    if ((int)cha.Value.grade >= grade)
                    {
                        bool is_added = false;
                        for (int i = 0; i < item_list.Count; i++)
                        {
                            if (item_list[i].seq == cha.Value.seq)
                            {
                                item_list[i].itemValue++;
                                is_added = true;
                            }
                        }

                        if (!is_added)
                        {
                            USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                            parts.seq = cha.Value.seq;
                            parts.itemType = item_type;
                            parts.itemValue = 1;
                            item_list.Add(parts);
                        }
                    }
                }
            }
        }
        // 스킬카드
        else if (item_type == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
        {
            // The target card's type and level come from the item-info table. Any owned card of
            // that type at or above that level matches, whatever its id.
            ITEM_SKILLCARD skillcardItemInfo = null;
            DataManager.instance.GetItemInfo(item_info_id, out skillcardItemInfo);

            for (int i = 0; i < _skillCardList.Count; i++)
            {
                // 타입이 같고, 레벨이 의뢰 대상 보다 크거나 같은 경우
                if (_skillCardList[i].skillCardInfo.type == skillcardItemInfo.type &&
                    _skillCardList[i].skillCardInfo.level >= skillcardItemInfo.level)
                {
                    bool is_added = false;
                    for (int j = 0; j < item_list.Count; j++)
                    {
                        if (item_list[j].seq == _skillCardList[i].seq)
                        {
                            item_list[j].itemValue++;
                            is_added = true;
                        }
                    }

                    if (!is_added)
                    {
                        USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                        parts.seq = _skillCardList[i].seq;
                        parts.itemType = item_type;
                        parts.itemValue = 1;
                        item_list.Add(parts);
                    }
                }
            }
        }
        // 주사위
        else if (item_type == (int)Define.ITEM_TYPE.ITEM_TYPE_DICE)
        {
            
            // Dice with this ID match when enchant_value is at or above the grade argument.
            foreach (KeyValuePair<long, USER_ITEM_DICE> dice in _diceList)
            {                
                if (dice.Value.iteminfo_dice_ID == item_info_id)
                {
                    // 강화등급이 의뢰 대상보다 크거나 같을 경우
                    if (dice.Value.enchant_value >= grade)
                    {
                        bool is_added = false;
                        for (int i = 0; i < item_list.Count; i++)
                        {
                            if (item_list[i].seq == dice.Value.seq)
                            {
                                item_list[i].itemValue++;
                                is_added = true;
                            }
                        }

                        if (!is_added)
                        {
                            USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                            parts.seq = dice.Value.seq;
                            parts.itemType = item_type;
                            parts.itemValue = 1;
                            item_list.Add(parts);
                        }
                    }
                }                
            }
        }
        // 굿즈
        else if (item_type == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS)
        {
            // Goods match by the target's type, with the same grade-then-level rule used for
            // characters, taking grade from the item-info table and level from enchant_value.
            ITEM_GOODS goodsItemInfo = null;
            DataManager.instance.GetItemInfo(item_info_id, out goodsItemInfo);

            for (int i = 0; i < _lstGoods.Count; i++)
            {
                // 굿즈 타입이 같으며
                if (_lstGoods[i]._type == goodsItemInfo.type)
                {
                    // 의뢰 레벨에 맞는 굿즈는 보여준다
                    if (_lstGoods[i]._grade > goodsItemInfo.grade ||
                        (_lstGoods[i]._grade == goodsItemInfo.grade && _lstGoods[i]._level >= enchant_value))
                    {
                        bool is_added = false;
                        for (int j = 0; j < item_list.Count; j++)
                        {
                            if (item_list[j].seq == _lstGoods[i]._seq)
                            {
                                item_list[j].itemValue++;
                                is_added = true;
                            }
                        }

                        if (!is_added)
                        {
                            USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                            parts.seq = _lstGoods[i]._seq;
                            parts.itemType = item_type;
                            parts.itemValue = 1;
                            item_list.Add(parts);
                        }
                    }
                }
            }
        }
        // 기타
        else
        {
            foreach (KeyValuePair<long, USER_ITEM_OTHER> other in _otherItemList)
            {
                if (other.Value.itemtype == item_type)
                {
                    if (other.Value.iteminfo_ID == item_info_id)
                    {
                        // Other items are still matched exactly by type and item info ID, with the
                        // craft endTime cut-off applied.
                        if (item_type == (int)Define.ITEM_TYPE.ITEM_TYPE_CRAFT)
                        {
                            ITEM_CRAFT craft = DataManager.instance.GetItemCraftInfo(item_info_id);
                            if (craft == null)
                            {
                                Debug.LogCritical("Invalid ITEM_CRAFT. item_info_id:" + item_info_id);
                                continue;
                            }
                            if (craft.endTime > -1 && TimeManager.GetCurrntUTCTime() >= craft.endTime)
                            {
                                continue;
                            }
                        }

                        bool is_added = false;
                        for (int i = 0; i < item_list.Count; i++)
                        {
                            if (item_list[i].seq == other.Value.seq)
                            {
                                item_list[i].itemValue++;
                                is_added = true;
                            }
                        }

                        if (!is_added)
                        {
                            USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                            parts.seq = other.Value.seq;
                            parts.itemType = item_type;
                            parts.itemValue = other.Value.value;
                            item_list.Add(parts);
                        }
                    }
                }
            }
        }
    }





    /// <summary>
    /// Only characters and skill cards are checked, and every other type returns false. A missing
    /// EquipInfo also gives false.
    /// </summary>
    public bool IsEquipItem(Define.ITEM_TYPE item_type, long item_seq)
    {
        if (GameGlobal.Instance().EquipInfo == null)
            return false;

        if (item_type == Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
        {
            if (GameGlobal.Instance().EquipInfo.character != null)
            {
                if (GameGlobal.Instance().EquipInfo.character.seq == item_seq)
                {
                    return true;
                }
            }
        }
        else if (item_type == Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
        {            
            if (GameGlobal.Instance().EquipInfo.skillList != null)
            {
                if (GameGlobal.Instance().EquipInfo.skillList.skillList.Length > 0)
                {
                    // Compares every equipped skill slot's seq with item_seq.
                    for (int i = 0; i < GameGlobal.Instance().EquipInfo.skillList.skillList.Length; i++)
                    {
                        if (GameGlobal.Instance().EquipInfo.skillList.skillList[i].seq == item_seq)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }


    /// <summary>
    /// 잠겨 있는 멤버인지 조회
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="seq"></param>
    /// <returns></returns>
    public bool IsLockItem(Define.ITEM_TYPE itemType, long seq)
    {
        // An item missing from the global inventory counts as locked, and so does any type other
        // than these three. GetCurrentItemList therefore excludes them.
        if (itemType == Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
        {
            // GetCharacter logs an error when the seq is unknown, before this method returns true.
            Character c = GameGlobal.Instance().Inventory.GetCharacter(seq);
            if (c == null) return true;

            return c.isLock;
        }
        else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
        {
            SkillCard s = GameGlobal.Instance().Inventory.GetSkillCard(seq);
            if (s == null) return true;

            return s.isLock;
        }
        else if (itemType == Define.ITEM_TYPE.ITEM_TYPE_GOODS)
        {
            Goods g = GameGlobal.Instance().Inventory.GetGoods(seq);
            if (g == null) return true;

            return g._isLock;
        }
        return true;
    }


    /// <summary>
    /// 정확한 정보와 일치하는 캐릭터 아이템 정보를 찾는 함수
    /// </summary>
    /// <param name="item_info_id"></param>
    /// <param name="grade"></param>
    /// <param name="enchant_value"></param>
    /// <returns></returns>
    public Character GetCharacter(int item_info_id, int grade, int enchant_value)
    {
        // Returns the first character matching ID, grade and level exactly, in dictionary
        // enumeration order, or null.
        foreach (KeyValuePair<long, Character> cha in _characterList)
        {
            if (cha.Value.iteminfo_char_ID == item_info_id)
            {
                if ((int)cha.Value.grade == grade)
                {
                    if (cha.Value._level == enchant_value)
                    {
                        return cha.Value;
                    }
                }
            }
        }

        return null;
    }








    #region [character title]

    /// <summary>
    /// Appends the ID to the comma-separated PlayerPrefs list unless it is already there; empty
    /// entries are dropped when the list is split. Example: "3,7" plus 9 gives "3,7,9", and an
    /// empty value gives "9".
    /// </summary>
    void AddNewCharacterTitle(int id)
    {
        string strTitleSeq = PlayerPrefs.GetString(PlayerPrefsKey.NEW_CHARACTER_TITLE_LIST, string.Empty);

        string[] splitString = strTitleSeq.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        string strSeq = id.ToString();
        int find = IEnumerableEx.FindIndex<string>(splitString, (string x) => x.Equals(strSeq));
        if (find == -1)
        {
            if (0 == splitString.Length)
                PlayerPrefs.SetString(PlayerPrefsKey.NEW_CHARACTER_TITLE_LIST, strSeq);
            else
                PlayerPrefs.SetString(PlayerPrefsKey.NEW_CHARACTER_TITLE_LIST, strTitleSeq + "," + strSeq);
        }
    }
    /// <summary>
    /// An entry that is not an integer resets the key to empty and returns the IDs parsed before
    /// it. Example: "4,a,6" clears the key and returns [4].
    /// </summary>
    public List<int> GetNewCharacterTitleList()
    {
        List<int> hsNewTitle = new List<int>();
        string strTitleSeq = PlayerPrefs.GetString(PlayerPrefsKey.NEW_CHARACTER_TITLE_LIST, string.Empty);

        string[] splitString = strTitleSeq.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < splitString.Length; i++)
        {
            int titleSeq = 0;
            if (!int.TryParse(splitString[i], out titleSeq))
            {
                PlayerPrefs.SetString(PlayerPrefsKey.NEW_CHARACTER_TITLE_LIST, string.Empty);
                return hsNewTitle;
            }

            hsNewTitle.Add(titleSeq);
        }

        return hsNewTitle;
    }
    /// <summary>
    /// Empties the pending-new list, then rebuilds _hsCharacterTitle from the title table and
    /// _titleList.
    /// </summary>
    public void ClearNewCharacterTitle()
    {
        PlayerPrefs.SetString(PlayerPrefsKey.NEW_CHARACTER_TITLE_LIST, string.Empty);

        RefreshCharacterTitle();
    }



    /// <summary>
    /// 칭호 Open Check : NEW_CHARACTER_TITLE_LIST에 추가해야할 칭호가 있으면 서버에 patch 요청
    /// </summary>
    public void RefreshNewCharacterTitle()
    {
        // Works out every earned title into a temporary set. Each ID that is neither already known
        // in _hsCharacterTitle nor present in _titleList gets an unlock request sent and is
        // recorded as new in PlayerPrefs. This method does not change _hsCharacterTitle.
        HashSet<int> hsTitleID = new HashSet<int>();
        RefreshCharacterTitle(ref hsTitleID);

        HashSet<int>.Enumerator iter = hsTitleID.GetEnumerator();
        while (iter.MoveNext())
        {
            // 이미 오픈된 칭호 skip
            if (_hsCharacterTitle.Contains(iter.Current))
                continue;

            // 서버에 존재하는 칭호 skip
            if (_titleList.Find(x => (x.titleID == iter.Current)) != null)
                continue;

            // new list에 추가
            NetworkProcess.Instance().Send_CG_UNLOCK_CHARACTER_TITLE(iter.Current);
            AddNewCharacterTitle(iter.Current);
        }
    }
    /// <summary>
    /// Clears the given set, then adds each title-table key whose requirements HasCharacterTitle
    /// reports as met, checked by the entry's index field, and finally every titleID in _titleList.
    /// </summary>
    void RefreshCharacterTitle(ref HashSet<int> hs)
    {
        hs.Clear();

        foreach (KeyValuePair<int, CHARACTER_TITLE_DETAIL_INFO> kv1 in DataManager.instance._characterTitleInfoMap)
        {
            CHARACTER_TITLE_DETAIL_INFO curTitleDetailInfo = kv1.Value;

            if (HasCharacterTitle(curTitleDetailInfo.index))
            {
                hs.Add(kv1.Key);
            }
        }

        for (int i = 0; i < _titleList.Count; i++)
        {
            if (hs.Contains(_titleList[i].titleID) == false)
                hs.Add(_titleList[i].titleID);
        }
    }

    /// <summary>
    /// Rebuilds _hsCharacterTitle in place through the ref overload.
    /// </summary>
    public void RefreshCharacterTitle()
    {
        RefreshCharacterTitle(ref _hsCharacterTitle);
    }

    // 해당 ID 의 칭호 획득 여부
    public bool HasCharacterTitle(int id)
    {
        // An ID missing from the title table returns false. Otherwise every requirement with a
        // positive itemInfoID must be met by an owned character, so a title with only empty
        // requirement slots returns true.
        if (!DataManager.instance._characterTitleInfoMap.ContainsKey(id))
            return false;

        CHARACTER_TITLE_DETAIL_INFO chaTitle = DataManager.instance._characterTitleInfoMap[id];

        for (int i = 0; i < chaTitle.characterInfo.Length; i++)
        {
            if (chaTitle.characterInfo[i].itemInfoID <= 0)  // characterInfo의 id가 0이면 비어있는 것으로 판단하여 체크하지 않음
                continue;

            bool hasUserChar = HasUserCharacter(chaTitle.characterInfo[i].itemInfoID, chaTitle.characterInfo[i].grade, chaTitle.characterInfo[i].level);
            if (hasUserChar == false)
                return false;
        }

        return true;
    }


    /// <summary>
    /// Checks the global inventory for a character with this ID that has either a higher grade, or
    /// the same grade and a level at least levelMore. Example: for gradeMore 2 and levelMore 10,
    /// grade 3 level 1 matches and grade 2 level 9 does not.
    /// </summary>
    public bool HasUserCharacter(int itemInfoID, int gradeMore, int levelMore)
    {
        foreach (KeyValuePair<long, Character> cha in GameGlobal.Instance().Inventory._characterList)
        {
            Character curCha = cha.Value;
            if (curCha.iteminfo_char_ID != itemInfoID)
                continue;

            if ((int)curCha.grade < gradeMore)
                continue;

            if ((int)curCha.grade == gradeMore && curCha._level < levelMore)
                continue;

            return true;
        }

        return false;
    }
    #endregion
}
