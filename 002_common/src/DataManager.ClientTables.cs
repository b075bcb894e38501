/*
 * Reads the binary client tables that ship as TextAssets under _dir + "Client/" into DataManager's
 * lists and dictionaries, and answers lookups against them. Each loader first clears or replaces
 * its container, wraps the asset bytes in a MemoryStream and reads fixed-size records with a
 * BinaryReader until PeekChar reports the end of the stream, so field order and byte widths must
 * match the file exactly. The lookup methods only read those containers, so the matching Load
 * method must run first or they see empty data. The popup store table comes in four variants, A to
 * D, and the owner's account sequence picks which one a user gets.
 */
using UnityEngine;
using System.Collections.Generic;
using GodLib;
using System.IO;
using System.Linq;

public partial class DataManager : MonoBehaviour {

	/// <summary>
	/// Each 68-byte record is a 4-byte position followed by two 32-byte text fields. Records are
	/// appended in file order, and positions are not checked for duplicates.
	/// </summary>
	private void LoadObserverEmoticonInfo() {
		_observerEmoticonInfoList.Clear();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir +"Client/observer_emoticon" );
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		// PeekChar looks ahead without advancing and returns -1 only at the end of the stream, so
		// the Read calls below consume the whole record. A trailing fragment shorter than a full
		// record makes one of those Read calls throw EndOfStreamException.
		while (reader.PeekChar() != -1)
		{			
			OBSERVER_EMOTICON_INFO info = new OBSERVER_EMOTICON_INFO();
			
			info.position = reader.ReadInt32();
			info.title_index = Utility.ByteToString(reader.ReadBytes(32), -1);
			info.contents_index = Utility.ByteToString(reader.ReadBytes(32), -1);
			
			_observerEmoticonInfoList.Add(info);
		}
		
