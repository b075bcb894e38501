/*
 * Runs the lobby's rotating image-notice banner: a reusable grid of notice images plus up to ten
 * page dots. Initialize wires the grid once and selects the first dot. SetImageNoticeCount sets
 * how many notices exist, resets to the first, and starts the auto-rotate and texture download
 * coroutines. CoUpdateNotice advances on a timer, pressing an item pauses it, and centering the
 * grid on an item moves the dot to match.
 */
using UnityEngine;
using System.Collections;

public class GUILobbyImageNotice : MonoBehaviour
{
	/// <summary>
	/// A maximum of -1 means there are no notices; SetImageNoticeCount sets both indices.
	/// </summary>
	private int			_noticeIndexCur = -1;
	private int			_noticeIndexMax = -1;
	private bool		_initialized = false;
	private UIGridReuse _gridReuse;

	/// <summary>
	/// Ten dot slots, which is why SetImageNoticeCount clamps the count to ten.
	/// </summary>
	private UISprite[]	_spNoticeNum = new UISprite[10];
	private GameObject	_goNoticeBack;

	private void InitComponent()
	{
		_gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "ScrollView/grid"));
		_gridReuse.gameObject.GetComponent<UICenterOnChild>().onCenter = OnGridItemCenter;

		_goNoticeBack = util.Find(gameObject, "bg");

		for(int i=0; i<_spNoticeNum.Length; ++i)
		{
			_spNoticeNum[i] = util.GetComponent<UISprite>(gameObject, string.Format("rolling/point{0}/front", i));		
		}
	}

	public void Initialize()
	{
		if(_initialized == false)
		{
			InitComponent();
			_gridReuse._Prefab = ResourceManager.Load("Prefab/ITEM_LOBBY_IMAGE_NOTICE") as GameObject;
			_gridReuse._CbItemPress = OnGridItemPress;
			// The prefab and press callback are set before the grid's Initialize runs.
			_gridReuse.Initialize(OnGridItemActive);

			_initialized = true;
		}

		SetImageNoticePoint(0);
	}

	/// <summary>
	/// Coroutines here are started by name so they can be stopped by name; releasing restarts
	/// rotation with a fresh full wait.
	/// </summary>
	void OnGridItemPress(int index, bool pressed)
	{
		if(pressed)
		{
			StopCoroutine("CoUpdateNotice");
		}
		else
		{
			StartCoroutine("CoUpdateNotice");
		}
	}

	void OnGridItemActive(int index, GameObject go)
	{
		string textureURL = DradevoController.instance.GetImageNoticeSmallURL(index);
		UITexture texture = go.GetComponent<UITexture>();
		UtilForNGUI.SetTextureFromURL(texture, textureURL);
		UIEventListener.Get(go).onClick = OnGridItemClick;
	}

	void OnGridItemCenter(GameObject go)
	{
		if(go == null)
		{
			return;
		}

		// Padding items at either end of the grid map to the first or last notice.
		if(go.name.Equals("dummyStart")) 
		{
			_noticeIndexCur = 0;
		} 
		else if(go.name.Equals("dummyEnd"))
		{
			_noticeIndexCur = _noticeIndexMax;
		}
		else
		{
			UIGridReuseItem gridReusetItem = go.GetComponent<UIGridReuseItem>();
			if(gridReusetItem == null)
			{
				return;
			}
			_noticeIndexCur = gridReusetItem._Index;
		}

		SetImageNoticePoint(_noticeIndexCur);
	}

	void OnGridItemClick(GameObject go)
	{
		DradevoController.instance.ShowWebView(go.GetComponent<UIGridReuseItem>()._Index);
	}

	/// <summary>
	/// Example: a count of 14 activates all 10 dots with a maximum index of 9. A count of 0 hides
	/// every dot and the background, sets the maximum to -1, and starts no coroutines.
	/// </summary>
	public void SetImageNoticeCount(int count)
	{
		count = Mathf.Min(10, count);

		for(int i=0; i<_spNoticeNum.Length; ++i)
		{
			_spNoticeNum[i].transform.parent.gameObject.SetActive(i < count);
		}

		_noticeIndexMax = Mathf.Min(9, count-1);
		_noticeIndexCur = 0;
		SetImageNoticePoint(_noticeIndexCur);

		UIGrid grid = _spNoticeNum[0].transform.parent.parent.GetComponent<UIGrid>();
		if(grid != null)
		{
			grid.repositionNow = true;
		}

		// Running coroutines are stopped before restarting so repeated calls do not stack.
		StopCoroutine("CoDownloadTextures");
		StopCoroutine("CoUpdateNotice");

		if(count > 0)
		{
			_goNoticeBack.SetActive(true);

			StartCoroutine("CoUpdateNotice");
			StartCoroutine("CoDownloadTextures");
			_gridReuse.ResetPosition(count);
		}
		else
		{
			_goNoticeBack.SetActive(false);
		}
	}

	private void SetImageNoticePoint(int index)
	{
		for(int i=0; i<_spNoticeNum.Length; ++i)
		{
			if(i == index)
			{
				_spNoticeNum[i].gameObject.SetActive(true);
			}
			else
			{
				_spNoticeNum[i].gameObject.SetActive(false);
			}
		}
	}

	IEnumerator CoDownloadTextures()
	{
		// Downloads one texture at a time, waiting for each to finish before the next.
		for(int i=0; i<=_noticeIndexMax; ++i)
		{
			string textureURL = DradevoController.instance.GetImageNoticeSmallURL(i);
			if(string.IsNullOrEmpty(textureURL) == false)
			{
				yield return TextureManager.instance.StartCoroutine(TextureManager.instance.CoDownloadOrCashingTexture(textureURL));
			}
		}
	}

	IEnumerator CoUpdateNotice()
	{
		float waitSec = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.IMG_NOTICE_ROLLING_TIME);
		while(true)
		{
			yield return new WaitForSeconds(waitSec);

			// Wraps to 0 after the last notice, then waits for that texture before moving the dot
			// and the grid.
			_noticeIndexCur++;
			if(_noticeIndexCur > _noticeIndexMax)
			{
				_noticeIndexCur = 0;
			}

			string textureURL = DradevoController.instance.GetImageNoticeSmallURL(_noticeIndexCur);
			if(string.IsNullOrEmpty(textureURL) == false)
			{
				yield return TextureManager.instance.StartCoroutine(TextureManager.instance.CoDownloadOrCashingTexture(textureURL));
			}

			SetImageNoticePoint(_noticeIndexCur);
			_gridReuse.MoveToLineImmediately(_noticeIndexCur, UIGridReuse.LINE_PIVOT.CENTER);
		}
	}
}
