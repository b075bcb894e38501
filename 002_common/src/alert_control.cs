/*
 * Shows, hides and caches alert popups under the UI's "alert_mount" node, with at most one current
 * alert in each of the two slots of _curAlerts. Init must run first: it finds the mount under the
 * main UI root and stores the name of the child that shown popups follow. On loads the prefab
 * "Prefab/<name>" the first time, caches it by name, and only reactivates it after that. Show and
 * Off play the in and out animations as coroutines on this component. The shared-status sender
 * skips a status equal to the last one sent until the record is cleared.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class alert_control : MonoBehaviour
{
	private GameObject		_uiAlertMount;
	private ingame_main		_main			= null;
	private string			_mountName		= null;

	private GameObject[]	_curAlerts		= new GameObject[2];	// 0 : 픽시 알림, 1 : 아이템알림(3안에서는 커스킬알림도 포함시킴)
	
	/// <summary>
	/// Entries are never removed here, so each alert name is instantiated at most once per control
	/// and reused afterwards.
	/// </summary>
	private Dictionary<string, GameObject>			_alertMap	= new Dictionary<string, GameObject>();


	/// <summary> 동일한 문구는 1초당 단 한번만 보내지도록 방어하기 위한 임시 기록 </summary>
	private string			_prevSharedStatus	= string.Empty;

	public GameObject[] CurAlerts { get { return _curAlerts; } }

	// Slots of _curAlerts: the movable toll alerts of a block use the second slot.
	public enum AlertType
	{
		AT_MOVABLE_TOLLS = 1,
	}
	
	public void Init(ingame_main main, string mountName)
	{
		_main = main;
		_mountName = mountName;
		_uiAlertMount = util.FindChildRecursive(_main.GetUIRoot().transform, "alert_mount", false).gameObject;
		// Both slots start empty, so the first On for a slot never hides or returns a stale alert.
		_curAlerts[0] = _curAlerts[1] = null;
	}

	public GameObject GetAlert(string name)
	{
		if ( _alertMap.ContainsKey(name) == false )
			return null;

		return _alertMap[name];
	}

	public GameObject OnShowAlert(string name, float second, int alertIdx = 0)
	{
		// A coroutine cannot be started on an inactive GameObject, so an inactive control returns
		// null before showing anything.
		if( gameObject.activeSelf == false )
			return null;

		GameObject alert = OnShowAlert(name, alertIdx);
		if (alert != null)
		{
			// The timed hide runs as a coroutine on this control, not on the alert itself.
			StartCoroutine(alert.GetComponent<alert_component>().SetDeactive(second));
			return alert;
		}
		return null;
	}

	public GameObject OnShowAlert(string name, int alertIdx = 0)
	{
		// Popups follow the child named at Init, not this object's own transform.
		Transform popupPos = util.FindChildRecursive(gameObject.transform, _mountName);

		return On(popupPos.gameObject, name, alertIdx, false);
	}

	public GameObject OnShowItemAlert(string name, int alertIdx = 0)
	{
		Transform popupPos = util.FindChildRecursive(gameObject.transform, _mountName);
		
		return On(popupPos.gameObject, name, alertIdx, true);
	}	

	/// <summary>
	/// Item alerts play in and then out, and hide themselves. Other alerts play in, then loop
	/// "ingame_alert_ing" if that clip exists, and stay visible until Off.
	/// </summary>
	IEnumerator Show(GameObject goAllert, bool isItemAlert)
	{
		if(isItemAlert)
		{
			yield return StartCoroutine(util.WaitAnimation(goAllert.GetComponent<Animation>(), "ingame_item_in"));
			yield return StartCoroutine(util.WaitAnimation(goAllert.GetComponent<Animation>(), "ingame_item_out"));
			goAllert.SetActive(false);
		}
		else
		{
			yield return StartCoroutine(util.WaitAnimation(goAllert.GetComponent<Animation>(), "ingame_alert_in"));
			if((goAllert.GetComponent<Animation>() != null) && (goAllert.GetComponent<Animation>().GetClip("ingame_alert_ing") != null))
				goAllert.GetComponent<Animation>().Play("ingame_alert_ing");
		}
	}

	GameObject On(GameObject popupPos, string name, int alertIdx = 0, bool isItemAlert = false)
	{
		// If the slot already shows an alert with this name, it is returned without restarting its
		// animation. If the name differs, the old alert is hidden to free the slot.
		if(_curAlerts[alertIdx] != null)
		{
			if(_curAlerts[alertIdx].activeSelf)
			{
				if(_curAlerts[alertIdx].name == name)
				{
					return _curAlerts[alertIdx];
				}
				else
				{
					_curAlerts[alertIdx].SetActive(false);
				}
			}
		}

		if(_alertMap.ContainsKey(name))
		{
			_curAlerts[alertIdx] = _alertMap[name];
			_curAlerts[alertIdx].SetActive(true);
		}
		else
		{
			// For example, the name "X" loads "Prefab/X".
			string path = "Prefab/" + name;
			_curAlerts[alertIdx] = NGUITools.AddChild(_uiAlertMount, ResourceManager.Load<GameObject>(path));
			if(_curAlerts[alertIdx] == null)
			{
				return null;
			}

			_curAlerts[alertIdx].AddComponent<alert_component>();
			// The object is named after its cache key, so the same-name check above and name
			// matches elsewhere compare against the requested name.
			_curAlerts[alertIdx].name = name;
			_alertMap.Add(name, _curAlerts[alertIdx]);

			// 아이템 알림은 System Alert 에도 이 함수를 사용하고, System 은 Slot Index 값이 0 이므로 문제 없다.
			GamePlayer p = gameObject.GetComponent<GamePlayer>();
			if(p != null)
			{
				UIWidget[] wList = _curAlerts[alertIdx].GetComponentsInChildren<UIWidget>(true);
				foreach(UIWidget w in wList)
				{
					// This runs only when the alert is first created. For example, SlotIndex 2
					// raises every widget's depth by 20, so different players' alerts draw at
					// separate depths.
					w.depth += (p.SlotIndex * 10);
				}
			}

		}
		// The trace target is set again on every show, so a cached alert follows the current
		// mount.
		_curAlerts[alertIdx].GetComponent<alert_component>().SetTrace(popupPos);

		StartCoroutine(Show(_curAlerts[alertIdx], isItemAlert));

		return _curAlerts[alertIdx];
	}

	/// <summary>
	/// Plays the out animation unless immediately is set. A null or already hidden alert is left
	/// alone.
	/// </summary>
	IEnumerator Off(GameObject goAllert, bool immediately = false) 
	{
		if(goAllert != null && goAllert.activeSelf)
		{
			if (immediately == false)
			{
				yield return StartCoroutine(util.WaitAnimation(goAllert.GetComponent<Animation>(), "ingame_alert_out"));
			}
			goAllert.SetActive(false);	
		}
	}

		
	public void Off(string name)
	{
		if ( _alertMap.ContainsKey(name) == false )
			return;
		
		GameObject alert = _alertMap[name];
		// When this control is inactive, no coroutine can run, so the alert is hidden at once
		// without its out animation.
		if (gameObject.activeSelf)
			StartCoroutine(Off(alert));
		else
			alert.SetActive(false);
	}

	public void OffCurrentAlert(int alertIdx = 0, bool immediately = false)
	{
		StartCoroutine(Off(_curAlerts[alertIdx], immediately));
		// The slot is emptied right away, while the out animation may still be playing, so the
		// next On treats the slot as free.
		_curAlerts[alertIdx] = null;
	}



	public void SendOnceInTurn_CG_SHARED_STATUS(string status)
	{
		// Only the most recent status is remembered, so alternating between two statuses sends
		// every one of them.
		if (_prevSharedStatus == status)
			return;

		_prevSharedStatus = status;


		P_CG_SHARED_STATUS p		= new P_CG_SHARED_STATUS();	
		byte[]				data	= Utility.StringToByte(status, -1, -1);

		// The encoded bytes go into the start of the packet's fixed status buffer, with the count
		// taken from the encoded data.
		Buffer.BlockCopy(data, 0, p.status, 0, data.Length);

		NetworkManager.Instance.Post_Send(p);
	}

	public void ClearRecord_CG_SHARED_STATUS()
	{
		// After this reset, the next status is sent even if it matches the one sent before.
		_prevSharedStatus = string.Empty;
	}
}