		reader = null;
	}

	// <summary>
	/// Gets the map skin BGM info.<br/> 
	/// </summary>
	/// <returns>The map skin BGM info.</returns>
	/// <param name="mapID">Map I.</param>
	/// <param name="playType">Play type.</param>
	public MAP_SKIN_INFO GetMapSkinBGMInfo(int mapID, int playType) 
	{		
		// A missing map ID and an empty list both yield null, so callers must handle null.
		if (false == _mapSkinBGMInfoListMap.ContainsKey(mapID)) {
			return null;
		}
		List<MAP_SKIN_INFO> lstMapSkinInfo = _mapSkinBGMInfoListMap[mapID];		
		int count = lstMapSkinInfo.Count;
		if (0 == count) {
			return null;
		}
		
		// Unity's integer Random.Range excludes its upper bound, so randRate falls in 0..98. Rates
		// are added up in list order and the first entry whose running sum exceeds randRate wins.
		// For example, rates 30, 50 and 20 send 0..29 to the first entry, 30..79 to the second and
		// 80..98 to the third.
		int randRate = Random.Range(0, 99);
		int comparisonRate = 0;
		for (int i = 0; i < count; i++) {
			comparisonRate += lstMapSkinInfo[i].rate;		
			if (randRate < comparisonRate) {
				return lstMapSkinInfo[i];
			}
		}

		// Reached only when the rates add up to no more than randRate, for example a total of 40
		// with randRate 60; the first entry is then used.
		return lstMapSkinInfo[0];
	}

	public SHOP_INFO GetChannelTicketShopInfo(Define.PLAY_TYPE playType)
	{
		// Finds the channel grade for the play type, turns its limitJoyMin into a ticket item ID,
		// and returns the first channel-ticket shop entry whose reward item matches, or null if
		// none does. joyGradeInfo is dereferenced without a check, so GetChannelGradeInfo must
		// return a value for this play type.
		CHANNEL_GRADE_INFO joyGradeInfo = GetChannelGradeInfo ((int)playType);
		List<SHOP_INFO> lstShopInfo = GetShopList (Define.ITEM_TYPE.ITEM_TYPE_CHANNEL_TICKET);
		
		for(int i = 0, max = lstShopInfo.Count;i< max;++i)
			if(GetChannelTicketItemID(joyGradeInfo.limitJoyMin) == lstShopInfo[i].rewardItemInfo.reward_iteminfoID)
				return lstShopInfo[i];
		
		return null;
	}

	/// <summary>
	/// Each 48-byte record holds two 8-byte bounds and a 32-byte text field. List order matters
	/// because GetJoyGrade returns the position of a range, not a stored value.
	/// </summary>
	void LoadJoyGradeDisplayInfo() {
		_joyGradeDisplayInfoList.Clear ();
		
		TextAsset text = ResourceManager.Load<TextAsset> (_dir + "Client/joy_grade_display_info"); 
		Stream stream = new MemoryStream (text.bytes);
		BinaryReader reader = new BinaryReader (stream);
		
		while (reader.PeekChar () != -1) {			
			JOY_GRADE_DISPLAY_INFO info = new JOY_GRADE_DISPLAY_INFO ();
			
			info.min = reader.ReadInt64 ();
			info.max = reader.ReadInt64 ();
			info.dispIndex = Utility.ByteToString (reader.ReadBytes (32), -1);
			
			_joyGradeDisplayInfoList.Add (info);
		}
		reader = null;
	}

	/// <summary>
	/// The position in _joyGradeDisplayInfoList of the first range holding joy (both ends
	/// inclusive, as StringManager.GetJoyGrade), which is the grade (GUIchannel_NEW.GRADE); 0 when
	/// none holds it.
	/// </summary>
	public int GetJoyGrade(long joy)
	{
		// Ranges are tried in list order, so when ranges overlap the earliest one wins. With
		// ranges [0,99] and [100,999], joy 100 gives grade 1. A joy outside every range gets the
		// same 0 as the first range.
		for (int i = 0; i < _joyGradeDisplayInfoList.Count; ++i)
		{
			if (_joyGradeDisplayInfoList[i].min <= joy && joy <= _joyGradeDisplayInfoList[i].max)
			{
				return i;
			}
		}

		return 0;
	}

	public int GetUiDefineValue( UIDefine.TYPE type )
	{
		// The enum's numeric value is used as a list position. With 5 entries, a type whose value
		// is 5 fails the 5 < 6 check and returns 0 instead of throwing.
		int iIndex = (int)type;
		if (_lstUiDefine.Count < iIndex + 1)
			return 0;

		return _lstUiDefine[iIndex];
	}

	/// <summary>
	/// Each 8-byte record maps a start package type to a product ID; Dictionary.Add throws
	/// ArgumentException if a type appears twice.
	/// </summary>
	void LoadIapStartPackageInfo()
	{
		_mapIapStartPackageInfo.Clear();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir +"Client/iap_start_package_info" );
		Stream stream = new MemoryStream(text.bytes);		
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar() != -1)
		{			
			IAP_START_PACKAGE_INFO info = new IAP_START_PACKAGE_INFO();
			
			info.startPackageType 		= (UIDefine.START_PACKAGE_TYPE)reader.ReadInt32();
			info.iapPackageProductID 	= reader.ReadInt32();
			
			_mapIapStartPackageInfo.Add(info.startPackageType, info);					
		}
		
		reader = null;
	}

	/// <summary>
	/// Buckets an account sequence by its last decimal digit: 7, 8 and 9 map to B, C and D, and
	/// every other digit maps to A. For example, 1238 % 10 = 8, and 8 - 7 = 1 selects C. A negative
	/// seq leaves a negative remainder in C#, which also lands on A.
	/// </summary>
	public string GetABCD(long seq){
		seq = seq % 10;

		string _resultAlpha = "";
		if (seq >= 7 && seq <= 9) {
			switch ((int)(seq - 7)) {
			case 0:
				_resultAlpha = "B";
				break;
			case 1:
				_resultAlpha = "C";
				break;
			case 2:
				_resultAlpha = "D";
				break;
			}
		} else {
			_resultAlpha = "A";
		}
		
		return _resultAlpha;
	}

	public Dictionary<int, IAP_POPUP_STORE_INFO> GetMapIapPopupStoreInfo(long seq)
	{
		// The long overload is chosen here because seq is a long. The resulting letter must be one
		// of the keys LoadIapPopupStoreInfo stored; otherwise a warning is logged and null is
		// returned.
		string alpha = GetABCD (seq);

		if (!_mapIapPopupStoreInfo.ContainsKey (alpha)) {
			Debug.LogWarning (string.Format("_mapIapPopupStoreInfo has NO index !!! : {0}", alpha));
			return null;
		}
		
		return _mapIapPopupStoreInfo [alpha];
	}

	// iap_popup_store_info 실험 그룹 알파벳 index로 변환
	private string GetABCD(int i){
		string _resultAlpha = "";
		switch (i) {
		case 0:
			_resultAlpha = "A";
			break;
		case 1:
			_resultAlpha = "B";
			break;
		case 2:
			_resultAlpha = "C";
			break;
		case 3:
			_resultAlpha = "D";
			break;
		default:
			_resultAlpha = "A";
			break;
		}
		
		return _resultAlpha;
	}

	private void LoadIapPopupStoreInfo()
	{
		_mapIapPopupStoreInfo.Clear ();

		// 'D' - 'A' + 1 is 4, so the loop loads four tables suffixed A, B, C and D, each into its
		// own dictionary keyed by that letter.
		for (int i = 0; i < (int)'D' - (int)'A' + 1; i++) {

			Dictionary<int, IAP_POPUP_STORE_INFO> mapIapPostStoreInfo_ABCD = new Dictionary<int, IAP_POPUP_STORE_INFO>();

			string strType = "Client/iap_popup_store_info_";
			string abcd = GetABCD(i);
			
			TextAsset text = ResourceManager.Load<TextAsset>( _dir + strType + abcd );
			Stream stream = new MemoryStream(text.bytes);		
			BinaryReader reader = new BinaryReader(stream);
			
			while (reader.PeekChar() != -1)
			{			
				// Fields must be read in exactly this order and width: 27 four-byte ints, four
				// 8-byte longs, one 32-byte and three 64-byte text fields, 364 bytes per record.
				IAP_POPUP_STORE_INFO info = new IAP_POPUP_STORE_INFO();
				
				info.storeInfoID 			= reader.ReadInt32();
				info.packageCustomID 		= reader.ReadInt32();
				info.appearSceneType 		= (GameGlobal.SCENE)reader.ReadInt32();
				info.appearCondition 		= (IAP_POPUP_STORE_APPEAR_CONDITION)reader.ReadInt32();
				info.shop_package_productID	= reader.ReadInt32();
				info.iap_package_productID 	= reader.ReadInt32();
				info.titleStringIndex		= Utility.ByteToString(reader.ReadBytes(32), -1);
				info.vipLevelMin			= reader.ReadInt32();
				info.vipLevelMax			= reader.ReadInt32();
				info.userLevelMin			= reader.ReadInt32();
				info.userLevelMax			= reader.ReadInt32();
				info.equipCharGradeMin		= reader.ReadInt32();
				info.equipCharGradeMax		= reader.ReadInt32();
				info.equipCharLevelMin		= reader.ReadInt32();
				info.equipCharLevelMax		= reader.ReadInt32();
				info.ownCharCountMin		= reader.ReadInt32();
				info.ownCharCountMax		= reader.ReadInt32();
				info.equipDiceGradeMin		= reader.ReadInt32();
				info.equipDiceGradeMax		= reader.ReadInt32();
				info.equipDiceCondition		= reader.ReadInt32();//0 : and, 1 : or
				info.equipSkillGradeSumMin	= reader.ReadInt32();
				info.equipSkillGradeSumMax	= reader.ReadInt32();
				info.ownSkillCountMin		= reader.ReadInt32();
				info.ownSkillCountMax		= reader.ReadInt32();
				info.joyMin					= reader.ReadInt64();
				info.joyMax					= reader.ReadInt64();
				info.delayBuyHour			= reader.ReadInt32();
				info.delayViewHour			= reader.ReadInt32();
				info.lstDisplayLangType		= Utility.ByteToString(reader.ReadBytes(64), -1);
				info.lstProhibitedGoodsID	= Utility.ByteToString(reader.ReadBytes(64), -1);
				info.lstProhibitedSkillcardID = Utility.ByteToString(reader.ReadBytes(64), -1);
				info.chargingTime			= reader.ReadInt64();
				info.chargingCost			= reader.ReadInt64();
				info.searchIndex			= reader.ReadInt32();
				info.nextAppearStoreInfoID	= reader.ReadInt32();
				// Dictionary.Add throws on a repeated storeInfoID within one variant; the same ID
				// may appear in different variants.
				mapIapPostStoreInfo_ABCD.Add(info.storeInfoID, info);					
			}
			
			reader = null;

			_mapIapPopupStoreInfo.Add (abcd, mapIapPostStoreInfo_ABCD);
		}
	}

	// ab test
	// get popup store info pacakge for current user
	public IAP_POPUP_STORE_INFO GetIapPopupStoreInfo(int storeID) {
		// The owner's account sequence picks the variant, so two users can get different entries
		// for the same storeID. The returned dictionary is used without a null check, so the popup
		// store tables must be loaded before this runs.
		Dictionary<int, IAP_POPUP_STORE_INFO> mapIapPopupStoreInfo_User = GetMapIapPopupStoreInfo (GameGlobal.Instance ().OwnerInfo.accountSeq);

		if (!mapIapPopupStoreInfo_User.ContainsKey (storeID)) {
			return null;
		}
		
		return mapIapPopupStoreInfo_User [storeID];
	}

	void LoadCharPortraitReverse()
	{
		_characterPortraitReverseMap.Clear ();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir +"Client/portrait_reverse");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar() != -1)
		{			
			// Records are pairs of 4-byte ints; a repeated item ID makes Dictionary.Add throw.
			int itemID = reader.ReadInt32();
			int reverse = reader.ReadInt32();
			
			_characterPortraitReverseMap.Add(itemID, reverse);				
		}
		
		reader = null;
	}
	
	public bool IsCharPortraitRevere(int itemInfoID)
	{
		if(_characterPortraitReverseMap.ContainsKey(itemInfoID)) {
			// Only a stored value of exactly 1 means reversed; any other value, or an item missing
			// from the table, gives false.
			return _characterPortraitReverseMap[itemInfoID] == 1;
		}
		
		return false;
	}

	public int GetGoodsGachaProductId(int gacha_type) {
		return -1;
	}

	void LoadRankSeasonTitleInfo()
	{
		_rankSeasonTitleInfoList.Clear ();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir +"Client/rank_seasonTitle"); 
		Stream stream = new MemoryStream (text.bytes);
		BinaryReader reader = new BinaryReader (stream);
		
		while (reader.PeekChar() != -1)
		{			
			RankSeasonTitleInfo info = new RankSeasonTitleInfo ();
			
			// The start date arrives as 32 bytes of text, and GetStringToUTCTimeSecond writes the
			// parsed time into start_day through ref. The league number is a 2-byte Int16, so each
			// record is 66 bytes.
			GetStringToUTCTimeSecond(Utility.ByteToString( reader.ReadBytes(32), -1), ref info.start_day);
			info.name_index		  = Utility.ByteToString( reader.ReadBytes(32), -1);
			info.league_num		  = reader.ReadInt16 ();

			_rankSeasonTitleInfoList.Add (info);
		}
		
		reader = null;
	}

	public RankSeasonTitleInfo GetCurrentLadderTitleInfo() {
		if (_rankSeasonTitleInfoList.Count == 0)
			return null;
		
		long nowTime = TimeManager.GetCurrntUTCTime ();
		// Walks from the end, so it returns the last entry in file order whose start is strictly
		// before now. With starts 100, 200 and 300, now = 250 returns the 200 entry, and now = 200
		// exactly returns the 100 entry. This is the latest season to have begun only if the file
		// is sorted by ascending start.
		for (int i = (_rankSeasonTitleInfoList.Count - 1); i >= 0; --i) {
			if(nowTime > _rankSeasonTitleInfoList[i].start_day) {
				return _rankSeasonTitleInfoList[i];
			}
		}

		// Reached when no season has started yet (for example now = 50 above); the last entry is
		// returned instead of null.
		return _rankSeasonTitleInfoList [_rankSeasonTitleInfoList.Count - 1];
	}

	//핑/레이턴시 아이콘 최적화 작업
	void LoadPingLatencyInfo() {

		_pingLatencyInfoList.Clear();

		TextAsset text = ResourceManager.Load<TextAsset>( _dir +"Client/PingLatency");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);

		while (reader.PeekChar() != -1)
		{			
			PingLatencyInfo info = new PingLatencyInfo();

			info.index		 = reader.ReadInt32();
			info.max_ms      = reader.ReadInt32();

			_pingLatencyInfoList.Add(info);
		}
		// Each record is two 4-byte ints. Disposing the MemoryStream releases only the stream; the
		// parsed records stay in the list.
		stream.Dispose();
		text = null;
		stream = null;
		reader = null;
	}

	public int GetPingLatencyIndex(long current_ms) {
		for (int i = 0; i < _pingLatencyInfoList.Count(); i++) {
			// Thresholds are tested in list order, so they must rise for the first match to be the
			// tightest band. For example, max_ms values 50, 100 and 200 map 75 ms to the second
			// entry's index and 300 ms to -1.
			if(current_ms <= _pingLatencyInfoList[i].max_ms) {
				return _pingLatencyInfoList[i].index;
			}
		}
		return -1;
	}

	//길드 콥 게이지 표시 스크립트
	void LoadGuildCoopStepDisplayInfoList() {
		_guildCoopStepDisplayInfoList.Clear();

		TextAsset text = ResourceManager.Load<TextAsset>( _dir +"Client/guild_coop_step_display");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar() != -1) {			
			COOP_STEP_DISPLAY_INFO info = new COOP_STEP_DISPLAY_INFO();
			
			info.index = reader.ReadInt32();
			info.base_precent = reader.ReadInt32();
			info.increase_precent = reader.ReadInt32();
			
			_guildCoopStepDisplayInfoList.Add(info);
		}
		
		stream.Dispose();
		text = null;
		stream = null;
		reader = null;
	}
	
	public int GetGuildCoopStepDisplayInfoBasePercent(long target_step) {
		// List.Find returns the first entry whose int index equals target_step (widened to long),
		// or null; -1 then signals that no such step exists.
		COOP_STEP_DISPLAY_INFO coop_step_display_info = _guildCoopStepDisplayInfoList.Find(x => x.index == target_step);
		if (coop_step_display_info != null) {
			return coop_step_display_info.base_precent;
		}
		
		return -1;
	}
	
	public int GetGuildCoopStepDisplayInfoUpdatePercent(long target_step) {
		COOP_STEP_DISPLAY_INFO coop_step_display_info = _guildCoopStepDisplayInfoList.Find(x => x.index == target_step);
		if (coop_step_display_info != null) {
			return coop_step_display_info.increase_precent;
		}
		
		return -1;
	}
	
	void LoadItemGetPlaceInfo() {		
		_itemGetPlaceInfoMap.Clear ();

		TextAsset text = ResourceManager.Load<TextAsset>( _dir +"Client/item_get_place_info");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar () != -1) {			
			ITEM_GET_PLACE_INFO info = new ITEM_GET_PLACE_INFO ();
			
			// Each 168-byte record holds two ints, a 128-byte resource name and a 32-byte string
			// index. Records are keyed by ID, and a repeated ID makes Add throw.
			info.ID			= reader.ReadInt32 ();
			info.type 		= reader.ReadInt32 ();
			info.displayResource= Utility.ByteToString (reader.ReadBytes (128), -1);
			info.stringIndex= Utility.ByteToString (reader.ReadBytes (32), -1);
			
			_itemGetPlaceInfoMap.Add (info.ID, info);
		}
		
		stream.Dispose();
		text = null;
		stream = null;
		reader = null;
	}
	
	public ITEM_GET_PLACE_INFO GetItemGetPlaceInfo(int itemGetPlaceInfoID) {
		if (_itemGetPlaceInfoMap.ContainsKey (itemGetPlaceInfoID) == true) {
			return _itemGetPlaceInfoMap [itemGetPlaceInfoID];
		}

		// A missing ID is logged as an error through MLog before null is returned.
		MLog.LogError ("GetItemGetPlaceInfo failed. itemGetPlaceInfoID:" + itemGetPlaceInfoID.ToString());
		
		return null;
	}

	void LoadItemGetInfo() {
		_itemGetInfoMap.Clear ();

		TextAsset text = ResourceManager.Load<TextAsset>( _dir +"Client/item_get_info");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar () != -1) {			
			ITEM_GET_INFO info = new ITEM_GET_INFO ();
			
			// Each 72-byte record holds two ints and two 32-byte text fields, grouped into a
			// two-level map from itemType to itemInfoID. Unlike most loaders here, a duplicate key
			// is logged and the first record is kept, with no exception.
			info.itemType 			= reader.ReadInt32 ();
			info.itemInfoID			= reader.ReadInt32 ();
			info.itemGetPlaceInfoID = Utility.ByteToString (reader.ReadBytes (32), -1);
			info.itemDesc			= Utility.ByteToString (reader.ReadBytes (32), -1);

			// Map에 없을 경우 새로 만들어 넣어준다
			if (_itemGetInfoMap.ContainsKey(info.itemType) == false) {
				Dictionary<int, ITEM_GET_INFO> map = new Dictionary<int, ITEM_GET_INFO>();
				_itemGetInfoMap.Add (info.itemType, map);
			}

			// itemType이 ITEM_TYPE_SKILLCARD, ITEM_TYPE_ANTIQUE의 경우와 평소 다른 경우(돌림판 다이아코인등)에는 itemInfoID를 사용하지 않기 때문에 체크가 필요
			// itemType의 기준은 보여질 화면!
			if (_itemGetInfoMap [info.itemType].ContainsKey (info.itemInfoID) == false) {
				_itemGetInfoMap [info.itemType].Add (info.itemInfoID, info);
			} else {
				string log = string.Format("LoadItemGetInfo key duplicated: itemType:{0},iteminfoID:{1}", info.itemType, info.itemInfoID);
				MLog.LogError(log);
			}
		}
		
		stream.Dispose();
		text = null;
		stream = null;
		reader = null;
	}

	/// <summary>
	/// 한개의 itemTYpe에 다수의 세부 ItemInfoID가 지정되어 있는 경우 itemInfoID를 검색한다. ResultItemInfo를 보면 다수의 ITEM_TYPE, ITEM_INFO_ID가 지정되어있기 때문에 이런 구조가 필요하다.
	/// </summary>
	/// <returns>The item infoI.</returns>
	/// <param name="itemType">Item type.</param>
	/// <param name="itemInfoID">Item info I.</param>
	public ITEM_GET_INFO GetItemGetInfo(int itemType, int itemInfoID = -1) {
		if (!_itemGetInfoMap.ContainsKey (itemType)) {
			return null;
		}

		// For these currency-like types the caller's itemInfoID is replaced by -1, so their rows
		// are found only if stored with itemInfoID -1. For other types the default -1 finds a row
		// only if one is stored under -1.
		switch ((Define.ITEM_TYPE)itemType) {
		case Define.ITEM_TYPE.ITEM_TYPE_CASH:
		case Define.ITEM_TYPE.ITEM_TYPE_CASH_P:
		case Define.ITEM_TYPE.ITEM_TYPE_GOLD:
		case Define.ITEM_TYPE.ITEM_TYPE_JOY:
		case Define.ITEM_TYPE.ITEM_TYPE_SOCIAL:
		case Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER:
		case Define.ITEM_TYPE.ITEM_TYPE_TOPAZ:
		case Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT:
			itemInfoID = -1;
			break;
		}

		if (!_itemGetInfoMap [itemType].ContainsKey (itemInfoID)) {
			return null;
		}
				
		return _itemGetInfoMap [itemType][itemInfoID];
	}

	void LoadWeeklySaleDisplayInfo() {
		_weeklySaleDisplayInfoMap.Clear();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir +"Client/weekly_sale_display");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar() != -1) {			
			WeeklySaleDisplayInfo info = new WeeklySaleDisplayInfo();
			
			// Each 164-byte record is keyed by day; Dictionary.Add throws if a day repeats.
			info.day 				= reader.ReadInt32();
			info.imageName 			= Utility.ByteToString (reader.ReadBytes (128), -1);
			info.stringIndex		= Utility.ByteToString (reader.ReadBytes (32), -1);
			
			_weeklySaleDisplayInfoMap.Add (info.day, info);
		}
		
		stream.Dispose();
		text = null;
		stream = null;
		reader = null;
	}
	void LoadMileageMallProbList() {
		_mileageMallProbList.Clear();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir +"Client/MileageMallList_0");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar() != -1) {			
			MILEAGE_MALL_CLIENT_INFO info = new MILEAGE_MALL_CLIENT_INFO();
			
			// Each 24-byte record holds four ints and a long. Rows are grouped by
			// relatedProductID, and an inner dictionary is created the first time a product
			// appears; within one product, a repeated rewardID makes Add throw.
			info.relatedProductID = reader.ReadInt32();
			info.rewardID	= reader.ReadInt32();
			info.itemType	= reader.ReadInt32();
			info.itemInfoID = reader.ReadInt32();
			info.itemValue = reader.ReadInt64();
		
			if (_mileageMallProbList.ContainsKey(info.relatedProductID) == false) {
				_mileageMallProbList[info.relatedProductID] = new Dictionary<int, MILEAGE_MALL_CLIENT_INFO>();
			}

			_mileageMallProbList[info.relatedProductID].Add(info.rewardID, info);
		}

		reader = null;
	}
	
	void LoadUrgentLockInfoList () {
		_urgentLockInfoList.Clear ();

		TextAsset text = ResourceManager.Load<TextAsset>( _dir +"Client/urgent_lock_info");
		Stream stream = new MemoryStream(text.bytes);

		BinaryReader reader = new BinaryReader(stream);
		while (reader.PeekChar () != -1) {
			UrgentLockInfo info = new UrgentLockInfo ();

			// Each record holds an int type, a 128-byte path text and two ints, and is appended in
			// file order.
			info.type = reader.ReadInt32 ();
			info.path = Utility.ByteToString (reader.ReadBytes (128), -1);
			info.customX = reader.ReadInt32();
			info.customY = reader.ReadInt32();
			_urgentLockInfoList.Add(info);
		}
		
		reader = null;
	}

	void LoadTimeBoxRewardList() {
		_timeBoxRewardList.Clear();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir + "Client/TimeBoxReward");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);

		while (reader.PeekChar () != -1) {
			TIMEBOX_REWARD info = new TIMEBOX_REWARD ();
			// Each 88-byte record holds an int box ID, a 64-byte icon text, an int type, an int
			// info ID, an 8-byte value and an int flag.
			info.boxID 				= reader.ReadInt32();
			info.iconResrouce 		= Utility.ByteToString (reader.ReadBytes (64), -1);
			info.reward_ItemType 	= reader.ReadInt32();
			info.reward_iteminfoID 	= reader.ReadInt32();
			info.reward_itemValue 	= reader.ReadInt64();
			info.hasViewButton 		= reader.ReadInt32();
			
			_timeBoxRewardList.Add (info);
		}
		
		reader = null;
	}
		
	void LoadBannerMallDisplayOrderList () {
		_bannerMallDisplayOrderList.Clear();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir + "Client/bannermall_display");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar() != -1) {
			// The file is a bare sequence of ints kept in file order; list position is the only
			// ordering information.
			_bannerMallDisplayOrderList.Add(reader.ReadInt32());
		}
		
		reader = null;
	}
		
	void LoadCharacterGachaDetail() {
		_mapGachaDetail_Character.Clear();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir + "Client/GachaDetail_Character");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar() != -1) 
		{			
			TICKET_DETAIL_CHAR_INFO info = new TICKET_DETAIL_CHAR_INFO ();
			
			info.index = reader.ReadInt32();

			// The 512-byte field holds ';'-separated IDs. Every piece, including an empty one left
			// by a trailing ';', must parse as an int, or int.Parse throws FormatException and
			// loading stops.
			string strTicketContainsID = Utility.ByteToString (reader.ReadBytes (512), -1);
			string[] ticketContainsID = strTicketContainsID.Split ( new char[] {';'} );
			for(int i = 0; i < ticketContainsID.Length; i++) {
				info.lstTicketContainsID.Add (int.Parse(ticketContainsID[i]));				
			}

			// Grades come from their own 512-byte field and are split and parsed the same way into
			// a separate list.
			string strCharGrades = Utility.ByteToString (reader.ReadBytes (512), -1);
			string[] charGrades = strCharGrades.Split ( new char[] {';'} );
			for(int i = 0; i < charGrades.Length; i++) {
				info.lstCharGrades.Add (int.Parse(charGrades[i]));				
			}


			// Records are keyed by index, and a repeated index makes Add throw.
			_mapGachaDetail_Character.Add(info.index, info);
		}

		reader = null;
	}
	
	void LoadSkillCardGachaDetail() {
		_mapGachaDetail_SkillCard.Clear();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir + "Client/GachaDetail_SkillCard");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar() != -1) 
		{			
			TICKET_DETAIL_INFO info = new TICKET_DETAIL_INFO ();
			
			// Same layout as the character table without the grade field: an int index plus one
			// 512-byte ID list, 516 bytes per record.
			info.index = reader.ReadInt32();

			string strTicketContainsID = Utility.ByteToString (reader.ReadBytes (512), -1);
			string[] ticketContainsID = strTicketContainsID.Split ( new char[] {';'} );
			for(int i = 0; i < ticketContainsID.Length; i++) {
				info.lstTicketContainsID.Add (int.Parse(ticketContainsID[i]));				
			}
			
			_mapGachaDetail_SkillCard.Add(info.index, info);
		}
		
		reader = null;
	}
	
	void LoadGoodsGachaDetail() {
		_mapGachaDetail_Goods.Clear();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir + "Client/GachaDetail_Goods");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar() != -1) 
		{			
			TICKET_DETAIL_INFO info = new TICKET_DETAIL_INFO ();
			
			// Identical layout and parsing to the skill-card table, stored in a separate map.
			info.index = reader.ReadInt32();

			string strTicketContainsID = Utility.ByteToString (reader.ReadBytes (512), -1);
			string[] ticketContainsID = strTicketContainsID.Split ( new char[] {';'} );
			for(int i = 0; i < ticketContainsID.Length; i++) {
				info.lstTicketContainsID.Add (int.Parse(ticketContainsID[i]));				
			}
			
			_mapGachaDetail_Goods.Add(info.index, info);
		}
		
		reader = null;
	}

	//이펙트, 툴팁이 붙은 아이템 드랍 로우
	void LoadDropItemSetting() {
		_dropItemSettingInfoList.Clear();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir +"Client/common_dropitem_setting" );
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar() != -1)
		{			
			DROP_ITEM_SETTING_INFO info = new DROP_ITEM_SETTING_INFO();
			
			// Each 292-byte record holds an int grade, two 128-byte texture names and a 32-byte
			// string index. Records are appended in file order, so repeated grades are all kept.
			info.grade = reader.ReadInt32();
			info.effectTextureName = Utility.ByteToString(reader.ReadBytes(128), -1);
			info.iconTextureName = Utility.ByteToString(reader.ReadBytes(128), -1);
			info.toastString = Utility.ByteToString(reader.ReadBytes(32), -1);
			
			_dropItemSettingInfoList.Add(info);						
		}
		
		reader = null;
	}
	
	void LoadGoodsSmeltText() {
		_mapGoodsSmeltText.Clear();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir +"Client/goods_smelt_text" );
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar() != -1)
		{			
			GOODS_SMELT_TEXT info = new GOODS_SMELT_TEXT();
			
			// Keyed by level_index; a repeated level makes Add throw.
			info.level_index = reader.ReadInt32();
			info.smelt_string_index  = Utility.ByteToString(reader.ReadBytes(32), -1);
			
			_mapGoodsSmeltText.Add(info.level_index, info);						
		}
		
		reader = null;
	}

	// 아이폰 강국 달러 추가
	void LoadSubDollarPricingInfo () {
		_mapSubDollarPricingInfo.Clear ();

		TextAsset text = ResourceManager.Load<TextAsset>( _dir + "Client/sub_dollar_pricing_info");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar () != -1) {			
			SUB_DOLLAR_PRICING_INFO info = new SUB_DOLLAR_PRICING_INFO ();
			
			// The product ID is lowercased before it becomes the key, so every stored key is lower
			// case.
			info._productID = Utility.ByteToString (reader.ReadBytes(64), -1);
			info._productID = info._productID.ToLower ();
			// Every record has exactly ten slots, each a 32-byte currency and a 16-byte price, 544
			// bytes including the ID. A slot is kept only when neither text is "-1", so a product
			// with three filled slots keeps three entries.
			for (int i = 0; i < 10; i++) {
				SUB_DOLLAR_PRICING_INFO.SUB_PRICING_INFO pricingInfo = new SUB_DOLLAR_PRICING_INFO.SUB_PRICING_INFO ();
				pricingInfo._currency = Utility.ByteToString (reader.ReadBytes(32), -1);
				pricingInfo._displayPrice = Utility.ByteToString (reader.ReadBytes(16), -1);
				if (pricingInfo._currency != "-1" && pricingInfo._displayPrice != "-1" ) {
					pricingInfo._currency = pricingInfo._currency.ToLower();
					info._pricingInfoList.Add(pricingInfo);
				}
			}

			// Products with no usable slot are skipped, so lookups for them find nothing. A
			// repeated product ID that has slots makes Add throw.
			if(info._pricingInfoList.Count > 0) {
				_mapSubDollarPricingInfo.Add (info._productID, info);
			}
		}
		
		reader = null;
	}

	void LoadDicePrefabData () {
		_mapDicePrefabData.Clear ();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir + "Client/Dice_Prefabs");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar () != -1) {			
			DICE_PREFAB_DATA info = new DICE_PREFAB_DATA ();
			
			info.itemID = reader.ReadInt32();

			// Exactly three prefab names are written into prefabName, which must already hold at
			// least three elements; with the shadow name, each record is 516 bytes.
			for(int i = 0;i < 3;i++)
				info.prefabName[i] = Utility.ByteToString (reader.ReadBytes(128), -1);

			info.shadowPrefabName = Utility.ByteToString (reader.ReadBytes(128), -1);

			_mapDicePrefabData.Add(info.itemID, info);
		}
		
		reader = null;

		stream.Dispose();
		text = null;
	}
	public DICE_PREFAB_DATA GetDicePrefab(int diceID)
	{
		DICE_PREFAB_DATA itemInfo = null;
		// TryGetValue sets itemInfo to null when diceID is missing, so the method returns null in
		// that case.
		if(_mapDicePrefabData.TryGetValue(diceID, out itemInfo))
		{	
		}
		return itemInfo;
	}
	
	//testMode 관련 csv파일 로드
	void LoadTestModeSkillCardInfo() {
		
		_testModeSkillCardList.Clear();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir + "Client/skillcard_test_mode");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar () != -1) {
			// Each test-mode table is a bare sequence of 4-byte item IDs, appended in order
			// without removing duplicates.
			int itemID  = reader.ReadInt32();
			_testModeSkillCardList.Add(itemID);
		} 
		
		reader = null;
	}
	void LoadTestModeCharacterBanInfo() {
		
		_testModeCharacterBanList.Clear();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir + "Client/character_test_mode");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar () != -1) {
			int itemID  = reader.ReadInt32();
			_testModeCharacterBanList.Add(itemID);
		} 
		
		reader = null;
	}
	void LoadTestModeDiceBanInfo() {
		
		_testModeDiceBanList.Clear();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir + "Client/dice_test_mode");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar () != -1) {
			int itemID  = reader.ReadInt32();
			_testModeDiceBanList.Add(itemID);
		} 
		
		reader = null;
	}
	void LoadTestModeGoodsBanInfo() {
		
		_testModeGoodsBanTypeList.Clear();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir + "Client/goods_test_mode");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);
		
		while (reader.PeekChar () != -1) {
			int itemID  = reader.ReadInt32();
			_testModeGoodsBanTypeList.Add(itemID);
		} 
		
		reader = null;
	}

	//튜토리얼 스토리 스크립트 내용 가져오기
	public void LoadStoryModeScriptListData() {
		// A new list replaces the old one instead of clearing it, so any reference taken before a
		// reload keeps the earlier contents.
		_storyScriptList = new List<string>();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir + "Client/Story_Script_List");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);

		while(reader.PeekChar() != -1) {
			// Each 32-byte record is one script entry, kept in file order.
			string script = Utility.ByteToString (reader.ReadBytes (32), -1);
			_storyScriptList.Add(script);
		}

		reader = null;
	}

	//튜토리얼 스토리 스크립트 캐릭터 사이즈 가져오기
	public void		LoadStoryScriptCharScaleListData() {
		// Replaced rather than cleared, like the script list; each record is an int ID, 16 bytes
		// of scale text and two int positions.
		_storyScriptCharScaleList = new List<STORY_SCRIPT_CHAR_SCALE>();
		
		TextAsset text = ResourceManager.Load<TextAsset>( _dir + "Client/Story_Character_Scale");
		Stream stream = new MemoryStream(text.bytes);
		BinaryReader reader = new BinaryReader(stream);

		while(reader.PeekChar() != -1) {
			STORY_SCRIPT_CHAR_SCALE data = new STORY_SCRIPT_CHAR_SCALE();
			data.charID = reader.ReadInt32();
			// The scale is stored as text and parsed with the invariant culture, so "1.5" reads as
			// 1.5 even where the device locale uses a comma decimal separator. Text that is not a
			// number makes Convert.ToSingle throw.
			data.scale = System.Convert.ToSingle(Utility.ByteToString(reader.ReadBytes (16), -1), System.Globalization.CultureInfo.InvariantCulture);
			data.xPos = reader.ReadInt32();
			data.yPos = reader.ReadInt32();
			
			_storyScriptCharScaleList.Add(data);
		}
		
		reader = null;
	}
}
