/*
 * Holds static lock flags for shop-style features and builds lock overlay objects. ParseJson,
 * AllSet or Clear set every flag together. MakeLockUI instantiates a prefab loaded by Init,
 * resizes its touch-blocking collider and records the object, so DestroyMakedLockUI can remove
 * every recorded overlay at once.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using SimpleJSON;

public class LockButtonInfo 
{
	/// <summary>
	/// MakeLockUI calls Init itself while this is still null, so callers don't have to call Init
	/// first.
	/// </summary>
	private static GameObject _goPrefab;
	
	public static bool isShopLock;						//상점
	public static bool isDailyChargeLock;				//일일충전
	public static bool isJoymallLock;					//죠이몰
	public static bool isMissionLock;					//미션
	public static bool isBuyChannelTicketLock;			//채널입장권 구입
	public static bool isCharacterBuyLock;				//캐릭터 구입
	public static bool isSkillCardBuyLock;				//스킬카드 구입
	public static bool isDiceDustBuyLock;				//주사위 가루 구입
	public static bool isPopupStoreLock;				//팝업상점
	
	/// <summary>
	/// Each overlay from MakeLockUI is appended here and stays until DestroyMakedLockUI runs.
	/// </summary>
	public static List<GameObject> _lstGoMakedLockUI = new List<GameObject>();
	
	public static void Init()
	{
		_goPrefab = ResourceManager.Load("Prefab/GUI/LockUI") as GameObject;
	}
	
	public static void AllSet()
	{
		isShopLock = true;
		isDailyChargeLock = true;
		isJoymallLock = true;
		isMissionLock = true;
		isBuyChannelTicketLock = true;
		isCharacterBuyLock = true;
		isSkillCardBuyLock = true;
		isDiceDustBuyLock = true;
		isPopupStoreLock = true;
	}
	
	public static void Clear()
	{
		isShopLock = false;
		isDailyChargeLock = false;
		isJoymallLock = false;
		isMissionLock = false;
		isBuyChannelTicketLock = false;
		isCharacterBuyLock = false;
		isSkillCardBuyLock = false;
		isDiceDustBuyLock = false;
		isPopupStoreLock = false;
	}
	
	public static void ParseJson(JSONNode node)
	{
		// A null node unlocks everything rather than keeping the earlier flags.
		if( node == null)
		{
			Clear();
			return ;
		}
		
		// Only an integer value of exactly 1 locks a feature; 0, 2 or any other value unlocks it.
		isShopLock					= node["isShopLock"].AsInt == 1 ? true : false;
		isDailyChargeLock			= node["isDailyChargeLock"].AsInt == 1 ? true : false;
		isJoymallLock				= node["isJoymallLock"].AsInt == 1 ? true : false;
		isMissionLock				= node["isMissionLock"].AsInt == 1 ? true : false;
		isBuyChannelTicketLock		= node["isBuyChannelTicketLock"].AsInt == 1 ? true : false;
		isCharacterBuyLock			= node["isCharacterBuyLock"].AsInt == 1 ? true : false;
		isSkillCardBuyLock			= node["isSkillCardBuyLock"].AsInt == 1 ? true : false;
		isDiceDustBuyLock			= node["isDiceDustBuyLock"].AsInt == 1 ? true : false;
		isPopupStoreLock			= node["isPopupStoreLock"].AsInt == 1 ? true : false;
	}

	public static void DestroyMakedLockUI()
	{
		for(int i = 0; i < _lstGoMakedLockUI.Count; i++)
		{
			// Unity compares destroyed objects equal to null, so overlays already destroyed
			// elsewhere are skipped before the list is emptied.
			if( _lstGoMakedLockUI[i] != null)
				Object.Destroy(_lstGoMakedLockUI[i]);
		}
		
		_lstGoMakedLockUI.Clear();
	}
	
	public static GameObject MakeLockUI(Transform parent, int layer = -1, int blockWidth = -1, int blockHeight = -1)
	{
		if( _goPrefab == null)
			Init();
		
		GameObject goReturn = ResourceManager.Instantiate(_goPrefab, parent, layer);
		
		BoxCollider bc = util.GetComponent<BoxCollider>(goReturn, "TouchBlock");
		// The collider keeps its prefab size unless a positive width or height is given, and its
		// depth is never changed; for example, blockWidth 400 with blockHeight -1 changes only x.
		Vector3 vSize = new Vector3(bc.size.x, bc.size.y, bc.size.z);
		
		if( blockWidth > 0)
			vSize.x = blockWidth;
		
		if( blockHeight > 0)
			vSize.y = blockHeight;
		
		bc.size = vSize;
		
		_lstGoMakedLockUI.Add(goReturn);
		
		return goReturn;
	}
	
	public static void ShowPopup()
	{
		PopupInfo _popupInfo = new PopupInfo();
		_popupInfo.popupType = PopupManager.POPUPTYPE.OK;
		// Shows an OK-only popup with the text stored under the Scene_End key.
		_popupInfo.message = StringManager.Instance().GetString("Scene_End");
		
		PopupManager.Instance.ShowPopup(_popupInfo);
	}
}
