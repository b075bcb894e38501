/*
 * Runs in-app purchase, gift, promotion redeem, restore and store-inventory tasks against the
 * DradevoInAppManager SDK, then hands payment keys to the game server. One persistent singleton
 * MonoBehaviour holds a state slot per task; each public entry starts a coroutine that waits until
 * CanStartSetup sees no slot busy. The coroutine then sets its slot to WAITING, calls an SDK step
 * and polls every frame until the step's callback changes the slot through SetState. Successful
 * payment keys go to WebNetworkMgr.SendGiveMeInAppItem, and OnReceiveGiveMeInAppItem turns the
 * server reply into popups, reward handling and follow-up requests.
 */
using GodLib;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObveVik;
using Welmeza;
using Welmeza.Billing;

/// <summary>
/// 조이플 빌링 컨트롤러 - 
/// </summary>
public class DradevoBillingController : MonoBehaviour
{
	/// <summary>
	/// Each value indexes both _state and _cbStateChange. MAX is not a task; it only gives the
	/// array length.
	/// </summary>
	public enum IDX_STATE
	{
		BUY,
		RESTORE,
		REDEEM,
		PRESENT,
		GETINVENTORY,
		MAX
	}

	/// <summary>
	/// WAITING is the enum's zero value, so it is also the default for an unset slot. CanStartSetup
	/// counts WAITING, STARTSETUP_SUCCESS and QUERY_INVENTORY_SUCCESS as busy. SUCCESS and both
	/// FAIL values count as idle.
	/// </summary>
	public enum STATE
	{
		WAITING,
		SUCCESS,
		FAIL_ERROR_DRADEVO,
		FAIL_EXCEPTION,
		STARTSETUP_SUCCESS,
		QUERY_INVENTORY_SUCCESS
	}

	/// <summary>
	/// Carries the request arguments into the coroutines and SDK callbacks. to_userKey is only
	/// filled by PresentItem.
	/// </summary>
	public class BillingItemInfo
    {
		public string	sku;
		public int		myCardPoint;
		public string	itemName;
		public long		to_userKey;
	}

	// singleton instance
	private static DradevoBillingController s_Instance = null;

