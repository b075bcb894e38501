/*
 * Shows a name label and a speech bubble over an agit block. The bubble comes from a
 * PrefabInstance resolved once, and Initialize hides both parts on each call.
 */
using UnityEngine;

public class ITEM_agit_block : MonoBehaviour
{
	public class Comp
	{
		public UILabel _lblName;
		public ITEM_agit_bubble _bubble;
	};
	private bool _initComponent;
	private Comp _c = new Comp();

	private void InitComponent()
	{
		PrefabInstance prefabInst = util.GetComponent<PrefabInstance>(this.gameObject, "PI_BUBBLE");
		prefabInst.Initialize();
		_c._bubble = util.GetOrAddComponent<ITEM_agit_bubble>(prefabInst.Instance);
		_c._bubble.Initialize();
		_c._lblName = util.GetComponent<UILabel>(this.gameObject, "lblName");
	}

	public void Initialize()
	{
		if(!this._initComponent)
		{
			this.InitComponent();
			this._initComponent = true;
		}
		this._c._bubble.gameObject.SetActive(false);
		this._c._lblName.gameObject.SetActive(false);
	}

	public void SetName(string name, bool isMe)
	{
		this._c._lblName.gameObject.SetActive(!string.IsNullOrEmpty(name));
		// The player's own name is shown green and others white, using NGUI colour tags; an empty
		// or null name hides the label.
		string color = (!isMe) ? "ffffff" : "2EFE2E";
		this._c._lblName.text = string.Format("[{0}]{1}[-]", color, name);
	}

	public void ShowBubble(string msg)
	{
		this._c._bubble.ShowBubble(msg);
	}
}
