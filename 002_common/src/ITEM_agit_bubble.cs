/*
 * Shows a text bubble that hides itself two seconds after each message.
 */
using System.Collections;
using UnityEngine;

public class ITEM_agit_bubble : MonoBehaviour
{
	private bool _initComponent;
	private UILabel _lbl;

	private void InitComponent()
	{
		this._lbl = util.GetComponent<UILabel>(this.gameObject, "txt");
	}

	public void Initialize()
	{
		if(!this._initComponent)
		{
			this.InitComponent();
			this._initComponent = true;
		}
	}

	public void ShowBubble(string msg)
	{
		// Deactivating stops any coroutine running on this object, so a new message restarts the
		// two-second timer.
		this.gameObject.SetActive(false);
		this.gameObject.SetActive(true);
		util.StartSingleCoroutine(this, this.Co_ShowBubble(msg));
	}

	public IEnumerator Co_ShowBubble(string msg)
	{
		this._lbl.text = msg;
		yield return new WaitForSeconds(2f);
		this.gameObject.SetActive(false);
		yield break;
	}
}