	/// <summary>
	/// Get DradevoBillingController instance
	/// Create when no instance.
	/// </summary>
	static public DradevoBillingController instance
	{
		// Lazily resolves the singleton. A component already in the scene is reused before a new
		// GameObject is created.
		get
		{
			// if is no instance, create one
			if (!s_Instance)
			{
				s_Instance = FindObjectOfType(typeof(DradevoBillingController)) as DradevoBillingController;
				if (!s_Instance)
				{
					GameObject obj = new GameObject();
					obj.name = "DradevoBillingController";
					s_Instance = obj.AddComponent(typeof(DradevoBillingController)) as DradevoBillingController;
					// DontDestroyOnLoad keeps the controller across scene loads. Init runs only on
					// this creation path, so an instance found by FindObjectOfType keeps every
					// slot at WAITING unless Init is called elsewhere.
					DontDestroyOnLoad(s_Instance);
					s_Instance.Init();
				}
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// One STATE per IDX_STATE task. Coroutines poll their own slot, while CanStartSetup scans all
	/// of them.
	/// </summary>
	private STATE[] _state = new STATE[(int)IDX_STATE.MAX];
	/// <summary>
	/// Optional per-task listener that SetState invokes on every change of that slot.
	/// </summary>
	private Action<STATE>[] _cbStateChange = new Action<STATE>[(int)IDX_STATE.MAX];

	/// <summary>
	/// These client-side codes appear in the popup text in place of an SDK error code when an SDK
	/// call throws synchronously.
	/// </summary>
	private const int BILLING_ERROR_CODE_EXCEPTION_StartSetup			= -10001;
	private const int BILLING_ERROR_CODE_EXCEPTION_QueryInventory		= -10002;
	private const int BILLING_ERROR_CODE_EXCEPTION_BuyItem				= -10003;
	private const int BILLING_ERROR_CODE_EXCEPTION_Redeem				= -10004;
	private const int BILLING_ERROR_CODE_EXCEPTION_PresentItem			= -10005;

    /// <summary>
    /// Filled by ResponsePromoCode and handed to the SDK by SetPromotionItems.
    /// </summary>
    List<string> _lstPromoCode = new List<string>();

    /// <summary>
    /// Marks every task as SUCCESS (idle) and clears all listeners, so the first CanStartSetup
    /// check passes.
    /// </summary>
    public void Init()
	{
		for (int i = 0; i < (int)IDX_STATE.MAX; i++)
		{
			_state[i] = STATE.SUCCESS;
			_cbStateChange[i] = null;
		}
	}

	/// <summary>
	/// Begins the SDK billing session for one task and reports the result through SetState:
	/// STARTSETUP_SUCCESS, FAIL_ERROR_DRADEVO, or FAIL_EXCEPTION if the call throws. Popups are
	/// shown only for BUY.
	/// </summary>
	private void StartSetup(IDX_STATE idxState)
	{
		Welmeza.LocalUser localUser = DradevoUser.Instance.LocalUser;
		if( localUser == null)
		{
			MLog.Log("[Android Billing]" + idxState + " localUser is Null");
			SetState(idxState, STATE.FAIL_ERROR_DRADEVO);
			return;
		}
		
		string userKey = localUser.userKey.ToString();
		MLog.Log("user Key = " + userKey);
		try
		{
			// The SDK answers asynchronously. The outcome reaches the waiting coroutine only
			// through SetState, so every branch of this callback must leave the slot off WAITING
			// or the coroutine polls forever.
			DradevoInAppManager.StartSetup(userKey, (bool success, DradevoException exception) =>
			{
				if( success == true)
				{
					MLog.Log("[Billing] Success Start Billing Service");
					SetState(idxState, STATE.STARTSETUP_SUCCESS);
				}
				else
				{
						MLog.Log("[Billing] StartSetup Error = " + exception.getErrorMessage());
						SetState(idxState, STATE.FAIL_ERROR_DRADEVO);

					// Popups are shown only for BUY. The other tasks fail silently here and rely
					// on their own coroutines.
					if (idxState == IDX_STATE.BUY)
					{
						// OneStore 조이플 측 이슈 우회 처리
						if (exception.getErrorCode() == 14)
						{
							ShowMessage(StringManager.Instance().GetString("OneStore_BuyError"));
						}
						else
						{
							// For an error code of -5 this produces the canceled text, then
							// "SS:0(-5)". SS marks the setup stage, and 0 is BUY's index.
							ShowMessage(string.Format("{0}\nSS:{1}({2})", StringManager.Instance().GetString("Billing_CANCELED"), (int)idxState, exception.getErrorCode()));
						}
					}
				}
			});
		}
		catch (Exception e)
		{
			MLog.Log("[Billing] StartSetup Exception =" + e);
			SetState(idxState, STATE.FAIL_EXCEPTION);
			if (idxState == IDX_STATE.BUY)
			{
				ShowMessage(string.Format("{0}\nSS:{1}({2})", StringManager.Instance().GetString("Billing_CANCELED"), (int)idxState, BILLING_ERROR_CODE_EXCEPTION_StartSetup));
			}
		}
	}

	/// <summary>
	/// Checks that the single sku is known to the store. Success is judged only by a null
	/// exception, and the returned identifiers are not inspected.
	/// </summary>
	private void QueryInventory(string sku, IDX_STATE idxState)
	{
		List<string> skusList = new List<string>();
		skusList.Add(sku);
		try
		{
			DradevoInAppManager.QueryInventory(skusList, (List<string> validateIdentifiers, DradevoException exception) =>
			{
				if (exception == null)
				{
					MLog.Log("[Billing] Success Query Inventory");
					SetState(idxState, STATE.QUERY_INVENTORY_SUCCESS);
				}
				else
				{
					MLog.Log("[Billing] QueryInventory Error = " + exception.getErrorMessage());
					SetState(idxState, STATE.FAIL_ERROR_DRADEVO);

					if (idxState == IDX_STATE.BUY)
					{
						ShowMessage(string.Format("{0}\nQI:{1}({2})", StringManager.Instance().GetString("Billing_CANCELED"), (int)idxState, exception.getErrorCode()));
					}
				}
			});
		}
		catch (Exception e)
		{
			MLog.Log("[Billing] QueryInventory Exception =" + e);
			SetState(idxState, STATE.FAIL_EXCEPTION);
			if (idxState == IDX_STATE.BUY)
			{
				ShowMessage(string.Format("{0}\nQI:{1}({2})", StringManager.Instance().GetString("Billing_CANCELED"), (int)idxState, BILLING_ERROR_CODE_EXCEPTION_QueryInventory));
			}
		}
	}

	/// <summary>
	/// On success the payment key goes to the billing server before the slot becomes SUCCESS. The
	/// wait lock stays up until OnReceiveGiveMeInAppItem or ShowMessage hides it.
	/// </summary>
	private void BuyItemDradevo(BillingItemInfo buyItemInfo, IDX_STATE idxState)
	{
		MLog.Log("[Billing] BuyItem Start...");
        try
		{
			DradevoInAppManager.BuyItem(buyItemInfo.sku, buyItemInfo.myCardPoint, buyItemInfo.itemName, (string paymentKey, DradevoException exception) =>
			{
				if( exception == null)
				{
					MLog.Log("[Billing] BuyItem is = " + buyItemInfo.sku + ", " + buyItemInfo.myCardPoint + ", " + buyItemInfo.itemName + ", " + paymentKey);
					
					string URL_DRADEVO_BILL = DradevoInfoSettings.Instance.Server.bill;

					WebNetworkMgr.instance.SendGiveMeInAppItem(OnReceiveGiveMeInAppItem, URL_DRADEVO_BILL, paymentKey);
					SetState(idxState, STATE.SUCCESS);
				}
				else
				{
					int errorCode = exception.getErrorCode();
					string errorMessage = exception.getErrorMessage();

					// When the helper recognises the code, it has already set the state and shown
					// its own popup. Returning here avoids a second, generic popup.
					bool isProcessedError = ProcessDradevoExceptionErrorCode(idxState, errorCode, errorMessage, buyItemInfo);
					if (isProcessedError)
					{
						return;
					}

					MLog.Log("[Billing] BuyItem Error = " + buyItemInfo.sku);
					SetState(idxState, STATE.FAIL_ERROR_DRADEVO);

					if (idxState == IDX_STATE.BUY)
					{
						ShowMessage(string.Format("{0}\nBI:{1}({2})", StringManager.Instance().GetString("Billing_CANCELED"), (int)idxState, errorCode));
					}
				}
			});
		}
		catch (Exception e)
		{
			MLog.Log("[Billing] BuyItem Exception =" + e);
			SetState(idxState, STATE.FAIL_EXCEPTION);
			if (idxState == IDX_STATE.BUY)
			{
				ShowMessage(string.Format("{0}\nBI:{1}({2})", StringManager.Instance().GetString("Billing_CANCELED"), (int)idxState, BILLING_ERROR_CODE_EXCEPTION_BuyItem));
			}
		}
	}

	/// <summary>
	/// Makes no SDK call. It immediately sets FAIL_EXCEPTION, so the PRESENT flow in CoPresentItem
	/// always ends at this stage after the toast.
	/// </summary>
	private void PresentItemDradevo(BillingItemInfo presentItemInfo, IDX_STATE idxState)
	{
		MLog.Log("[Billing] PresentItem is " + presentItemInfo.sku + " to userKey:" + presentItemInfo.to_userKey);
		SetState(idxState, STATE.FAIL_EXCEPTION);
		PopupManager.ShowToast("Builling PresentItem is not avallable in Editor.", POPUP_common_popup_resize_toast.TYPE.COMMON);
		PopupManager.HideWaitLockPacket();
	}

	/// <summary>
	/// Returns true only after setting FAIL_ERROR_DRADEVO and showing a message itself. On false
	/// the caller applies its generic handling.
	/// </summary>
	private bool ProcessDradevoExceptionErrorCode(IDX_STATE idxState, int dradevoExceptionErrorCode, string dradevoExceptionErrorMessage, BillingItemInfo buyItemInfo)
	{
		// 구매 취소 시
		if (dradevoExceptionErrorCode == -3202)
		{
			SetState(idxState, STATE.FAIL_ERROR_DRADEVO);
			ShowMessage(StringManager.Instance().GetString("Billing_CANCELED"));
			// Also records a tracker log entry carrying the item name before the popup is
			// dismissed.
			WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(9999L, buyItemInfo.itemName, -1, -1, "none");

			return true;
		}
		
		// MyCard Error일때
		if ((-805 <= dradevoExceptionErrorCode) &&
			(dradevoExceptionErrorCode <= -801))
		{
			SetState(idxState, STATE.FAIL_ERROR_DRADEVO);
			ShowMessage(string.Format("MyCardError\n{0}", dradevoExceptionErrorMessage));

			return true;
		}
		
		// Treated like a cancellation: the same canceled text is shown, but no tracker log is
		// sent.
		if (dradevoExceptionErrorCode == 1)
		{
			SetState(idxState, STATE.FAIL_ERROR_DRADEVO);
			ShowMessage(StringManager.Instance().GetString("Billing_CANCELED"));

			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Asks the game server whether the mall item can be bought. The SDK purchase starts only when
	/// the reply reports success; otherwise a failure toast appears.
	/// </summary>
	public void BuyPackageItem(long mallSeq, string sku, int myCardPoint = 0, string itemName = "-")
	{
		WebNetworkMgr.instance.SendCheckAvailableInAppItem((ObveVik.PacketWrapper pw) =>
		{
			if (!pw._Success)
			{
				PopupManager.ShowToastID("ERROR_IAP_BUY_FAILED");
				return;
			}

			BuyItem(sku, myCardPoint, itemName);

		}, mallSeq);
	}

	/// <summary>
	/// An empty sku only logs and returns, with no popup. The item name has NGUI symbol markup
	/// stripped before it reaches the SDK.
	/// </summary>
	public void BuyItem(string sku, int myCardPoint = 0, string itemName = "-")
	{
		MLog.Log("BuyItem sku:" + sku);
		if (string.IsNullOrEmpty(sku) == true)
		{
			MLog.LogError("BuyItem - SKU is Empty");
			return;
		}

		BillingItemInfo buyItemInfo = new BillingItemInfo();
		buyItemInfo.sku = sku;
		buyItemInfo.myCardPoint = myCardPoint;
		buyItemInfo.itemName = NGUIText.StripSymbols(itemName);

		// The string form of StartCoroutine passes buyItemInfo as the single argument, and it
		// allows the coroutine to be stopped by name.
		StartCoroutine("CoBuyItem", buyItemInfo);
	}
		
	/// <summary>
	/// Runs three stages — StartSetup, QueryInventory and BuyItemDradevo — on the BUY slot. Each
	/// stage resets the slot to WAITING, calls the step, polls once per frame, then stops on either
	/// FAIL state.
	/// </summary>
	private IEnumerator CoBuyItem(BillingItemInfo buyItemInfo)
	{
		MLog.Log("[DradevoBillingController] CoBuyItem");

		// 다른 조이플 업무 진행 완료될 때 까지 Wait
		while(CanStartSetup() == false)
		{
			yield return null;
		}

		// Sent before the potentially long SDK interaction, like in the other flows.
		NetworkProcess.Instance().Send_CG_DELAYED_PINGPONG();
        
		// The real-name check runs before the wait lock appears. UI camera input stays disabled
		// until the SDK callback clears waitCheckChinaRealName, and it is re-enabled on both
		// outcomes.
		if (BuildSetting._isChina)
        {
            bool waitCheckChinaRealName = true;
            bool checkChinaRealName = false;

            GameGlobal.Instance().SetActiveUICameraInput(false);
            DradevoSessionManager.ShowChineseRealNameAuthUI((bool success, DradevoException exception) =>
            {
				if (success)
				{
                    waitCheckChinaRealName = false;
                    checkChinaRealName = true;
                }
				else
				{
					waitCheckChinaRealName = false;
					checkChinaRealName = false;
					if (exception != null)
					{
						MLog.Log("ShowChineseRealNameAuthUI errorCode: " + exception.getErrorCode() + " msg: " + exception.getErrorMessage());
					}

				}
			});

			while (waitCheckChinaRealName)
			{
				yield return null;
			}

			GameGlobal.Instance().SetActiveUICameraInput(true);

			// A failed or cancelled check ends the purchase with a toast. No billing state was
			// set, so no slot is left busy.
			if (!checkChinaRealName)
			{
				PopupManager.ShowToastID("error_china_real_name");
				yield break;
			}
        }

		PopupManager.ShowWaitLockPacket();
		
		#region 1. StartSetup
		// WAITING also makes CanStartSetup hold back other tasks. The intermediate success states
		// reached between stages keep them blocked too.
		SetState(IDX_STATE.BUY, STATE.WAITING);
		StartSetup(IDX_STATE.BUY);
		while (GetState(IDX_STATE.BUY) == STATE.WAITING)
		{
			yield return null;
		}

		// Only the FAIL states are checked, so STARTSETUP_SUCCESS falls through to the next stage.
		if (GetState(IDX_STATE.BUY) == STATE.FAIL_ERROR_DRADEVO)
		{
			PopupManager.HideWaitLockPacket();
			yield break;
		}
		
		if (GetState(IDX_STATE.BUY) == STATE.FAIL_EXCEPTION)
		{
			PopupManager.HideWaitLockPacket();
			yield break;
		}
		#endregion
		
		#region 2. QueryInventory
		SetState(IDX_STATE.BUY, STATE.WAITING);
		QueryInventory(buyItemInfo.sku, IDX_STATE.BUY);
		while (GetState(IDX_STATE.BUY) == STATE.WAITING)
		{
			yield return null;
		}

		if (GetState(IDX_STATE.BUY) == STATE.FAIL_ERROR_DRADEVO)
		{
			PopupManager.HideWaitLockPacket();
			yield break;
		}
		
		if (GetState(IDX_STATE.BUY) == STATE.FAIL_EXCEPTION)
		{
			PopupManager.HideWaitLockPacket();
			yield break;
		}
		#endregion
		
		#region 3. BuyItem
		// After BuyItemDradevo the slot ends at SUCCESS or a FAIL state. Both are idle, so other
		// queued tasks can proceed.
		SetState(IDX_STATE.BUY, STATE.WAITING);
		BuyItemDradevo(buyItemInfo, IDX_STATE.BUY);
		while (GetState(IDX_STATE.BUY) == STATE.WAITING)
		{
			yield return null;
		}

		if (GetState(IDX_STATE.BUY) == STATE.FAIL_ERROR_DRADEVO)
		{
			PopupManager.HideWaitLockPacket();
			yield break;
		}
		
		if (GetState(IDX_STATE.BUY) == STATE.FAIL_EXCEPTION)
		{
			PopupManager.HideWaitLockPacket();
			yield break;
		}
		#endregion
	}

	/// <summary>
	/// Rejects an empty sku or a non-positive recipient key with a log only.
	/// </summary>
	public void PresentItem(long toUserKey, string sku, int myCardPoint = 0, string itemName = "-")
	{
		MLog.Log(string.Format("PresentItem toUserKey:{0}, sku:{1}", toUserKey, sku));

		if (string.IsNullOrEmpty(sku) == true)
		{
			MLog.LogError("PresentItem - SKU is Empty");
			return;
		}

		if (toUserKey <= 0)
		{
			MLog.LogError("PresentItem - toUserKey is Invalid:" + toUserKey);
			return;
		}

		BillingItemInfo presentItemInfo = new BillingItemInfo();
		presentItemInfo.sku = sku;
		presentItemInfo.myCardPoint = myCardPoint;
		presentItemInfo.itemName = NGUIText.StripSymbols(itemName);
		presentItemInfo.to_userKey = toUserKey;

		// Passes the IEnumerator directly, so unlike the BUY and REDEEM flows this coroutine
		// cannot be stopped by name.
		StartCoroutine(CoPresentItem(presentItemInfo));
	}

	/// <summary>
	/// Same staged pattern as CoBuyItem, on the PRESENT slot and without the real-name check.
	/// StartSetup and QueryInventory show no popups for this slot.
	/// </summary>
	private IEnumerator CoPresentItem(BillingItemInfo presentItemInfo)
	{
		MLog.Log("[DradevoBillingController] CoPresentItem");

		// 다른 조이플 업무 진행 완료될 때 까지 Wait
		while (CanStartSetup() == false)
		{
			yield return null;
		}

		// Here the wait lock is shown before the ping. Every early exit below hides it again.
		PopupManager.ShowWaitLockPacket();

		// AFK gag
		NetworkProcess.Instance().Send_CG_DELAYED_PINGPONG();

		#region 1. StartSetup
		SetState(IDX_STATE.PRESENT, STATE.WAITING);
		StartSetup(IDX_STATE.PRESENT);
		while (GetState(IDX_STATE.PRESENT) == STATE.WAITING)
		{
			yield return null;
		}

		if (GetState(IDX_STATE.PRESENT) == STATE.FAIL_ERROR_DRADEVO)
		{
			PopupManager.HideWaitLockPacket();
			yield break;
		}

		if (GetState(IDX_STATE.PRESENT) == STATE.FAIL_EXCEPTION)
		{
			PopupManager.HideWaitLockPacket();
			yield break;
		}
		#endregion

		#region 2. QueryInventory
		SetState(IDX_STATE.PRESENT, STATE.WAITING);
		QueryInventory(presentItemInfo.sku, IDX_STATE.PRESENT);
		while (GetState(IDX_STATE.PRESENT) == STATE.WAITING)
		{
			yield return null;
		}

		if (GetState(IDX_STATE.PRESENT) == STATE.FAIL_ERROR_DRADEVO)
		{
			PopupManager.HideWaitLockPacket();
			yield break;
		}

		if (GetState(IDX_STATE.PRESENT) == STATE.FAIL_EXCEPTION)
		{
			PopupManager.HideWaitLockPacket();
			yield break;
		}
		#endregion

		#region 3. PresentItem
		SetState(IDX_STATE.PRESENT, STATE.WAITING);
		PresentItemDradevo(presentItemInfo, IDX_STATE.PRESENT);
		while (GetState(IDX_STATE.PRESENT) == STATE.WAITING)
		{
			yield return null;
		}

		if (GetState(IDX_STATE.PRESENT) == STATE.FAIL_ERROR_DRADEVO)
		{
			PopupManager.HideWaitLockPacket();
			yield break;
		}

		if (GetState(IDX_STATE.PRESENT) == STATE.FAIL_EXCEPTION)
		{
			PopupManager.HideWaitLockPacket();
			yield break;
		}
		#endregion
	}
		
	public void RequestRedeemItem(long userKey)
	{
		MLog.Log("RequestRedeemItem userKey:" + userKey);
		StartCoroutine("CoRequestRedeemItem", userKey);
	}

	/// <summary>
	/// Yields one frame first and calls no StartSetup. The REDEEM slot stays WAITING, blocking
	/// other tasks through CanStartSetup, until the promotion callback or the catch block moves it.
	/// </summary>
	private IEnumerator CoRequestRedeemItem(long userKey)
	{
		yield return null;

		MLog.Log("[DradevoBillingController] CoRequestRedeemItem");
		
		// dradevo 설정 체크 완료 후 업무 진행
		while (CanStartSetup() == false)
		{
			yield return null;
		}
		
		SetState(IDX_STATE.REDEEM, STATE.WAITING);
		
		try
		{
			MLog.Log("CoRequestRedeemItem:DradevoInAppManager.GetPromotionItem userKey:" + userKey);
			DradevoInAppManager.GetPromotionItem(userKey.ToString(), (string paymentKey, DradevoException exception) =>
			{
				if( exception == null)
				{
					MLog.Log("[Billing] GetPromotionItem payment key:" + paymentKey);
					// The slot is freed before the server request. The wait lock is not shown by
					// this flow, and the server reply goes to OnReceiveGiveMeInAppItem.
					SetState(IDX_STATE.REDEEM, STATE.SUCCESS);
					string URL_DRADEVO_BILL = DradevoInfoSettings.Instance.Server.bill;

					WebNetworkMgr.instance.SendGiveMeInAppItem(OnReceiveGiveMeInAppItem, URL_DRADEVO_BILL, paymentKey);
				}
				else
				{
					MLog.Log("[Billing] GetPromotionItem Error = " + exception.ToString());
					SetState(IDX_STATE.REDEEM, STATE.FAIL_ERROR_DRADEVO);
				}
			});
		}
		catch( Exception e)
		{
			MLog.Log("[Billing] GetPromotionItem Exception =" + e);
			SetState(IDX_STATE.REDEEM, STATE.FAIL_EXCEPTION);
		}
	}

	/// <summary>
	/// Static and overwritten by each RestoreItem call, so only the latest caller is notified.
	/// </summary>
	private static CallbackRestore iCallbackRestore;
	public delegate void CallbackRestore();
	
	/// <summary>
	/// The wait lock is shown here, before the coroutine waits its turn. Every path of
	/// RestoreItemCo ends by calling the stored callback.
	/// </summary>
	public void RestoreItem(CallbackRestore callback)
	{
		iCallbackRestore = callback;
		
		PopupManager.ShowWaitLockPacket();
		// AFK gag
		NetworkProcess.Instance().Send_CG_DELAYED_PINGPONG();

		StartCoroutine("RestoreItemCo");
	}

	private IEnumerator RestoreItemCo()
	{
		MLog.Log("[DradevoBillingController] RestoreItemCo");
		
		// dradevo 설정 체크 완료 후 업무 진행
		while (CanStartSetup() == false)
		{
			yield return null;
		}

		SetState(IDX_STATE.RESTORE, STATE.WAITING);
		StartSetup(IDX_STATE.RESTORE);
		
		while (GetState(IDX_STATE.RESTORE) == STATE.WAITING)
		{
			yield return null;
		}
		
		// Any result other than STARTSETUP_SUCCESS ends the restore, and the caller is still
		// notified.
		if (GetState(IDX_STATE.RESTORE) != STATE.STARTSETUP_SUCCESS)
		{
			PopupManager.HideWaitLockPacket();
			if (iCallbackRestore != null)
			{
				iCallbackRestore();
			}
			yield break;
		}

		// Waits one frame between the setup callback and the restore call.
		yield return null;

		try
		{
			DradevoInAppManager.RestoreItems((List<string> paymentKeys, DradevoException exception) =>
			{
				if( exception == null)
				{
					MLog.Log("[Billing] restore payment key Count = " + paymentKeys.Count);
					SetState(IDX_STATE.RESTORE, STATE.SUCCESS);
					// With keys present, each key is sent to the server separately and the wait
					// lock is left for the server replies to hide. With none, the lock is hidden
					// here.
					if( paymentKeys.Count > 0)
					{
						foreach( object o in paymentKeys)
						{
							MLog.Log("[Billing] restore payment key = " + o);
							string URL_DRADEVO_BILL = DradevoInfoSettings.Instance.Server.bill;
		
							WebNetworkMgr.instance.SendGiveMeInAppItem(OnReceiveGiveMeInAppItem, URL_DRADEVO_BILL, o.ToString());
						}
						if (iCallbackRestore != null)
						{
							iCallbackRestore();
						}
					}
					else
					{
						PopupManager.HideWaitLockPacket();

						if (iCallbackRestore != null)
						{
							iCallbackRestore();
						}
					}
				}
				else
				{
					PopupManager.HideWaitLockPacket();
					SetState(IDX_STATE.RESTORE, STATE.FAIL_ERROR_DRADEVO);
					MLog.Log("[Billing] Restore Error = " + exception.ToString());
					
					if (iCallbackRestore != null)
					{
						iCallbackRestore();
					}
				}
			});
		}
		catch( Exception e)
		{
			MLog.Log("[Billing] Restore Exception =" + e);
			PopupManager.HideWaitLockPacket();
			SetState(IDX_STATE.RESTORE, STATE.FAIL_EXCEPTION);
			
			if (iCallbackRestore != null)
			{
				iCallbackRestore();
			}
		}
	}

	/// <summary>
	/// Shared reply handler for the buy, redeem and restore flows. It always hides the wait lock
	/// first.
	/// </summary>
	private void OnReceiveGiveMeInAppItem(ObveVik.PacketWrapper packetWrapper)
	{
		PopupManager.HideWaitLockPacket();

		ObveVik.Packet.PacketReceiveGiveMeInAppItem receivePacket = packetWrapper._ReceivePacket as ObveVik.Packet.PacketReceiveGiveMeInAppItem;
		// A result of 0 means the item was granted. Any other value shows a message and returns
		// before the follow-up requests.
		if (receivePacket.result != 0)
		{
			switch ((ObveVik.Packet.ResultType)receivePacket.result)
			{
				case ObveVik.Packet.ResultType.ALREADY_GIVEN_INAPP_ITEM:		// 검색된 상품이 이미 넣어진 상품
					{
						ShowMessage(StringManager.Instance().GetString("ALREADY_GIVEN_INAPP_ITEM"));
					}
					break;
				case ObveVik.Packet.ResultType.MONTHLY_GEM_ALREADY_BOUGHT:	// 이미 구매한 월정액
					{
						PopupManager.ShowToast(StringManager.Instance().GetString("MONTHLY_GEM_ALREADY_BOUGHT"), POPUP_common_popup_resize_toast.TYPE.COMMON);
					}
					break;
				default:
					{
						// 아이템 지급 서버 에러(-1 ~ -109)
						if (receivePacket.dradevoErrorCode <= -1 &&
							receivePacket.dradevoErrorCode >= -109)
						{
							ShowMessage(StringManager.Instance().GetSpecialString("BILLING_ERROR_MESSAGE", string.Format("JE:{0}", receivePacket.dradevoErrorCode)));
						}
						// 영수증 정보 없음(-110)
						else if (receivePacket.dradevoErrorCode == -110)
						{
							ShowMessage(StringManager.Instance().GetString("BILLING_NOT_EXISTS_RECEIPT"));
						}
						// 이미 결제 로그가 존재함(-111)
						else if(receivePacket.dradevoErrorCode == -111)
						{
							ShowMessage(StringManager.Instance().GetString("BILLING_EXISTS_PAYMENT_LOG"));
						}
						// 그 외 에러
						else
						{
							// With dradevoErrorCode -200 and result 5, the detail text is
							// "JE:-200/WE:5".
							ShowMessage(StringManager.Instance().GetSpecialString("BILLING_ERROR_MESSAGE",
                            	string.Format("JE:{0}/WE:{1}", receivePacket.dradevoErrorCode, receivePacket.result)));
						}
					}
					break;
			}
			return;
		}

		// 빌링 메일 리스트 초기 조회
		NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
		
		// The payment key is read back from the request packet, because the reply is not read for
		// it here.
		var purchasePacket = (ObveVik.Packet.PacketSendGiveMeInAppItem)packetWrapper._SendPacket;
		GODPluginHelper.SendPurchaseEventBoth(receivePacket.priceDollar, purchasePacket.paymentKey, receivePacket.product_id);

		// Handles the reply's special cases before the IAP info and billing info are refreshed.
		ProcessSpecificType(receivePacket);

		// iap 결제 정보 성공 재전송
		NetworkProcess.Instance().Send_CG_UPDATE_IAP_INFO();

		// 빌링 정보 조회
		NetworkProcess.Instance().SendGetWebUserBillingInfo();
	}

	/// <summary>
	/// Three branches. A promotion character shows a gacha result popup plus a success popup.
	/// Processed mall data updates mall info and shows success only when isSuccess is set. Anything
	/// else shows the plain success message.
	/// </summary>
	private void ProcessSpecificType(ObveVik.Packet.PacketReceiveGiveMeInAppItem packet)
	{
		if (packet.specificType == ObveVik.Packet.PacketReceiveGiveMeInAppItem.SPECIFIC_TYPE.PROMOTION_CHARACTER)
		{
			// Set before the character list is requested again.
			GameGlobal.Instance().Inventory._IsPromotionCharacterBuyState = true;
			
			// 캐릭터 인벤토리 리스트 재조회
			NetworkProcess.Instance().Send_CG_USER_ITEM_CHARACTER_LIST();

			if (packet.promoCharData != null)
			{
				List<Character> characterList = new List<Character>();
				Character character = Character.Create(new USER_ITEM_CHARACTER
				{
					seq = packet.promoCharData.createdSeq,
					iteminfo_char_ID = packet.promoCharData.charItemInfoID,
					grade = packet.promoCharData.charGrade
				}, true);
				characterList.Add(character);

				POPUP_common_gacha_result.ARG arg = new POPUP_common_gacha_result.ARG();
				// Fixed movie, with the single-character result type, for the one promoted
				// character.
				arg._MovieName = "char_gacha_1_2.mp4";
				arg._lstCharacter = characterList;
				arg._Type = POPUP_common_gacha_result.TYPE.CHARACTER_ONE;
				PopupInfo popupInfo = new PopupInfo { popupType = PopupManager.POPUPTYPE.COMMON_GACHA_RESULT, arg = arg };
				PopupManager.ShowPopupEx(popupInfo);
				
				PopupInfo successPopupInfo = new PopupInfo { popupType = PopupManager.POPUPTYPE.OK, message = StringManager.Instance().GetString("CHARCTER_BILLING_SUCCESS"), };
				PopupManager.ShowPopupEx(successPopupInfo);
			}
		}
		else if (packet.mallData != null && packet.mallData.isMallDataProcess)
		{
			// 결제 성공 시
			if (packet.mallData.isSuccess)
			{
				// 결제 성공 후 처리된 사항 업데이트
				if (packet.mallData.resultUserMallInfo != null)
				{
					// Only non-null mall info is applied. A processed but unsuccessful mall result
					// shows no message.
					GameGlobal.Instance().AllMall.UpdateUserMallInfo(packet.mallData.resultUserMallInfo);
				}
				ShowMessage(StringManager.Instance().GetString("BILLING_SUCCESS"));
			}
		}
		else
		{
			ShowMessage(StringManager.Instance().GetString("BILLING_SUCCESS"));
		}
	}

	/// <summary>
	/// Hides the wait lock before showing a locked OK popup. Every error path that calls this
	/// therefore also clears the lock.
	/// </summary>
	private void ShowMessage(string msg)
	{
		PopupManager.HideWaitLockPacket();
		PopupInfo popupInfo = new PopupInfo { isLock = true, popupType = PopupManager.POPUPTYPE.OK, message = msg, };
		PopupManager.ShowPopupEx(popupInfo);
	}

	/// <summary>
	/// 조이플 업무영역 중 StartSetup 시작 할 수 있는 조건을 체크합니다.
	/// </summary>
	private bool CanStartSetup()
	{
		// Any busy slot blocks every task. For example, GETINVENTORY at STARTSETUP_SUCCESS holds a
		// BUY coroutine until the inventory query finishes.
		for(int i = 0; i < _state.Length; i++)
		{
			// 다른 조이플 업무가 진행 중일때는 대기
			if (_state[i] == STATE.WAITING ||
				_state[i] == STATE.QUERY_INVENTORY_SUCCESS ||
				_state[i] == STATE.STARTSETUP_SUCCESS)
			{
				MLog.Log(string.Format("[CanStartSetup] IDX_STATE: {0} STATE: {1}", (IDX_STATE)i, _state[i]));
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// One listener per slot. Setting it again replaces the previous one, and passing null removes
	/// it.
	/// </summary>
	public void SetStateChageCb(Action<STATE> cb, IDX_STATE idxState)
	{
		int idx = (int)idxState;
		_cbStateChange[idx] = cb;
	}

	/// <summary>
	/// The listener runs synchronously inside whatever SDK callback or coroutine changed the state.
	/// </summary>
	private void SetState(IDX_STATE idxState, STATE state)
	{
		int idx = (int)idxState;

		MLog.Log("DradevoBillingController " + idxState + " => SetState : " + state);
		_state[idx] = state;

		if( _cbStateChange[idx] != null)
		{
			_cbStateChange[idx](state);
		}
	}

	private STATE GetState(IDX_STATE idxState)
	{
		int idx = (int)idxState;
		return _state[idx];
	}

	/// <summary>
	/// 프로모션 코드에 등록된 인앱 상품 등록 요청
	/// </summary>
	public void SetPromotionItems()
	{
		// Builds a space-separated copy for the log only. For ["A","B"] it gives "A B ".
		string strTemp = string.Empty;
		foreach (var temp in _lstPromoCode)
		{
			strTemp += temp;
			strTemp += " ";
		}

		MLog.Log("SetPromotionItems :" + strTemp);

		// The China market skips registration, but the codes are still logged.
		if (DradevoSettings.GetMarketType() == DradevoSettings.MarketType.CHINA)
		{
			return;
		}

		DradevoInAppManager.SetPromotionItems(_lstPromoCode);
	}

	/// <summary>
	/// 프로모션 코드 얻기. Callback 필요 Login 후에만 유효함
	/// </summary>
	public void GetPromoCode(Action callback)
	{
		// In the China market the callback runs immediately without a request. Elsewhere it runs
		// after the response whether it succeeded or not.
		if( DradevoSettings.GetMarketType() == DradevoSettings.MarketType.CHINA)
		{
			callback();
			return;
		}

		GetPromoCode( (success, exception) =>
			{
				callback();
			});
	}
	
	// 프로모션 코드 얻기 
	private void GetPromoCode(Action<bool, DradevoException> callback)
	{
		MLog.Log( "GetPromoCode");
		// The bill server address is concatenated into the format string, and then the client
		// secret fills {0}.
		string url = string.Format(DradevoInfoSettings.Instance.Server.bill + "/pay/promo/products?client_secret={0}", DradevoInfoSettings.ClientSecretKey);

		WebNetworkMgr.instance.SendGetDradevo(new REQUEST_DESC(DRADEVO_CATEGORY.PROMOCODE, 0, callback), url);
	}

	/// <summary>
	/// The list is cleared first, so a failed or China response leaves no promotion codes.
	/// </summary>
	public void ResponsePromoCode(REQUEST_DESC requestDesc, JSONNode root)
	{
		_lstPromoCode.Clear();
		if (BuildSetting._isChina)
        {
			requestDesc.functionCallback(true, null);
			return;
        }

		try
		{
			JSONNode jsonResult = root["jsonResult"];
			// A non-zero status is treated as success, and the product names are read from
			// result.products.
			if( jsonResult["status"].AsInt != 0)
			{
				JSONArray jsonArray = jsonResult["result"]["products"].AsArray;
				foreach( JSONNode node in jsonArray)
				{
					// node.ToString() returns the JSON form with quotes, for example
					// "\"promo_a\"". Removing the quotes stores promo_a.
					string strPromoCode = node.ToString();
					strPromoCode = strPromoCode.Replace("\"", string.Empty);
					_lstPromoCode.Add(strPromoCode);
				}

				requestDesc.functionCallback(true, null);
			}
			else
			{
				requestDesc.functionCallback(false, new DradevoException(jsonResult["error"].ToString()));
			}
		}
		catch (Exception e)
		{
			MLog.Log("ResponsePromoCode Exception:" + e);
			// Builds an error JSON with status 0 so the DradevoException carries the client error
			// code and the exception text.
			string strExceptionError = "{\"status\":0, \"error\":{\"errorCode\": "+ CLIENT_DEVELOPER_ERROR_CODE.DradevoBillingController_Exception_ResponsePromoCode+", \"errorType\":\"" + e + "\"}}";
			requestDesc.functionCallback(false, new DradevoException(strExceptionError));
		}
	}

	/// <summary>
	/// SDK inventory items cached for GetIapPackageCurrency. It is cleared at the start of each
	/// GetBillingInventoryInfo call.
	/// </summary>
	private List<DradevoInAppItem> _inAppItemList = new List<DradevoInAppItem>();
	public void GetBillingInventoryInfo()
    {
		_inAppItemList.Clear();
		StartCoroutine("CoGetBillingInventoryInfo");
    }

	private IEnumerator CoGetBillingInventoryInfo()
	{
		// Returns without touching the GETINVENTORY slot when no package or pricing data is
		// loaded.
		if (DataManager.instance.iapPackageMap.Count <= 0)
		{
			yield break;
		}

		if (DataManager.instance._mapSubDollarPricingInfo.Count == 0)
		{
			yield break;
		}

		List<string> skusList = new List<string>();
		Dictionary<int, IAP_PACKAGE_INFO>.Enumerator itor = DataManager.instance.iapPackageMap.GetEnumerator();
		while (itor.MoveNext())
		{
			IAP_PACKAGE_INFO packageInfo = itor.Current.Value;
			// Packages whose Google product id is "-1" are left out of the query.
			if (packageInfo.productID_Google != "-1")
			{
				skusList.Add(packageInfo.productID_Google);
			}
		}
		if (skusList.Count <= 0)
		{
			yield break;
		}

		Welmeza.LocalUser localUser = DradevoUser.Instance.LocalUser;
		if (localUser == null)
		{
			MLog.Log("[GetBillingInventoryInfo] localUser is Null");
			yield break;
		}
		string userKey = localUser.userKey.ToString();
		MLog.Log("[GetBillingInventoryInfo] user Key = " + userKey);

		while (CanStartSetup() == false)
		{
			yield return null;
		}
		try
		{
			PopupManager.ShowWaitLockPacket();
			SetState(IDX_STATE.GETINVENTORY, STATE.WAITING);

			// Setup and query are nested callbacks rather than polled stages. The slot moves from
			// WAITING to STARTSETUP_SUCCESS to SUCCESS, or to a FAIL state, and stays busy until
			// the query answers.
			DradevoInAppManager.StartSetup(userKey, (bool success, DradevoException exception) =>
			{
				if (success == true)
				{
					MLog.Log("[GetBillingInventoryInfo] Success Start Billing Service");
					SetState(IDX_STATE.GETINVENTORY, STATE.STARTSETUP_SUCCESS);

					try
					{
						MLog.Log("[GetBillingInventoryInfo] QueryInventory: " + skusList.Count);
						DradevoInAppManager.QueryInventory(skusList, (DradevoInventory dradevoInventory, DradevoException dradevoInventoryexception) =>
						{
							PopupManager.HideWaitLockPacket();
							// The slot becomes SUCCESS even when the query reports an exception,
							// which is only logged. Items are collected only when an inventory
							// object is returned.
							SetState(IDX_STATE.GETINVENTORY, STATE.SUCCESS);
							
							if (dradevoInventoryexception != null)
							{
								MLog.Log("[GetBillingInventoryInfo] QueryInventory Error = " + dradevoInventoryexception.getErrorMessage());
							}

							if (dradevoInventory != null)
							{
								MLog.Log("[GetBillingInventoryInfo] Success Query Inventory: " + dradevoInventory.getInventory().Count);
								List<DradevoInAppItem> inAppItemList = dradevoInventory.getInventory();
								if (inAppItemList != null)
								{
									for(int i = 0; i < inAppItemList.Count; i++)
                                    {
										if (inAppItemList[i] != null)
										{
											MLog.Log("[GetBillingInventoryInfo] GetBillingInventoryInfo DradevoInAppItem = " + inAppItemList[i].productId + " currency: " + inAppItemList[i].currency);
											_inAppItemList.Add(inAppItemList[i]);
										}
									}
								}
							}
						});
					}
					catch (Exception e)
					{
						PopupManager.HideWaitLockPacket();
						SetState(IDX_STATE.GETINVENTORY, STATE.FAIL_EXCEPTION);
						MLog.Log("[GetBillingInventoryInfo] QueryInventory Exception =" + e);
					}
				}
				else
				{
					PopupManager.HideWaitLockPacket();
					SetState(IDX_STATE.GETINVENTORY, STATE.FAIL_ERROR_DRADEVO);
					if (exception != null)
					{
						MLog.Log("[GetBillingInventoryInfo] GetBillingInventoryInfo Error = " + exception.getErrorMessage());
					}
				}
			});
		}
		catch (Exception e)
		{
			PopupManager.HideWaitLockPacket();
			SetState(IDX_STATE.GETINVENTORY, STATE.FAIL_EXCEPTION);
			MLog.Log("[GetBillingInventoryInfo] StartSetup Exception =" + e);
		}
	}


	/// <summary>
	/// The lowercased product id is compared with packageName as given, so packageName must be
	/// lowercase to match. For example, "gem_100" matches "com.x.Gem_100" and returns its currency
	/// in lower case. With no cached items, or no match, the result is empty.
	/// </summary>
	public string GetIapPackageCurrency(string packageName)
    {
		if (_inAppItemList.Count <= 0)
        {
			return string.Empty;
        }


		if (_inAppItemList.Exists(x => x.productId.ToLower().Contains(packageName) == true))
        {
			DradevoInAppItem item = _inAppItemList.Find(x => x.productId.ToLower().Contains(packageName) == true);
			return item.currency.ToLower();
		}
		return string.Empty;
    }
}
