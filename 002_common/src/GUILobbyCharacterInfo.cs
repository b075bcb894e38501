/*
 * Shows the equipped character and dice in the lobby, and routes taps to sounds, a popup or a
 * scene change. InitComponent looks up the child widgets and wires three click handlers.
 * SetCharacter then fills those widgets from the global equip info, inventory and data tables, so
 * Initialize must run before it. Tapping the character image plays a random face with a matching
 * sound and opens the user info popup. The m_isPlayingCharacterSound flag blocks a new tap until a
 * coroutine clears it when the clip ends. Tapping the character or dice area plays a voice line
 * and changes scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GodLib;

public class GUILobbyCharacterInfo : MonoBehaviour
{
	/// <summary>
	/// True while a tap-triggered clip is playing. OnButton_btn_character_img returns early while
	/// it is set, and CoWaitCharacterClickSound clears it after the clip length.
	/// </summary>
	bool									m_isPlayingCharacterSound				= false;

	GameObject								_goPivotCharacter;
	
	UILabel									_lblLevel;
	UILabel									_lblName;
	
	UITexture								_texDice;
	GameObject								_goGradeGold;
	GameObject								_goGradePlatinum;
	GameObject								_goGradeDiamond;
	/// <summary>
	/// Maps each star grade to its star GameObject, filled in InitComponent. SetStar turns on only
	/// the entry whose key equals the character's grade.
	/// </summary>
	Dictionary<Define.CHARACTER_GRADE_TYPE, GameObject>	_dicGoStar		= new Dictionary<Define.CHARACTER_GRADE_TYPE, GameObject>();

	GUICharacterLargePrefab		_guiCharacterLargePrefab;

	GameObject						_goBuffStatInfo;	//스탯정보
	GameObject						_goBuffDiceStatInfo;	//주사위 스탯정보
	
	
	void			InitComponent()
	{
		_goPivotCharacter			= util.Find(gameObject, "pivot");
		_lblName					= util.GetComponent<UILabel>(gameObject, "character/Label");
		_lblLevel					= util.GetComponent<UILabel>(gameObject, "character/lv_bg/Label");
		_texDice					= util.GetComponent<UITexture>(gameObject, "dice_info/dice_Texture");
		_goGradeGold				= util.Find(gameObject, "character/5gold");
		_goGradePlatinum			= util.Find(gameObject, "character/5platinum");
		_goGradeDiamond				= util.Find(gameObject, "character/5diamond");
		
		// Cleared first so a repeated InitComponent call does not throw on a duplicate key in Add.
		_dicGoStar.Clear();
		for(int i = (int)Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_2 ; i <=  (int)Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_5; i++)
		{
			// The child name is the enum's integer value plus two, so which object each grade gets
			// depends on how that enum is numbered.
			GameObject goStar		= util.Find(gameObject, string.Format("character/{0}star", (i + 2)));
			_dicGoStar.Add((Define.CHARACTER_GRADE_TYPE)i, goStar);
		}

		_goBuffStatInfo				= util.Find(gameObject, "stat_info");
		_goBuffDiceStatInfo			= util.Find(gameObject, "dice_info/stat_info");
		
		
		UIEventListener.Get(_goPivotCharacter).onClick		= OnButton_btn_character_img;
		
		UIEventListener.Get(util.Find(gameObject, "character")).onClick			= OnButton_btn_character;
		UIEventListener.Get(util.Find(gameObject, "dice_info")).onClick			= OnButton_btn_dice;
	}
	
	public void		Initialize()
	{
		InitComponent();
	}
	
	public void		SetCharacter()
	{
		m_isPlayingCharacterSound					= false;
		// Finds the equipped character by its sequence number in the inventory. On a miss the
		// error is logged, the connection is dropped and no widget is changed.
		Character character				= GameGlobal.Instance().Inventory.GetCharacter(GameGlobal.Instance().EquipInfo.character.seq);
		if(character == null)
		{
			MLog.LogCritical("SetCharacter Failed. seq: " + GameGlobal.Instance().EquipInfo.character.seq);
			NetworkProcess.Instance().DoDisconnect();
			return;
		}
		
		// Each call creates a new large prefab under the pivot and keeps only the newest
		// reference, which the tap handler later uses to set faces.
		_guiCharacterLargePrefab		= GUICharacterLargePrefab.Create(character.iteminfo_char_ID, _goPivotCharacter.transform);
		_guiCharacterLargePrefab.PlayAnimation();
		_guiCharacterLargePrefab.SetFace(GUICharacterLargePrefab.FACE_TYPE.NORMAL, 0);

		SetStar(character.grade);
		
		_lblName.text				= StringManager.Instance().GetString(character.charaterInfo.nameIndex);
		_lblLevel.text				= character._level.ToString();

		USER_ITEM_DICE diceInfo			= GameGlobal.Instance().EquipInfo.dice;
		
		// A dice ID missing from _itemDiceMap makes this Dictionary indexer throw
		// KeyNotFoundException.
		ITEM_DICE itemDice				= DataManager.instance._itemDiceMap[diceInfo.iteminfo_dice_ID];
		string spritePathName		= StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.SHOP, itemDice.prefabName);
		
		
		util.ShowBuffStat(_goBuffStatInfo, character.iteminfo_char_ID, -1
		                  , true);
		
		UtilForNGUI.SetTexture2(_texDice, spritePathName);
		
		util.ShowBuffStatDice(_goBuffDiceStatInfo,
		                      diceInfo.iteminfo_dice_ID,	_texDice.depth
		                      , true);
	}
	
	private void	SetStar(Define.CHARACTER_GRADE_TYPE charGradeType)
	{
		// Grades that are not keys in the dictionary leave every star object hidden.
		foreach(KeyValuePair<Define.CHARACTER_GRADE_TYPE, GameObject> _kvp		in _dicGoStar)
		{
			bool on									= (_kvp.Key == charGradeType);
			_kvp.Value.SetActive(on);
		}
		
		// All three badges are hidden first, then at most one is shown for grades 6, 7 or 8, so a
		// lower grade never keeps a badge from an earlier call.
		_goGradeDiamond.SetActive(false);
		_goGradeGold.SetActive(false);
		_goGradePlatinum.SetActive(false);
		if(charGradeType == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_6)
		{
			_goGradeGold.SetActive(true);
		}
		else if(charGradeType == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_7)
		{
			_goGradePlatinum.SetActive(true);
		}
		else if(charGradeType == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_8)
		{
			_goGradeDiamond.SetActive(true);
		}
	}

#region Button Action
	/// <summary>
	/// 버튼 클릭.
	/// </summary>
	/// <param name="btnObj">Button object.</param>
	private void OnButton_btn_character_img(GameObject btnObj)
	{
		// The ID is checked here because the normal-face branch below indexes _itemCharacterMap
		// directly.
		int iiCharacterInfoID	= GameGlobal.Instance().EquipInfo.character.iteminfo_char_ID;
		if(DataManager.instance._itemCharacterMap.ContainsKey(iiCharacterInfoID) == false)
		{
			GodLib.MLog.LogError("Invalid iteminfo_char_ID: " + iiCharacterInfoID);
			return;
		}

		if(m_isPlayingCharacterSound)
		{
			return;
		}

		// The face count comes from the enum's name count. For example, four names give a
		// requested range of 0 to 3. The cast then assumes the enum values run from zero without
		// gaps.
		int faceNumber							= System.Enum.GetNames(typeof(GUICharacterLargePrefab.FACE_TYPE)).Length;
		GUICharacterLargePrefab.FACE_TYPE faceType	= (GUICharacterLargePrefab.FACE_TYPE)util.GetRandomNum(0, faceNumber - 1);
		
		string clipPath			= string.Empty;
		if(faceType == GUICharacterLargePrefab.FACE_TYPE.NORMAL)
		{
			clipPath			= string.Format("Sound/{0}", DataManager.instance._itemCharacterMap[iiCharacterInfoID].touchSoundName);
		}
		else
		{
			// Any non-normal face is cast to EMOTION_TYPE by its integer value, so the two enums
			// must share numbering. When no emotion info exists, clipPath stays empty.
			EMOTION_INFO emotionInfo	= DataManager.instance.GetCharacterEmotionInfo(iiCharacterInfoID, (EMOTION_TYPE)faceType);
			if(emotionInfo != null)
			{
				clipPath			= string.Format("Sound/{0}", emotionInfo.soundName);
			}			
		}

		//캐릭터 얼굴 클릭시 SE/VO 재생.
		SoundInfo soundInfo			= new SoundInfo();
		soundInfo.isBGM				= false;
		soundInfo.soundName			= clipPath;
		SoundManager.instance.Play(soundInfo);

		// If a sound and its clip are found, the face is held for the clip length and further taps
		// are blocked. If no sound is found, the face is held for 5 and taps are not blocked. If a
		// sound is found but it has no clip, the face is left unchanged.
		Sound sound					= SoundManager.instance.GetSound(false);
		if(sound != null) //소리 재생에 성공했으면.
		{
			AudioClip clip			= sound.GetCurrentAudioClip();
			if(clip != null)
			{
				StartCoroutine(CoWaitCharacterClickSound(clip.length));
				_guiCharacterLargePrefab.SetFace(faceType, clip.length);
				m_isPlayingCharacterSound		= true;
			}
		}
		else //소리 재생에 실패했으면.
		{
			_guiCharacterLargePrefab.SetFace(faceType, 5);
		}

		// 풀팝.
		PopupInfo info		= new PopupInfo();
		info.popupType		= PopupManager.POPUPTYPE.USER_INFO;
		info.arg			= GameGlobal.Instance()._account_Seq;
		PopupManager.Instance.ShowPopup(info);
	}
	
	private IEnumerator		CoWaitCharacterClickSound(float duration)
	{
		yield return new WaitForSeconds(duration);
		m_isPlayingCharacterSound		= false;
	}
	
	/// <summary>
	/// 캐릭터 설정 버튼.
	/// </summary>
	/// <param name="go">The go.</param>
	private void OnButton_btn_character(GameObject go)
	{
		GUIManager.Instance._GuiRootArg			= true;

		// The current effect is stopped first so the voice line does not overlap a previous
		// effect.
		SoundManager.instance.StopEffect();
		SoundManager.instance.Play(new SoundInfo() { isBGM = false, soundName = "Sound/Voice_Lobby_CharacterTouch"});
		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_CHARACTER);
	}
	
	/// <summary>
	/// 주사위 설정 버튼.
	/// </summary>
	/// <param name="go">The go.</param>
	private void OnButton_btn_dice(GameObject go)
	{
		SoundManager.instance.StopEffect();
		SoundManager.instance.Play(new SoundInfo() { isBGM = false, soundName = "Sound/Voice_Lobby_DiceTouch"});
		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_DICE);
	}
#endregion //Button Action
}
