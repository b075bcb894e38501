/*
 * Shows the rewards from one or more opened random boxes. The boxes come in a
 * P_GC_RECEIVE_MAIL_RANDOMBOX packet, which reaches OnInitialized paired with the opened mail in a
 * KeyValuePair through _PopupInfo.arg. The packet's userMailInfo is read as a grid of up to 10
 * boxes by 5 reward slots, where a slot whose seq is zero or less is empty. _curRandomBoxIndex is
 * the box on screen: CoDirection plays its intro and SetItem fills the slots. Each OK press then
 * either moves on to the next box or requests the mail list and closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using GodLib;

/// <summary>
/// Randombox보상 획득하기 팝업창.
/// 진행과정
///  1. 특수한 연출을 보여준다.
///  2. 5개의 보상을 보여준다. -> 어픞리에티어를 나타나게 하고 UI 뛰움
///  3. 확인버튼을 누른 시점 만약 저장된 패킷에 다음 이벤트가 존재한다면 1부터 다시 실행그렇지 않으면 닫는다.
///
/// </summary>
public class POPUP_common_popup_randombox : POPUP_Base
{
	/// <summary>
	/// Component added at runtime to each grid child; Initialize binds it to one reward slot.
	/// </summary>
	private class Item : MonoBehaviour
	{
		private ScrollText _stName;
		public void Initialize(USER_MAIL_INFO mailInfo)
		{
			_stName = util.GetComponent<ScrollText>(gameObject, "panelRewardName");
			_stName._changePosWhenNeedScrollFalse = false;
			_stName._resetPosWhenSetText = true;
			PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(gameObject, "PI");
			prefabInstance.Initialize();
			ITEM_alltype_icon icon = util.GetOrAddComponent<ITEM_alltype_icon>(prefabInstance.Instance);
			// Character rewards pass itemValue as the icon's third argument; every other type
			// passes -1.
			if(mailInfo.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER) {
				icon.Initialize(mailInfo.itemType, mailInfo.iteminfo_ID, (int)mailInfo.itemValue);
			}
			else {
				icon.Initialize(mailInfo.itemType, mailInfo.iteminfo_ID, -1);
			}

			_stName.SetText(StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)mailInfo.itemType, mailInfo.itemValue, mailInfo.iteminfo_ID, true));
		}
	}

	private UIScrollView _scrollView;
	private UIGrid _grid;
	private UILabel _lblTitle;
	private UILabel _lblCount;
	private GameObject _goDirection;
	private GameObject _goAnchor;
	private P_GC_RECEIVE_MAIL_RANDOMBOX _packet;
	private USER_MAIL_INFO _userMailInfo;
	private List<Item> _lstItem = new List<Item>();
	private int _curRandomBoxIndex;
	
	#region implementation of Popup_Base
	private void InitComponent()
	{
		_goAnchor = util.Find(gameObject, "Anchor");
		// Both the reward panel and the intro stay hidden until CoDirection turns them on.
		_goAnchor.SetActive(false);

		_goDirection = util.Find(gameObject, "direction");
		_goDirection.SetActive(false);

		_lblTitle = util.GetComponent<UILabel>(gameObject, "Anchor/title/Label");
		_lblCount = util.GetComponent<UILabel>(gameObject, "Anchor/btn_ok/count/Label");

		_scrollView = util.GetComponent<UIScrollView>(gameObject, "Anchor/ScrollView");
		_grid = util.GetComponent<UIGrid>(gameObject, "Anchor/ScrollView/grid");
		// SetItem addresses slots 0 to 4 by index, so the grid needs at least five children.
		for(int i = 0; i < _grid.transform.childCount; i++)
		{
			GameObject goList = _grid.transform.GetChild(i).gameObject;
			Item item = goList.AddComponent<Item>();
			_lstItem.Add(item);
		}

		UIEventListener.Get( util.Find(gameObject, "Anchor/btn_ok"          )).onClick = OnButton_btn_ok ;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_ok");
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
		
		KeyValuePair<P_GC_RECEIVE_MAIL_RANDOMBOX, USER_MAIL_INFO> data = (KeyValuePair<P_GC_RECEIVE_MAIL_RANDOMBOX, USER_MAIL_INFO>)_PopupInfo.arg;

		_packet = data.Key;
		_userMailInfo = data.Value;

		ITEM_RANDOM_BOX itemRandomBox = DataManager.instance._itemRandomBoxtMap[_userMailInfo.iteminfo_ID];
		string randomBoxName = StringManager.Instance().GetString(itemRandomBox.nameStringIndex);
		_lblTitle.text = StringManager.Instance().GetSpecialString("LuckyBox_Rewardpopup_Title", randomBoxName);
		
		_curRandomBoxIndex = 0;

		StartCoroutine(CoDirection());
	}

	/// <summary>
	/// Counts boxes as the first index from 0 to 9 whose slot 0 is empty, or 10 if none is. With
	/// boxes 0 to 2 filled and box 3 empty, it returns 3.
	/// </summary>
	private int GetRadomBoxCount()
	{
		for(int i = 0; i < 10; i++)
		{
			if(_packet.userMailInfo[i,0].seq <=0)
				return i;
		}

		return 10;
	}

	private void SetItem(int randomBoxIndex)
	{
		// With index 1 of 3 boxes the label reads "2 / 3", with the total wrapped in an NGUI color
		// tag.
		_lblCount.text = (string.Format("{0} [928977]/ {1}[-]", randomBoxIndex+1, GetRadomBoxCount()));

		for(int i = 0; i < _lstItem.Count; i++)
			_lstItem[i].gameObject.SetActive(false);
		
		for(int i = 0; i < 5; i++)
		{
			if(_packet.userMailInfo[randomBoxIndex,i].seq <=0)
			{
				_lstItem[i].gameObject.SetActive(false);
				continue;
			}
			else
				_lstItem[i].gameObject.SetActive(true);

			_lstItem[i].Initialize(_packet.userMailInfo[randomBoxIndex,i]);
		}
		
		StartCoroutine(CoReposition());
	}

	public void OnRandomBoxAppeared()
	{
		_goDirection.SetActive(false);
		NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
	}

	private IEnumerator CoDirection()
	{
		ITEM_RANDOM_BOX itemRandomBox = DataManager.instance._itemRandomBoxtMap[_userMailInfo.iteminfo_ID];

		_goDirection.SetActive(true);

		// All intro children are hidden first so that only the one named by the box's
		// direction_Resource is shown. If none matches, the rewards appear at once.
		for(int i = 0; i < _goDirection.transform.childCount; i++)
			_goDirection.transform.GetChild(i).gameObject.SetActive(false);

		for(int i = 0; i < _goDirection.transform.childCount; ++i)
		{
			GameObject go = _goDirection.transform.GetChild(i).gameObject;
			if(go.name == itemRandomBox.direction_Resource)
			{
				go.SetActive(true);
				UITexture texIco = util.GetComponent<UITexture>(go, "icon");
				if(null != texIco) {
					string path = string.Format("Sprite{0}", itemRandomBox.displayResource); 
					UtilForNGUI.SetTexture2(texIco, path);
				}
				KeyValueData kvd = go.GetComponent<KeyValueData>();
				// The pause length is the child's "duration" value; a child without KeyValueData
				// gives no pause.
				if(null != kvd)
					yield return new WaitForSeconds(kvd.AsFloat("duration"));
				break;
			}
		}
		_goDirection.SetActive(false);

		SetItem(_curRandomBoxIndex);

		_goAnchor.SetActive(true);
		Animation ani = util.GetComponent<Animation>(_goAnchor);
		yield return StartCoroutine(util.WaitAnimation(ani, "common_popup_in"));
	}

	/// <summary>
	/// Waiting until end of frame lets the newly activated rows settle before the grid is
	/// repositioned. Content is centred first; if it is wider than the view, the pivot switches to
	/// top left so that scrolling starts at the first row.
	/// </summary>
	private IEnumerator CoReposition()
	{
		_scrollView.contentPivot = UIWidget.Pivot.Center;
		yield return new WaitForEndOfFrame();

		_grid.Reposition();
		_scrollView.ResetPosition();
		
		if(_scrollView.shouldMoveHorizontally) {
			_scrollView.contentPivot = UIWidget.Pivot.TopLeft;
			_scrollView.ResetPosition();
		}
	}

	private IEnumerator CoHideAndDirection()
	{
		Animation ani = util.GetComponent<Animation>(_goAnchor);
		yield return StartCoroutine(util.WaitAnimation(ani, "common_popup_out"));
		_goAnchor.SetActive(false);
		
		StartCoroutine(CoDirection());
	}

	private IEnumerator CoClose()
	{
		Animation ani = util.GetComponent<Animation>(_goAnchor);
		
		yield return StartCoroutine(util.WaitAnimation(ani, "common_popup_out"));

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	private void OnButton_btn_ok(GameObject go)
	{
		_curRandomBoxIndex++;
		// The bound check comes first, so short-circuiting keeps the index inside the 10 rows.
		// Past the last box, the mail list is refreshed and the popup closes after its out
		// animation.
		if(_curRandomBoxIndex >= 10 || _packet.userMailInfo[_curRandomBoxIndex, 0].seq <=0)
		{
			NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
			StartCoroutine(CoClose());
		}
		else
		{
			StartCoroutine(CoHideAndDirection());
		}
	}

	#endregion
}
