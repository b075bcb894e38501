/*
 * Caches the client's shop data: mall product entries and lobby mall entries, per-user mall
 * records, product bonuses split by product type, monthly limited packages keyed by month, and the
 * user's bonus claim counts. The three Send methods request data through WebNetworkMgr. On a
 * successful reply they refill the matching cache on GameGlobal's AllMall. Lookups filter cached
 * entries by type, index and product ID, and use TimeManager's current UTC time to keep only
 * entries whose time window is open. Bonus lookups and the purchase counter read through
 * GameGlobal.Instance().AllMall rather than this instance, so they act on the shared global cache.
 */
using UnityEngine;
using System.Collections.Generic;
using GodLib;

public class AllMall {
	/// <summary>
	/// Keyed by each entry's seq, so a repeated seq replaces the earlier entry. Lookups still scan
	/// every value linearly instead of using the key.
	/// </summary>
	public Dictionary<long, MALL_INFO>          _lstMallInfo = new Dictionary<long, MALL_INFO>();
	public List<LOBBY_MALL_INFO>				_lstLobbyMallInfo = new List<LOBBY_MALL_INFO> ();
	public List<USER_MALL_INFO>					_lstUserMallInfo = new List<USER_MALL_INFO> ();

	/****** PRODUCT_BONUS_INFO ******/
	private Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>> _shopBonusInfo = new Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>>();
	private Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>> _packageBonusInfo = new Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>>();
	private Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>> _IAPBonusInfo = new Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>>();		
	private Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>> _gachaBonusInfo = new Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>>();
	private Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>> _recommendBonusInfo = new Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>>();
	private Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>> _walletBonusInfo = new Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>>();

	/****** MONTHLY_LIMITED_PACKAGE ******/
	public Dictionary<int, MONTHLY_LIMITED_PACKAGE> _monthlyLimitedPackage = new Dictionary<int, MONTHLY_LIMITED_PACKAGE> ();

	/****** USER_BONUS_INFO ******/
	private Dictionary<long, USER_BONUS_INFO> _userBonusInfoList = new Dictionary<long, USER_BONUS_INFO>();

	public AllMall() {
		InitInventory();
	}

	/// <summary>
	/// Empties every cache so a new instance starts with no data; _lstUserMallInfo is cleared only
	/// here, since no public clear method touches it.
	/// </summary>
	private void InitInventory() {
		_lstUserMallInfo.Clear ();

		MallClear ();
		BonusClear ();
		PackageClear ();
		ClearUserBonus();
	}


	/****** MALL_INFO ******/
	public void MallClear(){
		_lstLobbyMallInfo.Clear ();
		_lstMallInfo.Clear ();
	}

	public void AddMallItem(MALL_INFO item){
		// Indexer assignment rather than Add, so a repeated seq overwrites instead of throwing.
		_lstMallInfo [item.seq] = item;
	}

	/// <summary>
	/// Returns the first entry, in dictionary enumeration order, that matches type, mall index and
	/// product ID and whose window is open. Entries outside their window are skipped, and if none
	/// remain it logs a warning and returns null.
	/// </summary>
	public MALL_INFO GetMallInfo(Define.MALL_TYPE type, int mallIndex, int productID)
    {
		foreach(KeyValuePair<long, MALL_INFO> data in _lstMallInfo)
        {
			MALL_INFO info = data.Value;

			if(info.mallType != (int)type)
                continue;
			if(info.mallIndex != mallIndex)
                continue;
			if(info.productID != productID)
                continue;

			if (IsInTime (info)) {
				return info;
			}
		}

		MLog.LogWarning(string.Format("Have no Mall Info : {2}, {0}, {1}", mallIndex, productID, (int)type));
		return null;
	}

