/*
 * Fills DataManager's item, shop and subscription lookup tables from binary TextAssets loaded with
 * ResourceManager from the _dir folder. Every loader follows the same pattern: it clears its
 * target maps, wraps the asset bytes in a BinaryReader, and reads fixed-layout records until
 * PeekChar reports the end of the stream. Each record is then stored in a dictionary keyed by its
 * id, or appended to a list in file order. Some loaders open dependent per-id files while parsing,
 * for goods levels, character grades and emotions, dice abilities and rewards, subscription months
 * and dust probabilities, and store them in the maps those helpers own. The read order in each
 * method is the file format, so a field added, removed or resized here shifts every later field
 * and every later record.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public partial class DataManager : MonoBehaviour 
{
    /// <summary>
    /// Builds _reviewPackageMap from review_Package_List, keeping only the packages that
    /// util.IsEnableIAPPackageInfo accepts, keyed by productID.
    /// </summary>
    private void LoadReviewPackageList()
    {
        // Cleared first so that a reload replaces the table instead of failing on keys already
        // present from a previous call.
        _reviewPackageMap.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "review_Package_List");
        // The whole asset is already in memory; the MemoryStream only gives BinaryReader a stream
        // to read in order, with integers read little-endian.
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        // PeekChar returns -1 once no bytes remain, so each pass reads exactly one record. A file
        // that ends partway through an integer field makes ReadInt32 throw EndOfStreamException.
        while (reader.PeekChar() != -1)
        {
            IAP_PACKAGE_INFO packageInfo = new IAP_PACKAGE_INFO();
            packageInfo.productID           = reader.ReadInt32();
            packageInfo.saleType            = reader.ReadInt32();
            packageInfo.canPresent          = reader.ReadInt32();
            packageInfo.first_buy           = reader.ReadInt32();
            packageInfo.freeInstanceItem    = reader.ReadInt32();
            // mallSeq is the only 8-byte integer in this record; reading it as Int32 would shift
            // every later field by four bytes.
            packageInfo.mallSeq             = reader.ReadInt64();
            packageInfo.mallType            = reader.ReadInt32();
            packageInfo.mallIndex           = reader.ReadInt32();
            packageInfo.mallProductID       = reader.ReadInt32();
            packageInfo.vip_exp             = reader.ReadInt32();

            // Decoding reads its own part of the record from the same reader, so displayOrder and
            // every field after it start wherever that call leaves the stream.
            packageInfo.rewardItemInfo.Decoding(reader);

            packageInfo.displayOrder        = reader.ReadInt32();
            packageInfo.beforePrice         = reader.ReadInt32();
            packageInfo.displayPrice        = reader.ReadInt32();
            // String fields are stored as fixed-width byte blocks. The width passed to ReadBytes
            // must match the file exactly: here 64 for each store product id, then 32, 32 and 128
            // for the following fields.
            packageInfo.productID_Google    = Utility.ByteToString(reader.ReadBytes(64));
            packageInfo.productID_Apple     = Utility.ByteToString(reader.ReadBytes(64));
            packageInfo.productID_OneMarket = Utility.ByteToString(reader.ReadBytes(64));
            packageInfo.nameIndex           = Utility.ByteToString(reader.ReadBytes(32));
            packageInfo.itemDescIndex       = Utility.ByteToString(reader.ReadBytes(32));
            packageInfo.displayResource     = Utility.ByteToString(reader.ReadBytes(128));
            packageInfo.user_vip            = reader.ReadInt32();
            packageInfo.packageTitle        = Utility.ByteToString(reader.ReadBytes(32));
            packageInfo.iconTitle           = Utility.ByteToString(reader.ReadBytes(128));
            packageInfo.bannerImage         = Utility.ByteToString(reader.ReadBytes(128));

            // The filter runs only after the whole record has been read, so a rejected package
            // still advances the stream and the next record stays aligned.
            if (util.IsEnableIAPPackageInfo(packageInfo))
            {
                // Dictionary.Add throws ArgumentException on a repeated productID among accepted
                // packages, and that stops the load partway through.
                _reviewPackageMap.Add(packageInfo.productID, packageInfo);
            }
        }

        // Clearing the local only drops the reference; the reader and its MemoryStream are left
        // for garbage collection.
        reader = null; 
    }

    /// <summary>
    /// Loads the subscription products from IAP_Subscription and, for each one, its per-month
    /// table. Both maps are cleared here because LoadSubscriptionInfoList adds to
    /// _subscriptionInfoMap without clearing it.
    /// </summary>
    private void LoadIAPSubscriptionInfoMap()
    {
        _iapSubscriptionInfoMap.Clear();
        _subscriptionInfoMap.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "IAP_Subscription");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        while (reader.PeekChar() != -1)
        {
            IAP_SUBSCRIPTION_INFO subscriptionInfo = new IAP_SUBSCRIPTION_INFO();
            // Each record is 4 + 4 + 4 + 4 + 64 + 64 + 64 + 32 + 128 = 368 bytes. A 736-byte file
            // therefore yields two subscriptions.
            subscriptionInfo.productID                      = reader.ReadInt32();
            subscriptionInfo.vipExp                         = reader.ReadInt32();
            subscriptionInfo.displayOrder                   = reader.ReadInt32();
            subscriptionInfo.displayPrice                   = reader.ReadInt32();
            subscriptionInfo.productID_Google               = Utility.ByteToString(reader.ReadBytes(64));
            subscriptionInfo.productID_Apple                = Utility.ByteToString(reader.ReadBytes(64));
            subscriptionInfo.productID_OneMarket            = Utility.ByteToString(reader.ReadBytes(64));
            subscriptionInfo.nameStringIndex                = Utility.ByteToString(reader.ReadBytes(32));
            subscriptionInfo.displayResource                = Utility.ByteToString(reader.ReadBytes(128));

            // This Add throws on a repeated productID before the nested load below runs, so
            // LoadSubscriptionInfoList is reached at most once per id during one call.
            _iapSubscriptionInfoMap.Add(subscriptionInfo.productID, subscriptionInfo);

            // The product's month table lives in its own asset named after the id, so it has to be
            // read after productID is known.
            LoadSubscriptionInfoList(subscriptionInfo.productID);
        }

        reader = null; 
    }

    /// <summary>
    /// Reads SubscriptionInfo_{productID} into a dictionary keyed by month and stores it under
    /// productID in _subscriptionInfoMap. For example, productID 1001 loads SubscriptionInfo_1001.
    /// </summary>
    private void LoadSubscriptionInfoList(int productID)
    {
        TextAsset text = ResourceManager.Load<TextAsset>(_dir + string.Format("SubscriptionInfo_{0}", productID));
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        Dictionary<int, SUBSCRIPTION_INFO> subscriptionInfoMap = new Dictionary<int, SUBSCRIPTION_INFO>();
        // Each record is 4 + 4 + 4 + 4×4 + 4 + 128 + 64 = 224 bytes.
        while (reader.PeekChar() != -1)
        {
            SUBSCRIPTION_INFO subscriptionInfo = new SUBSCRIPTION_INFO();
            subscriptionInfo.month              = reader.ReadInt32();
            subscriptionInfo.abilityType        = reader.ReadInt32();
            subscriptionInfo.abilityValue       = reader.ReadInt32();
            // Writes exactly four slots, so freeInstanceItemInfoID must already hold at least four
            // elements when the record is created.
            for (int i = 0; i < 4; i++)
            {
                subscriptionInfo.freeInstanceItemInfoID[i] = reader.ReadInt32();
            }
            subscriptionInfo.itemChannelTicketID = reader.ReadInt32();
            subscriptionInfo.displayResource    = Utility.ByteToString(reader.ReadBytes(128));
            subscriptionInfo.desc               = Utility.ByteToString(reader.ReadBytes(64));

            // Two rows with the same month in one file make Add throw.
            subscriptionInfoMap.Add(subscriptionInfo.month, subscriptionInfo);
        }
        // There is no ContainsKey check here, so calling this outside LoadIAPSubscriptionInfoMap
        // for an id that is already loaded throws.
        _subscriptionInfoMap.Add(productID, subscriptionInfoMap);

        reader = null;
    }

    /// <summary>
    /// Builds _priceTierMap from PriceTier, keyed by the integer money value.
    /// </summary>
    private void LoadPriceTier()
    {
        _priceTierMap.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "PriceTier");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        while (reader.PeekChar() != -1)
        {
            PRICE_TIER priceTier = new PRICE_TIER();
            // Each tier is one integer followed by seven 16-byte price strings: 4 + 7×16 = 116
            // bytes. A 348-byte file therefore holds three tiers.
            priceTier.money         = reader.ReadInt32();
            priceTier.priceDollar   = Utility.ByteToString(reader.ReadBytes(16));
            priceTier.priceWon      = Utility.ByteToString(reader.ReadBytes(16));
            priceTier.priceYen      = Utility.ByteToString(reader.ReadBytes(16));
            priceTier.priceNTD      = Utility.ByteToString(reader.ReadBytes(16));
            priceTier.priceRMB      = Utility.ByteToString(reader.ReadBytes(16));
            priceTier.priceHK       = Utility.ByteToString(reader.ReadBytes(16));
            priceTier.priceApple    = Utility.ByteToString(reader.ReadBytes(16));

            // money is the key, so two tiers with the same money value make Add throw.
            _priceTierMap.Add(priceTier.money, priceTier);
        }

        reader = null;
    }

    /// <summary>
    /// Builds _itemGoodsTicketMap from Item_Goods_Ticket, keyed by iteminfoID.
    /// </summary>
    private void LoadItemGoodsTicket()
    {
        _itemGoodsTicketMap.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "Item_Goods_Ticket");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        while (reader.PeekChar() != -1)
        {
            ITEM_GOODS_TICKET goodsTicket = new ITEM_GOODS_TICKET();
            goodsTicket.iteminfoID                  = reader.ReadInt32();
            goodsTicket.grade                       = reader.ReadInt32();
            // Exactly ten probability indexes are stored per ticket, so probIndex must have room
            // for ten. A record is 4 + 4 + 40 + 4 + 128 + 5×32 = 340 bytes.
            for (int i = 0; i < 10; i++)
            {
                goodsTicket.probIndex[i]            = reader.ReadInt32();
            }
            goodsTicket.useType                     = reader.ReadInt32();
            goodsTicket.mail_DisplayResource        = Utility.ByteToString(reader.ReadBytes(128));
            goodsTicket.mail_NameStringIndex        = Utility.ByteToString(reader.ReadBytes(32));
            goodsTicket.nameStringIndex             = Utility.ByteToString(reader.ReadBytes(32));
            // The gacha box resource is 32 bytes wide here, while the mail resource above it is
            // 128.
            goodsTicket.gachabox_DisplayResource    = Utility.ByteToString(reader.ReadBytes(32));
            goodsTicket.itemGetPlaceInfoID          = Utility.ByteToString(reader.ReadBytes(32));
            goodsTicket.itemGetPlaceInfoDesc        = Utility.ByteToString(reader.ReadBytes(32));

            _itemGoodsTicketMap.Add(goodsTicket.iteminfoID, goodsTicket);
        }

        reader = null;
    }

    /// <summary>
    /// Builds _itemGoodsMap from Item_Goods and, while reading, loads the level table named by each
    /// goods entry into _goodsLevelInfo.
    /// </summary>
    private void LoadItemGoods()
    {
        // The level cache is cleared together with the goods map, so every level table is read
        // again from its file on each reload.
        _goodsLevelInfo.Clear();
        _itemGoodsMap.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "Item_Goods");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        while (reader.PeekChar() != -1)
        {
            ITEM_GOODS goods = new ITEM_GOODS();
            goods.itemInfoID                        = reader.ReadInt32();
            goods.group                             = reader.ReadInt32();
            goods.type                              = reader.ReadInt32();
            goods.grade                             = reader.ReadInt32();
            goods.equipFlag                         = reader.ReadInt32();
            goods.levelIndex                        = reader.ReadInt32();
            goods.smelt_probIndex                   = reader.ReadInt32();
            goods.smelt_ItemType                    = reader.ReadInt32();
            // smelt_ItemValue is 8 bytes, unlike the 4-byte fields around it.
            goods.smelt_ItemValue                   = reader.ReadInt64();
            goods.fixed_smelt_ItemID                = reader.ReadInt32();
            goods.fixed_smelt_ItemResult            = reader.ReadInt32();
            goods.trialTime                         = reader.ReadInt32();
            goods.trialID                           = reader.ReadInt32();
            goods.trialString                       = Utility.ByteToString(reader.ReadBytes(32));
            // Ten fixed 16-byte rate strings, taking 160 bytes of the record, are kept as text in
            // rate[0..9].
            for (int i = 0; i < 10; i++)
            {
                goods.rate[i]                = Utility.ByteToString(reader.ReadBytes(16));
            }
            goods.activeConditionType               = reader.ReadInt32();
            goods.activeCount                       = reader.ReadInt32();
            goods.script                            = Utility.ByteToString(reader.ReadBytes(128));
            goods.useRestriction                    = Utility.ByteToString(reader.ReadBytes(16));
            goods.name                              = Utility.ByteToString(reader.ReadBytes(32));
            goods.desc                              = Utility.ByteToString(reader.ReadBytes(32));
            goods.shortDesc                         = Utility.ByteToString(reader.ReadBytes(32));
            goods.displayFlag                       = reader.ReadInt32();
            goods.titleID                           = reader.ReadInt32();
            goods.mail_NameStringIndex              = Utility.ByteToString(reader.ReadBytes(32));
            goods.mail_DisplayResource              = Utility.ByteToString(reader.ReadBytes(128));
            goods.gacha_DisplayResource             = Utility.ByteToString(reader.ReadBytes(32));
            goods.itemGetPlaceInfoID                = Utility.ByteToString(reader.ReadBytes(32));
            goods.itemGetPlaceInfoDesc              = Utility.ByteToString(reader.ReadBytes(32));
            goods.isTranscendMaterial               = reader.ReadInt32();
            goods.transcendProbID                   = reader.ReadInt32();

            // This Add throws on a repeated itemInfoID before that entry's level table is looked
            // at.
            _itemGoodsMap.Add(goods.itemInfoID, goods);

            // Many goods can share one levelIndex. The check means each GoodsLevel file is read
            // once per call, and LoadGoodsLevelInfo repeats the same guard for direct callers.
            if (!instance._goodsLevelInfo.ContainsKey(goods.levelIndex))
            {
                LoadGoodsLevelInfo(goods.levelIndex);
            }
        }

        reader = null;
    }
  
    /// <summary>
    /// Reads Equip_Goods_Info into a newly created EQUIP_GOODS_INFO holding four limit levels.
    /// </summary>
    private void LoadEquipGoodsInfo()
    {
        _equipGoodsInfo = null;
        _equipGoodsInfo = new EQUIP_GOODS_INFO();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "Equip_Goods_Info");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        // Each pass overwrites the same four slots. If the file holds more than one 16-byte group,
        // only the last group's values remain; an empty file leaves the array as the constructor
        // created it.
        while (reader.PeekChar() != -1)
        {
            for (int i = 0; i < 4; i++)
            {
                _equipGoodsInfo.limitLevel[i] = reader.ReadInt32();
            }
        }

        reader = null;
    }

    /// <summary>
    /// Fills _goodsInventoryInfoList from GoodsInventory in file order. Callers address the entries
    /// by position, since no key is stored.
    /// </summary>
    private void LoadGoodsInventoryInfo()
    {
        _goodsInventoryInfoList.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "GoodsInventory");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        while (reader.PeekChar() != -1)
        {
            GOODS_INVENTORY_INFO goodsInventoryInfo = new GOODS_INVENTORY_INFO();
            // Each entry is 4 + 4 + 4 + 8 = 20 bytes, with sell_ItemValue as the only 64-bit
            // field. A 60-byte file gives three entries at list indexes 0 to 2.
            goodsInventoryInfo.max_inventory        = reader.ReadInt32();
            goodsInventoryInfo.sell_ItemType        = reader.ReadInt32();
            goodsInventoryInfo.sell_ItemInfoID      = reader.ReadInt32();
            goodsInventoryInfo.sell_ItemValue       = reader.ReadInt64();

            _goodsInventoryInfoList.Add(goodsInventoryInfo);
        }

        reader = null;
    }

    /// <summary>
    /// Reads the single GoodsData record, with no end-of-stream loop.
    /// </summary>
    private void LoadGoodsDataInfo()
    {
        _goodsDataInfo = null;
        _goodsDataInfo = new GOODS_DATA_INFO();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "GoodsData");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        // The record is 4 + 8 + 3×(4 + 4) = 36 bytes. Any bytes after it are ignored, and a
        // shorter file throws EndOfStreamException.
        _goodsDataInfo.enchant_pricetype        = reader.ReadInt32();
        _goodsDataInfo.enchant_pricevalue       = reader.ReadInt64();
        for (int j = 0; j < 3; j++)
        {
            // Each of the three rate slots gets a new GOODS_ENCHANT_RATE before its rate and value
            // are written, so enchantRate only needs three slots, not pre-made objects.
            _goodsDataInfo.enchantRate[j] = new GOODS_ENCHANT_RATE();
            _goodsDataInfo.enchantRate[j].rate  = reader.ReadInt32();
            _goodsDataInfo.enchantRate[j].value = reader.ReadInt32();
        }

        reader = null;
    }

    /// <summary>
    /// Reads GoodsLevel_{levelIndex} into a list of per-level entries and caches it under
    /// levelIndex. For example, levelIndex 3 loads GoodsLevel_3.
    /// </summary>
    private void LoadGoodsLevelInfo(int levelIndex)
    {
        // An index that is already cached returns early, so the asset is not loaded again and the
        // Add below cannot hit a duplicate key.
        if (instance._goodsLevelInfo.ContainsKey(levelIndex))
        {
            return;
        }

        string path = string.Format(_dir + "GoodsLevel_{0}", levelIndex);

        TextAsset text = ResourceManager.Load<TextAsset>(path);
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        // The list keeps file order, so position n in it is the n-th record of the level file.
        List<GOODS_LEVEL_INFO> goodsLevelInfoList = new List<GOODS_LEVEL_INFO>();

        while (reader.PeekChar() != -1)
        {
            GOODS_LEVEL_INFO goodsLevelInfo     = new GOODS_LEVEL_INFO();
            // Each entry is 8 + 8 + 4 + 8 = 28 bytes. A 140-byte file yields five entries.
            goodsLevelInfo.limitExp             = reader.ReadInt64();
            goodsLevelInfo.enchantExp           = reader.ReadInt64();
            goodsLevelInfo.sellItemType         = reader.ReadInt32();
            goodsLevelInfo.sellValue            = reader.ReadInt64();

            goodsLevelInfoList.Add(goodsLevelInfo);
        }

        _goodsLevelInfo.Add(levelIndex, goodsLevelInfoList);

        reader = null;
    }

    /// <summary>
    /// Builds _itemCharacterMap and _characterAbilityMap from Item_Character. For equippable
    /// characters it also loads per-grade ability files and an emotion file, and it loads the level
    /// info for every character.
    /// </summary>
    private void LoadItemCharacter()
    {
        _itemCharacterMap.Clear();
        _characterAbilityMap.Clear();
        _characterEmotionMap.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "Item_Character");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        while (reader.PeekChar() != -1)
        {
            ITEM_CHARACTER character = new ITEM_CHARACTER();
            character.itemInfoID                = reader.ReadInt32();
            character.max_enchant               = reader.ReadInt32();
            character.equip_flag                = reader.ReadInt32();
            character.enchant_flag              = reader.ReadInt32();
            character.smelt_flag                = reader.ReadInt32();
            character.levelIndex                = reader.ReadInt32();
            character.plus_flag                 = reader.ReadInt32();
            character.backwardID                = reader.ReadInt32();
            // The string widths differ by field: 32, 64, 32, 32, 64, 128, 128, 64, 32, 32. Each
            // must match the file, or use3D and every later record will be read from the wrong
            // offset.
            character.nameIndex                 = Utility.ByteToString(reader.ReadBytes(32));
            character.explainIndex              = Utility.ByteToString(reader.ReadBytes(64));
            character.largeportraitName         = Utility.ByteToString(reader.ReadBytes(32));
            character.prefabName                = Utility.ByteToString(reader.ReadBytes(32));
            character.landmarkPrefabName        = Utility.ByteToString(reader.ReadBytes(64));
            character.portraitName              = Utility.ByteToString(reader.ReadBytes(128));
            character.smallportraitName         = Utility.ByteToString(reader.ReadBytes(128));
            character.touchSoundName            = Utility.ByteToString(reader.ReadBytes(64));
            character.itemGetPlaceInfoID        = Utility.ByteToString(reader.ReadBytes(32));
            character.itemGetPlaceInfoDesc      = Utility.ByteToString(reader.ReadBytes(32));
            character.use3D                     = reader.ReadInt32();

            // An ability container is created for every character, including ones that are not
            // equippable, and then stored in the map below.
            CHARACTER_GRADE_ABILITY characterAbility = new CHARACTER_GRADE_ABILITY();
            // The flag does not change inside the loop, so the break happens on the first pass or
            // never. A non-equippable character therefore gets an ability object with no grade
            // entries filled, while an equippable one gets all eleven grades 0 to 10.
            for (int j = 0; j < 11; j++)
            {
                if (character.equip_flag != (int)Define.Character.EQUIP_FLAG.ON)
                {
                    break;
                }

                characterAbility.abilityInfo[j] = new CHARACTER_ABILITY_INFO();

                // With itemInfoID 5, this reads character_5_Grade_0 up to character_5_Grade_10,
                // one file per grade, into the matching slot.
                LoadCharacterAbility(string.Format(_dir + "character_{0}_Grade_{1}", character.itemInfoID, j), characterAbility.abilityInfo[j]);
            }

            // Unlike the abilities and emotions, this runs whatever equip_flag is.
            LoadCharacterLevelInfo(character.levelIndex);

            if (character.equip_flag == (int)Define.Character.EQUIP_FLAG.ON)
            {
                LoadCharacterEmotionInfo(character.itemInfoID, string.Format(_dir + "character_{0}_Emotion", character.itemInfoID));
            }

            // The ContainsKey guards make the first record for an itemInfoID win. A later
            // duplicate is still fully parsed and its sub-files are still loaded above, but it is
            // not stored.
            if (!_characterAbilityMap.ContainsKey(character.itemInfoID))
            {
                _characterAbilityMap.Add(character.itemInfoID, characterAbility);
            }

            if (!_itemCharacterMap.ContainsKey(character.itemInfoID))
            {
                _itemCharacterMap.Add(character.itemInfoID, character);
            }
        }

        reader = null;
    }

    /// <summary>
    /// Builds _itemDiceMap from Item_Dice, keyed by itemInfoID. For each die it also loads its
    /// ability and reward tables by their indexes.
    /// </summary>
    private void LoadItemDice()
    {
        _itemDiceMap.Clear();
        _diceAbilityMap.Clear();
        // This map is cleared together with the dice tables so that none of the three keeps
        // entries from an earlier load.
        _diceRewardInfoIndexMap.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "Item_Dice");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        while (reader.PeekChar() != -1)
        {
            ITEM_DICE dice = new ITEM_DICE();
            // A record is nine 4-byte integers followed by strings of 32, 64, 128, 32, 32, 32 and
            // 32 bytes, 36 + 352 = 388 bytes in all.
            dice.itemInfoID                     = reader.ReadInt32();
            dice.isVip                          = reader.ReadInt32();
            dice.displayOrder                   = reader.ReadInt32();
            dice.abilityIndex                   = reader.ReadInt32();
            dice.rewardIndex                    = reader.ReadInt32();
            dice.rewardUnlockGrade              = reader.ReadInt32();
            dice.rewardChargeTime               = reader.ReadInt32();
            dice.effectIndex                    = reader.ReadInt32();
            dice.effectIndex_enchant            = reader.ReadInt32();
            dice.nameIndex                      = Utility.ByteToString(reader.ReadBytes(32));
            dice.explainIndex                   = Utility.ByteToString(reader.ReadBytes(64));
            dice.prefabName                     = Utility.ByteToString(reader.ReadBytes(128));
            dice.swingSoundName                 = Utility.ByteToString(reader.ReadBytes(32));
            dice.boundSoundName                 = Utility.ByteToString(reader.ReadBytes(32));
            dice.itemGetPlaceInfoID             = Utility.ByteToString(reader.ReadBytes(32));
            dice.itemGetPlaceInfoDesc           = Utility.ByteToString(reader.ReadBytes(32));
                
            // For example, abilityIndex 2 loads Dice_Ability_2 and rewardIndex 7 loads
            // Dice_Reward_7. Both calls happen before the duplicate check, so they run even for a
            // die that is then skipped.
            LoadDiceAbility(dice.abilityIndex, string.Format(_dir + "Dice_Ability_{0}", dice.abilityIndex));

            LoadDiceReward(dice.rewardIndex, string.Format(_dir + "Dice_Reward_{0}", dice.rewardIndex));

            // The first die with a given itemInfoID is kept and later ones are dropped without an
            // exception.
            if (!_itemDiceMap.ContainsKey(dice.itemInfoID))
            {
                _itemDiceMap.Add(dice.itemInfoID, dice);
            }
        }

        reader = null;
    }

    /// <summary>
    /// Builds _itemSkillCardMap from Item_SkillCard, turning several raw string fields into times,
    /// script lists and restriction lists as it reads.
    /// </summary>
    private void LoadItemSkillcard()
    {
        _itemSkillCardMap.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "Item_SkillCard");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        while (reader.PeekChar() != -1)
        {
            ITEM_SKILLCARD skillCard    = new ITEM_SKILLCARD();
            skillCard.id                     = reader.ReadInt32();
            skillCard.type                   = reader.ReadInt32();
            skillCard.season                 = reader.ReadInt32();
            skillCard.level                  = reader.ReadInt32();
            skillCard.equip_flag             = reader.ReadInt32();
            skillCard.enchantProbId          = reader.ReadInt32();
            skillCard.enchantMaterialBonusGroup = reader.ReadInt32();
            skillCard.enchantMaterialBonusMultiply = reader.ReadInt32();
            skillCard.maxEnchantCount        = reader.ReadInt32();
            // strTemp is reused for every field that is converted rather than stored, so each
            // conversion must happen before the next ReadBytes overwrites it.
            string strTemp                  = Utility.ByteToString(reader.ReadBytes(32));
            // The 32-byte time text is handed to GetStringToUTCTimeSecond, which writes into
            // illusionTime through the ref argument; the raw string itself is not stored.
            GetStringToUTCTimeSecond(strTemp, ref skillCard.illusionTime);
            strTemp                         = Utility.ByteToString(reader.ReadBytes(32));
            GetStringToUTCTimeSecond(strTemp, ref skillCard.hologramTime);
            strTemp                         = Utility.ByteToString(reader.ReadBytes(128));
            // The 128-byte script field is split by parseScriptString into scriptListWhenHologram,
            // and the two 128-byte fields below fill the use-skill and draw-skill lists the same
            // way.
            parseScriptString(strTemp, ref skillCard.scriptListWhenHologram);
            skillCard.hologramString        = Utility.ByteToString(reader.ReadBytes(32));
            strTemp                         = Utility.ByteToString(reader.ReadBytes(128));
            parseScriptString(strTemp, ref skillCard.scriptListWhenUseSkill);
            strTemp                         = Utility.ByteToString(reader.ReadBytes(128));
            parseScriptString(strTemp, ref skillCard.scriptListWhenDrawSkill);
            strTemp                         = Utility.ByteToString(reader.ReadBytes(16));
            // The two 16-byte restriction fields go to separate lists: one for normal use and one
            // for the hologram state.
            parseSkillUseRestricton(strTemp, ref skillCard.useRestrictionList);
            strTemp                         = Utility.ByteToString(reader.ReadBytes(16));
            parseSkillUseRestricton(strTemp, ref skillCard.useRestrictionListWhenHologram);
            skillCard.activeProbWhenDraw    = reader.ReadInt32();
            skillCard.nameStrID              = Utility.ByteToString(reader.ReadBytes(32));
            skillCard.descStrID              = Utility.ByteToString(reader.ReadBytes(32));
            skillCard.descStrID2             = Utility.ByteToString(reader.ReadBytes(32));
            skillCard.spriteName             = Utility.ByteToString(reader.ReadBytes(128));
            skillCard.customFrame            = Utility.ByteToString(reader.ReadBytes(64));
            skillCard.customStar              = Utility.ByteToString(reader.ReadBytes(64));
            // descEffectColor is only 8 bytes wide, the narrowest string field in any record in
            // this file.
            skillCard.descEffectColor            = Utility.ByteToString(reader.ReadBytes(8));
            skillCard.mail_NameStringIndex   = Utility.ByteToString(reader.ReadBytes(32));
            skillCard.display_grade          = reader.ReadInt32();
            skillCard.mail_DisplayResource   = Utility.ByteToString(reader.ReadBytes(128));
            skillCard.gachabox_displayResource = Utility.ByteToString(reader.ReadBytes(32));

            skillCard.water_mark_display     = Utility.ByteToString(reader.ReadBytes(128));
            skillCard.water_mark_pivot       = reader.ReadInt32();

            skillCard.itemGetPlaceInfoID     = Utility.ByteToString(reader.ReadBytes(32));
            skillCard.itemGetPlaceInfoDesc   = Utility.ByteToString(reader.ReadBytes(32));

            skillCard.mixPoint               = reader.ReadInt32();
            skillCard.breakthrough           = reader.ReadInt32();
            skillCard.option                 = reader.ReadInt32();

            // This is the last field of the record. A full skill card is 1352 bytes, so a
            // 2704-byte file yields exactly two cards.
            skillCard.infinityProb           = reader.ReadInt32();
            skillCard.infinityDesc           = Utility.ByteToString(reader.ReadBytes(32));

            // id is the key here, not an itemInfoID field, and a repeated id makes Add throw.
            _itemSkillCardMap.Add(skillCard.id, skillCard);
        }

        reader = null;
    }

    /// <summary>
    /// Builds _itemCharacterTicketMap from Item_Character_Ticket, keyed by itemInfoID.
    /// </summary>
    private void LoadItemCharacterTicket()
    {
        _itemCharacterTicketMap.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "Item_Character_Ticket");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        while (reader.PeekChar() != -1)
        {
            ITEM_CHARACTER_TICKET characterTicket       = new ITEM_CHARACTER_TICKET();
            characterTicket.itemInfoID                  = reader.ReadInt32();
            characterTicket.grade                       = reader.ReadInt32();
            // Ten probability ids per ticket, so probability_ID must hold at least ten slots.
            for (int j = 0; j < 10; j++)
            {
                characterTicket.probability_ID[j]       = reader.ReadInt32();
            }
            characterTicket.useType                     = reader.ReadInt32();
            characterTicket.mail_DisplayResource        = Utility.ByteToString(reader.ReadBytes(128));
            characterTicket.mail_NameStringIndex        = Utility.ByteToString(reader.ReadBytes(32));
            characterTicket.nameStringIndex             = Utility.ByteToString(reader.ReadBytes(32));
            // The target character id and grade sit between the name strings and the get-place
            // strings, so they must be read at this point in the sequence. A record is 316 bytes.
            characterTicket.itemCharacterID             = reader.ReadInt32();
            characterTicket.itemCharacterGrade          = reader.ReadInt32();
            characterTicket.itemGetPlaceInfoID          = Utility.ByteToString(reader.ReadBytes(32));
            characterTicket.itemGetPlaceInfoDesc        = Utility.ByteToString(reader.ReadBytes(32));

            _itemCharacterTicketMap.Add(characterTicket.itemInfoID, characterTicket);
        }

        reader = null;
    }

    /// <summary>
    /// Builds _itemSkillcardTicketMap from Item_Skill_Card_Ticket. Its layout matches the character
    /// ticket up to nameStringIndex, then adds a 32-byte gacha box resource and a single skill card
    /// id instead of the character id and grade.
    /// </summary>
    private void LoadItemSkillcardTicket()
    {
        _itemSkillcardTicketMap.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "Item_Skill_Card_Ticket");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        while (reader.PeekChar() != -1)
        {
            ITEM_SKILLCARD_TICKET skillcardTicket       = new ITEM_SKILLCARD_TICKET();
            skillcardTicket.itemInfoID                  = reader.ReadInt32();
            skillcardTicket.grade                       = reader.ReadInt32();
            // Ten 4-byte probability ids are read in order into probability_ID[0..9].
            for(int j = 0; j < 10; j++)
            {
                skillcardTicket.probability_ID[j]       = reader.ReadInt32();
            }
            skillcardTicket.useType                     = reader.ReadInt32();
            skillcardTicket.mail_DisplayResource        = Utility.ByteToString(reader.ReadBytes(128));
            skillcardTicket.mail_NameStringIndex        = Utility.ByteToString(reader.ReadBytes(32));
            skillcardTicket.nameStringIndex             = Utility.ByteToString(reader.ReadBytes(32));
            skillcardTicket.gachabox_displayResource    = Utility.ByteToString(reader.ReadBytes(32));
            skillcardTicket.itemSkillcardID             = reader.ReadInt32();
            skillcardTicket.itemGetPlaceInfoID          = Utility.ByteToString(reader.ReadBytes(32));
            skillcardTicket.itemGetPlaceInfoDesc        = Utility.ByteToString(reader.ReadBytes(32));

            _itemSkillcardTicketMap.Add(skillcardTicket.itemInfoID, skillcardTicket);
        }

        reader = null;
    }

    /// <summary>
    /// Builds _itemInstanceMap from Item_Instance, keyed by itemInfoID.
    /// </summary>
    private void LoadItemInstance()
    {
        _itemInstanceMap.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "Item_Instance");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        while (reader.PeekChar() != -1)
        {
            ITEM_INSTANCE item = new ITEM_INSTANCE();
            // A record is 4 + 4 + 32 + 32 + 128 + 128 + 32 + 32 = 392 bytes.
            item.itemInfoID             = reader.ReadInt32();
            item.type                   = reader.ReadInt32();
            item.nameIndex              = Utility.ByteToString(reader.ReadBytes(32));
            item.descIndex              = Utility.ByteToString(reader.ReadBytes(32));
            item.displayResource        = Utility.ByteToString(reader.ReadBytes(128));
            item.mail_DisplayResource   = Utility.ByteToString(reader.ReadBytes(128));
            item.mail_NameStringIndex  = Utility.ByteToString(reader.ReadBytes(32));
            item.nameStringIndex       = Utility.ByteToString(reader.ReadBytes(32));

            _itemInstanceMap.Add(item.itemInfoID, item);
        }

        reader = null;
    }

    /// <summary>
    /// Builds _itemDiceDustMap from Item_Dice_Dust, keyed by itemInfoID.
    /// </summary>
    private void LoadItemDiceDust()
    {
        _itemDiceDustMap.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "Item_Dice_Dust");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        while (reader.PeekChar() != -1)
        {
            ITEM_DICE_DUST diceDust = new ITEM_DICE_DUST();
            diceDust.itemInfoID                 = reader.ReadInt32();
            diceDust.resell_ItemType            = reader.ReadInt32();
            // resell_value is 8 bytes. displayOrder and isVip come after the prefab name, not with
            // the other integers at the start.
            diceDust.resell_value               = reader.ReadInt64();
            diceDust.nameIndex                  = Utility.ByteToString(reader.ReadBytes(32));
            diceDust.descIndex                  = Utility.ByteToString(reader.ReadBytes(32));
            diceDust.prefabName                 = Utility.ByteToString(reader.ReadBytes(128));
            diceDust.displayOrder               = reader.ReadInt32();
            diceDust.isVip                      = reader.ReadInt32();
            diceDust.mail_DisplayResource       = Utility.ByteToString(reader.ReadBytes(128));
            diceDust.mail_NameStringIndex       = Utility.ByteToString(reader.ReadBytes(32));
            diceDust.nameStringIndex            = Utility.ByteToString(reader.ReadBytes(32));
            diceDust.itemGetPlaceInfoID         = Utility.ByteToString(reader.ReadBytes(32));
            diceDust.itemGetPlaceInfoDesc       = Utility.ByteToString(reader.ReadBytes(32));

            _itemDiceDustMap.Add(diceDust.itemInfoID, diceDust);
        }

        reader = null;
    }

    /// <summary>
    /// Builds _itemDiceDustTicketMap from Item_Dice_Dust_Ticket and, for each ticket, loads the
    /// value probability table named by its probability_value.
    /// </summary>
    private void LoadItemDiceDustTicket()
    {
        // Only the ticket map is cleared. The probability cache filled below keeps its entries
        // across calls, so indexes already loaded are not read from their files again.
        _itemDiceDustTicketMap.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "Item_Dice_Dust_Ticket");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        while (reader.PeekChar() != -1)
        {
            ITEM_DICE_DUST_TICKET diceDustTicket    = new ITEM_DICE_DUST_TICKET();
            diceDustTicket.itemInfoID               = reader.ReadInt32();
            diceDustTicket.grade                    = reader.ReadInt32();
            // probability_dust is stored as read; only probability_value selects a file below.
            diceDustTicket.probability_dust         = reader.ReadInt32();
            diceDustTicket.probability_value        = reader.ReadInt32();
            diceDustTicket.mail_DisplayResource     = Utility.ByteToString(reader.ReadBytes(128));
            diceDustTicket.mail_NameStringIndex     = Utility.ByteToString(reader.ReadBytes(32));
            diceDustTicket.nameStringIndex          = Utility.ByteToString(reader.ReadBytes(32));

            _itemDiceDustTicketMap.Add(diceDustTicket.itemInfoID, diceDustTicket);

            // Tickets that share an index share one cached list. Index 4 loads
            // Dice_Dust_Value_Prob_4 the first time and is skipped afterwards.
            LoadDiceDustValueProbability(diceDustTicket.probability_value);
        }

        reader = null;
    }

    /// <summary>
    /// Reads Dice_Dust_Value_Prob_{index} into a list of value and rate pairs, cached in
    /// _diceDustValueProbabilityMap under index.
    /// </summary>
    private void LoadDiceDustValueProbability(int index)
    {
        // The early return for a cached index avoids reloading the file and keeps the Add below
        // from throwing on a duplicate key.
        if (_diceDustValueProbabilityMap.ContainsKey(index))
        {
            return;
        }

        TextAsset text = ResourceManager.Load<TextAsset>(string.Format(_dir + "Dice_Dust_Value_Prob_{0}", index));
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        List<DICE_DUST_VALUE_PROBABILITY> diceDustValueProbList = new List<DICE_DUST_VALUE_PROBABILITY>();

        while (reader.PeekChar() != -1)
        {
            DICE_DUST_VALUE_PROBABILITY dustProb = new DICE_DUST_VALUE_PROBABILITY();
            // Each pair is two 4-byte integers, 8 bytes. A 40-byte file yields five pairs, kept in
            // file order.
            dustProb.value      = reader.ReadInt32();
            dustProb.rate       = reader.ReadInt32();

            diceDustValueProbList.Add(dustProb);
        }

        _diceDustValueProbabilityMap.Add(index, diceDustValueProbList);

        reader = null;
    }

    /// <summary>
    /// Builds _itemskillcardMixMap from Item_Skill_Card_Mix, keyed by itemInfoID. Each record is 4
    /// + 4 + 4 + 128 + 32 = 172 bytes.
    /// </summary>
    private void LoadItemSkillCardMix()
    {
        _itemskillcardMixMap.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "Item_Skill_Card_Mix");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        while (reader.PeekChar() != -1)
        {
            ITEM_SKILLCARD_MIX skillcard_mix = new ITEM_SKILLCARD_MIX();
            skillcard_mix.itemInfoID                    = reader.ReadInt32();
            skillcard_mix.grade                         = reader.ReadInt32();
            skillcard_mix.special                       = reader.ReadInt32();
            skillcard_mix.mail_DisplayResource          = Utility.ByteToString(reader.ReadBytes(128));
            skillcard_mix.mail_NameStringIndex          = Utility.ByteToString(reader.ReadBytes(32));

            _itemskillcardMixMap.Add(skillcard_mix.itemInfoID, skillcard_mix);
        }

        reader = null;
    }

    /// <summary>
    /// Fills _skillCardInventoryInfoList from SkillInventory in file order. It uses the same
    /// 20-byte layout as the goods inventory entries: three 4-byte integers and one 8-byte sell
    /// value.
    /// </summary>
    private void LoadItemSkillCardInventoryInfo()
    {
        _skillCardInventoryInfoList.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "SkillInventory");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        while (reader.PeekChar() != -1)
        {
            SKILLCARD_INVENTORY_INFO skillcardInventoryInfo = new SKILLCARD_INVENTORY_INFO();
            skillcardInventoryInfo.max_inventory            = reader.ReadInt32();
            skillcardInventoryInfo.sell_ItemType            = reader.ReadInt32();
            skillcardInventoryInfo.sell_ItemInfoID          = reader.ReadInt32();
            skillcardInventoryInfo.sell_ItemValue           = reader.ReadInt64();

            _skillCardInventoryInfoList.Add(skillcardInventoryInfo);
        }

        reader = null;
    }

    /// <summary>
    /// Builds _itemDayPassMap from Item_DayPass, keyed by itemInfoID.
    /// </summary>
    private void LoadItemDayPass()
    {
        _itemDayPassMap.Clear();

        TextAsset text = ResourceManager.Load<TextAsset>(_dir + "Item_DayPass");
        Stream st = new MemoryStream(text.bytes);
        BinaryReader reader = new BinaryReader(st);

        while (reader.PeekChar() != -1)
        {
            ITEM_DAYPASS itemDayPass = new ITEM_DAYPASS();
            itemDayPass.itemInfoID              = reader.ReadInt32();
            itemDayPass.day                     = reader.ReadInt32();
            // As in the review package records, Decoding consumes the reward part from the shared
            // reader. Where it stops is where the next day pass record begins, so its length
            // defines the record size.
            itemDayPass.rewardItemInfo.Decoding(reader);

            _itemDayPassMap.Add(itemDayPass.itemInfoID, itemDayPass);
        }

        reader = null;
    }
}
