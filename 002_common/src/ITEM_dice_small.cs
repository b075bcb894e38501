/*
 * Fills one small dice slot tile. With a dice it shows the dice image and an enchant star badge;
 * without one it shows an empty or off state. Init stores the dice, the second-slot flag and the
 * tap callback, then re-finds and hides every child before setting the state, so it can be called
 * again on the same tile.
 */
using UnityEngine;

public class ITEM_dice_small : MonoBehaviour {

	GameObject[] _goStarInfo = new GameObject[6];
	GameObject _goSelect = null;
	GameObject _goWarning = null;
	GameObject _goOff = null;
	GameObject _goOn = null;
	GameObject _goEmpty = null;
	GameObject _goDiceImg = null;

	USER_ITEM_DICE _userItemDice = null;
	bool _isSecondDice = false;

	System.Action<USER_ITEM_DICE,bool> _actionCallBack;

	/// <summary>
	/// userItemDice must not be null, because SetInfo reads its fields.
	/// </summary>
	public void Init(USER_ITEM_DICE userItemDice, bool isSecondDice = false, System.Action<USER_ITEM_DICE, bool> callback = null, bool isSetEmpty = false)
	{
		_userItemDice = userItemDice;
		_isSecondDice = isSecondDice;
		_actionCallBack = callback;

		InitCommponent();
		SetInfo(isSetEmpty);
	}
	
	void InitCommponent()
	{
		_goSelect = util.Find(gameObject,"select");
		_goSelect.SetActive(false);

		_goWarning = util.Find (gameObject,"warning");
		_goWarning.SetActive(false);

		_goOff = util.Find (gameObject,"off");
		_goOff.SetActive(false);

		_goOn = util.Find (gameObject,"on");
		_goOn.SetActive(false);

		_goEmpty = util.Find (gameObject,"empty");
		_goEmpty.SetActive(false);

		for(int i = 0; i < 6; i++)
		{
			_goStarInfo[i] = util.Find(gameObject, string.Format("on/star_info/{0}star", i + 1));
			_goStarInfo[i].SetActive(false);
		}

		_goDiceImg = util.Find (gameObject,"on/img_dice");

		UIEventListener.Get(gameObject).onClick = OnButtonDice;
	}

	void SetInfo(bool isSetEmpty)
	{
		if(_userItemDice.iteminfo_dice_ID > 0)
		{
			_goOn.SetActive(true);

			// The texture name pads the ID to two digits, so ID 7 loads
			// Sprite/icon_group/img_shop/dice_07.
			string texturename = string.Format("dice_{0:D2}", _userItemDice.iteminfo_dice_ID );
			UITexture img = util.Find (gameObject,"on/img_dice").GetComponent<UITexture>();
			img.mainTexture = ResourceManager.Load(string.Format("Sprite/icon_group/img_shop/{0}", texturename)) as Texture;

			// Only the badge whose index equals enchant_value stays on: 0 shows 1star, 5 shows
			// 6star, and values outside 0–5 show none.
			for(int i = 0; i < 6; i++)
			{
				util.Find(gameObject, string.Format("on/star_info/{0}star", i+1)).SetActive(_userItemDice.enchant_value + 1 == (i + 1));
			}
		}
		else
		{
			// A slot with no dice shows empty in the game scene or when isSetEmpty is set, and off
			// elsewhere.
			if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME || isSetEmpty)
				_goEmpty.SetActive(true);
			else
				_goOff.SetActive (true);
		}
	}

	/// <summary>
	/// Passes back the dice and whether it is the second slot.
	/// </summary>
	void OnButtonDice(GameObject go)
	{
		if(_actionCallBack != null)
			_actionCallBack(_userItemDice,_isSecondDice);
	}

	public void SetSelect(bool isSelect)
	{
		_goSelect.SetActive(isSelect);
	}

	public void SetWarning(bool isWarning)
	{
		_goWarning.SetActive(isWarning);
	}
}