	/// <summary>
	/// Start is inclusive, end exclusive, and an endDate of -1 means no end. Example: startDate 100
	/// and endDate 200 give true at 100 and 199 but false at 200; with endDate -1, any time from
	/// 100 on is true.
	/// </summary>
	bool IsInTime(MALL_INFO info){
		long now = TimeManager.GetCurrntUTCTime ();
		long end = info.endDate == -1 ? long.MaxValue : info.endDate;

		if (info.startDate <= now && now < end) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Ignores the time window, so this can return true while GetMallInfoList for the same type and
	/// index returns an empty list.
	/// </summary>
	public bool IsExistMallInfo(Define.MALL_TYPE type, int mallIndex)
	{
		foreach(KeyValuePair<long, MALL_INFO> data in _lstMallInfo)
		{
			MALL_INFO info = data.Value;

			if(info.mallType != (int)type)
				continue;
			if(info.mallIndex != mallIndex)
				continue;

			return true;
		}

		return false;
	}

	/// <summary>
	/// Builds a new list on every call, empty when nothing matches, never null.
	/// </summary>
	public List<MALL_INFO> GetMallInfoList(Define.MALL_TYPE type, int mallIndex = 0)
	{
		List<MALL_INFO> list = new List<MALL_INFO> ();

		foreach(KeyValuePair<long, MALL_INFO> data in _lstMallInfo)
		{
			MALL_INFO info = data.Value;

			if(info.mallType != (int)type)
				continue;
			if(info.mallIndex != mallIndex)
				continue;

			if (IsInTime (info)) {
				list.Add (info);
			}
		}

		return list;
	}

	public Dictionary<int, MALL_INFO> GetMallInfoDictionary(Define.MALL_TYPE type, int mallIndex)
	{
		Dictionary<int, MALL_INFO> list = new Dictionary<int, MALL_INFO> ();

		foreach(KeyValuePair<long, MALL_INFO> data in _lstMallInfo)
		{
			MALL_INFO info = data.Value;

			if(info.mallType != (int)type)
				continue;
			if(info.mallIndex != mallIndex)
				continue;

			if (IsInTime (info)) {
				// Keyed by productID, so if two open entries share a product ID the one enumerated
				// later wins.
				list[info.productID] = info;
			}
		}

		return list;
	}

	/****** USER_MALL_INFO ******/
	public void UpdateUserMallInfo(USER_MALL_INFO info)
	{
		if (info.mallSeq <= 0)
			return;

		// Replaces the record with the same mallSeq in place, keeping list order, or appends a new
		// one.
		int index = _lstUserMallInfo.FindIndex(delegate(USER_MALL_INFO x)	{
			return x.mallSeq == info.mallSeq;
		});

		if (index == -1) {
			_lstUserMallInfo.Add (info);
		} else {
			_lstUserMallInfo[index] = info;
		}
	}


	/****** PRODUCT_BONUS_INFO ******/
	private void IterBonusClear(Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>> list) {
		// Empties the inner lists and middle dictionaries themselves, not just the outer map, so
		// references handed out earlier by GetBonusInfoList become empty too. No collection is
		// changed while it is being enumerated: each middle dictionary is cleared only after its
		// own loop ends.
		foreach (KeyValuePair<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>> a in list) {
			foreach (KeyValuePair<int, List<PRODUCT_BONUS_INFO>> b in list[a.Key]) {
				list[a.Key][b.Key].Clear();
			}
			list[a.Key].Clear();
		}
		list.Clear();
	}

	public void BonusClear() {
		IterBonusClear(_shopBonusInfo);
		IterBonusClear(_packageBonusInfo);
		IterBonusClear(_IAPBonusInfo);
		IterBonusClear(_gachaBonusInfo);
		IterBonusClear(_recommendBonusInfo);
		IterBonusClear(_walletBonusInfo);
	}

	public void AddBonusItem(PRODUCT_BONUS_INFO item) {
		Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>> list;

		// Values outside the six handled types leave list null, and the item is dropped without
		// any warning.
		switch ((Define.PRODUCT_TYPE)item.productType) {
			case Define.PRODUCT_TYPE.PRODUCT_TYPE_SHOP_LIST: list = _shopBonusInfo; break;
			case Define.PRODUCT_TYPE.PRODUCT_TYPE_SHOP_PACKAGE_LIST: list = _packageBonusInfo; break;
			case Define.PRODUCT_TYPE.PRODUCT_TYPE_IAP_LIST: list = _IAPBonusInfo; break;
			case Define.PRODUCT_TYPE.PRODUCT_TYPE_GACHA_MALL: list = _gachaBonusInfo; break;
			case Define.PRODUCT_TYPE.PRODUCT_TYPE_RECOMMEND_MALL: list = _recommendBonusInfo; break;
			case Define.PRODUCT_TYPE.PRODUCT_TYPE_WALLET_MALL: list = _walletBonusInfo; break;
			default: list = null; break;
		}

		if (list != null) {
			// Creates the productIndex and productID levels on demand, then appends, so duplicate
			// bonuses accumulate rather than replace each other.
			if (!list.ContainsKey(item.productIndex)) {
				Dictionary<int, List<PRODUCT_BONUS_INFO>> newList = new Dictionary<int, List<PRODUCT_BONUS_INFO>>();
				list.Add(item.productIndex, newList);
			}
			if (!list[item.productIndex].ContainsKey(item.productID)) {
				List<PRODUCT_BONUS_INFO> newList = new List<PRODUCT_BONUS_INFO>();
				list[item.productIndex].Add(item.productID, newList);
			}
			list[item.productIndex][item.productID].Add(item);
		}
	}

	/// <summary>
	/// Returns the live dictionary, not a copy, or null for unhandled types.
	/// </summary>
	public Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>> GetBonusInfoList(Define.PRODUCT_TYPE type) {
		switch (type) {
			case Define.PRODUCT_TYPE.PRODUCT_TYPE_SHOP_LIST: return _shopBonusInfo;
			case Define.PRODUCT_TYPE.PRODUCT_TYPE_SHOP_PACKAGE_LIST: return _packageBonusInfo;
			case Define.PRODUCT_TYPE.PRODUCT_TYPE_IAP_LIST: return _IAPBonusInfo;
			case Define.PRODUCT_TYPE.PRODUCT_TYPE_GACHA_MALL: return _gachaBonusInfo;
			case Define.PRODUCT_TYPE.PRODUCT_TYPE_RECOMMEND_MALL: return _recommendBonusInfo;
			case Define.PRODUCT_TYPE.PRODUCT_TYPE_WALLET_MALL: return _walletBonusInfo;
		}
		return null;
	}

	/****** MONTHLY_LIMITED_PACKAGE ******/
	public void PackageClear()
	{
		_monthlyLimitedPackage.Clear ();
	}

	public void AddPackageItem(MONTHLY_LIMITED_PACKAGE item)
	{
		// The first entry for a month wins; later ones only log a warning.
		if (!_monthlyLimitedPackage.ContainsKey (item.month)) {
			_monthlyLimitedPackage.Add (item.month, item);
		} else {
			MLog.LogWarning(string.Format("Duplicate MONTHLY_LIMITED_PACKAGE Data, Month: {0}", item.month));
		}
	}

	/// <summary>
	/// Returns false when no packages are loaded. Otherwise, compares the month and year held in
	/// GameGlobal's monthlyLimitedPackageInfo against the current ones: a mismatch on either
	/// returns true. When both match, any non-zero low, mid or high product ID also returns true,
	/// so false requires all three IDs to be zero.
	/// </summary>
	public bool IsExistLimitedInAppPackage()
	{
		if (_monthlyLimitedPackage.Count == 0)
			return false;

		int year = TimeManager.NowYear();
		int month = TimeManager.NowMonth();

		if (GameGlobal.Instance ().monthlyLimitedPackageInfo.limited_package_month != month) {
			return true;
		}
		if (GameGlobal.Instance ().monthlyLimitedPackageInfo.limited_package_year != year) {
			return true;
		}

		// 오늘 지름신의 선물을 이미 구입한 경우
		if (GameGlobal.Instance ().monthlyLimitedPackageInfo.limited_package_low_product_id != 0 ||
			GameGlobal.Instance ().monthlyLimitedPackageInfo.limited_package_mid_product_id != 0 ||
			GameGlobal.Instance ().monthlyLimitedPackageInfo.limited_package_high_product_id != 0) {
			return true;
		}
		return false;
	}

	public MONTHLY_LIMITED_PACKAGE GetMonthLimitedInAppPackage()
	{
		if (_monthlyLimitedPackage.Count == 0)
			return null;

		// Looks up by month number alone without checking the year, so an entry for month 3 is
		// returned in March of any year.
		int month = TimeManager.NowMonth();

		if (_monthlyLimitedPackage.ContainsKey (month)) {
			MONTHLY_LIMITED_PACKAGE obj = _monthlyLimitedPackage[month];
			return obj;
		}
		return null;
	}

	/****** USER_BONUS_INFO ******/
	public void ClearUserBonus() {
		_userBonusInfoList.Clear();
	}

	public void AddUserBonusInfo(USER_BONUS_INFO item)
	{
		// Dictionary.Add throws ArgumentException if productBonusSeq is already present.
		_userBonusInfoList.Add(item.productBonusSeq, item);
	}

	/// <summary>
	/// Takes the first limited bonus (limitCount above 0) listed for productID under productIndex
	/// 0, without checking its time window. It then raises the user's count for that seq by one, or
	/// creates an entry with count 1 and the bonus end time. Nothing happens if the type has no map
	/// or no limited bonus exists.
	/// </summary>
	public void AddOrUpdateUserBonusInfo(Define.PRODUCT_TYPE type, int productID)
	{
		Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>> bonusList = GameGlobal.Instance().AllMall.GetBonusInfoList(type);
		if (bonusList != null && bonusList.ContainsKey(0) && bonusList[0].ContainsKey(productID)) {
			PRODUCT_BONUS_INFO bonusInfo = null;
			foreach (PRODUCT_BONUS_INFO b in bonusList[0][productID]) {
				if (0 < b.limitCount) {
					bonusInfo = b;
					break;
				}
			}

			if (bonusInfo != null) {
				if (_userBonusInfoList.ContainsKey(bonusInfo.seq)) {
					_userBonusInfoList[bonusInfo.seq].count += 1;
				}
				else {
					USER_BONUS_INFO newInfo = new USER_BONUS_INFO();
					newInfo.productBonusSeq = bonusInfo.seq;
					newInfo.count = 1;
					newInfo.endDateTime = bonusInfo.endDateTime;
					AddUserBonusInfo(newInfo);
				}
			}
		}
	}

	public Dictionary<long, USER_BONUS_INFO> UserBonusInfoList {
		get { return _userBonusInfoList; }
	}

	/// <summary>
	/// Results come back through the ref parameters, which are reset first, so callers see null and
	/// false when nothing matches.
	/// </summary>
	public void GetBonusInfo(Define.PRODUCT_TYPE eType, int productID, ref PRODUCT_BONUS_INFO bonusInfo, ref bool isLimitBonus) {
		bonusInfo = null;
		isLimitBonus = false;

		Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>> bonusList = GameGlobal.Instance().AllMall.GetBonusInfoList(eType);
	
		if (bonusList != null && bonusList.ContainsKey(0) && bonusList[0].ContainsKey(productID)) {
			long currtnUTCTime = TimeManager.GetCurrntUTCTime();

			// 판매 타입이 인앱결제인 경우, 획득 제한이 걸려있는지 확인 후 획득 여부에 따른 분기
			if (eType == Define.PRODUCT_TYPE.PRODUCT_TYPE_IAP_LIST) {
				Dictionary<long, USER_BONUS_INFO> userBonusList = GameGlobal.Instance().AllMall.UserBonusInfoList;

				// A limited bonus qualifies while its window is open, where a negative start or
				// end means unbounded. The user's count for its seq must also be below limitCount,
				// or absent. Example: limitCount 3 with count 2 qualifies, but count 3 is skipped
				// and the next bonus is tried.
				foreach (PRODUCT_BONUS_INFO info in bonusList[0][productID]) {
					if (0 < info.limitCount) {
						if (info.startDateTime < 0 || info.startDateTime <= currtnUTCTime) {
							if (info.endDateTime < 0 || currtnUTCTime < info.endDateTime) {
								if (userBonusList.ContainsKey(info.seq)) {
									if (userBonusList[info.seq].count < info.limitCount) {
										bonusInfo = info;
										isLimitBonus = true;
										break;
									}
								}
								else {
									bonusInfo = info;
									isLimitBonus = true;
									break;
								}
							}
						}
					}
				}

				// With no qualifying limited bonus, falls back to the first open bonus whose
				// limitCount is -1, leaving isLimitBonus false.
				if (bonusInfo == null) {
					foreach (PRODUCT_BONUS_INFO info in bonusList [0][productID]) {
						if (info.limitCount == -1) {
							if (info.startDateTime < 0 || info.startDateTime <= currtnUTCTime) {
								if (info.endDateTime < 0 || currtnUTCTime < info.endDateTime) {
									bonusInfo = info;
									break;
								}
							}
						}
					}
				}
			}
			// 제한이 걸리지 않는 보너스를 가져온다.
			else {
				// Non-IAP types never get limited bonuses; only entries with limitCount -1 are
				// considered.
				foreach (PRODUCT_BONUS_INFO info in bonusList[0][productID]) {
					if (info.limitCount == -1) {
						if (info.startDateTime < 0 || info.startDateTime <= currtnUTCTime) {
							if (info.endDateTime < 0 || currtnUTCTime < info.endDateTime) {
								bonusInfo = info;
								break;
							}
						}
					}
				}
			}
		}
	}
	
	//Web - 상품 보너스 상세 정보 획득
	public void SendGetWebDataProductBonus(){
		//네트워크로 상품 보너스 상세 정보 획득
		WebNetworkMgr.instance.SendGetWebDataProductBonus( delegate( ObveVik.PacketWrapper pw ){
			if( !pw._Success )
				return ;
			
			ObveVik.Packet.PacketReceiveGetWebDataProductBonus receive = pw._ReceivePacket as ObveVik.Packet.PacketReceiveGetWebDataProductBonus;

			//서버 데이터 획득 후 반영
			AllMall allMall = GameGlobal.Instance().AllMall;
			// The cache is cleared only after a successful reply, so a failed request keeps the
			// previous bonus data.
			allMall.BonusClear();
			for(int i = 0; i < receive.bonusList.Count; i++)
			{
				PRODUCT_BONUS_INFO mall = new PRODUCT_BONUS_INFO();
				// The freshly built instance is discarded; what gets stored is the packet's own
				// object.
				mall = receive.bonusList[i];
				allMall.AddBonusItem(mall);
			}
		});
	}

	//Web - 유저들의 상품 보너스 정보 획득
	public void SendGetUserProductBonusList(){
		//네트워크로 상품 보너스 정보 획득
		WebNetworkMgr.instance.SendGetUserProductBonusList( delegate( ObveVik.PacketWrapper pw ){
			if( !pw._Success )
				return ;

			ObveVik.Packet.PacketReceiveGetUserProductBonusList receive = pw._ReceivePacket as ObveVik.Packet.PacketReceiveGetUserProductBonusList;

			//서버 데이터 획득 후 반영
			AllMall allMall = GameGlobal.Instance().AllMall;
			// Cleared only on success, then refilled; a repeated seq within the reply makes
			// AddUserBonusInfo throw.
			allMall.ClearUserBonus();
			for(int i = 0; i < receive.bonusList.Count; i++)
			{
				USER_BONUS_INFO mall = new USER_BONUS_INFO();
				mall = receive.bonusList[i];
				allMall.AddUserBonusInfo(mall);
			}
		});
	}

	//Web - '지금 구매' / '상점' 상품판매 리스트 획득
	public void SendGetAllMallList(){
		AllMall allMall = GameGlobal.Instance ().AllMall;
		// Mall data is cleared before the request is sent. Until a successful reply arrives, and
		// after a failed one, lookups find no mall entries. The lobby list below is only appended
		// to and relies on this clear.
		allMall.MallClear ();

		WebNetworkMgr.instance.SendMiscGetAllMallList( delegate( ObveVik.PacketWrapper pw ){

			if( !pw._Success )
				return ;

			ObveVik.Packet.PacketReceiveMiscAllMallList receive = pw._ReceivePacket as ObveVik.Packet.PacketReceiveMiscAllMallList;

			//서버 데이터 획득 후 반영
			for(int i = 0; i < receive.mallList.Count; i++)
			{
				MALL_INFO mall = new MALL_INFO();
				mall = receive.mallList[i];
				allMall.AddMallItem(mall);

				// Every joymall entry triggers a joymall list load for its mall index, once per
				// such entry.
				if (mall.mallType == (int)Define.MALL_TYPE.MALL_TYPE_JOYMALL) {
					DataManager.instance.LoadJoymallList (mall.mallIndex);
				}
			}

			for (int i = 0; i < receive.lobbyMallInfoList.Count; i++) {
				allMall._lstLobbyMallInfo.Add (receive.lobbyMallInfoList [i]);
			}
		});
	}
}
