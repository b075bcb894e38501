/*
 * Shows the outcome of a gacha draw or skill card mix. OnInitialized reads the ARG from the popup
 * info, hides the popup and plays an optional movie. OnFinishMovie then reveals the popup and, by
 * TYPE, shows one character, steps through several characters, or shows one mixed skill card. Each
 * character shown starts a grade-based animation, a coroutine that shows buff stats once that
 * animation ends, and a coroutine that plays a weighted random voice line followed by the
 * character's tone line. The buttons end in closing, opening the sell popup, or sending a resell
 * request. _isIgnoreChangedBundle is set on open and cleared again in Close.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using GodLib;
using OBDAVIA;
using UnityEngine;

public class POPUP_common_gacha_result : POPUP_Base
{
	/// <summary>
	/// Arguments supplied by the caller and cast from _PopupInfo.arg. The character types index
	/// _lstCharacter, and SKILL_MIX reads only _lstSkillCard[0].
	/// </summary>
	public struct ARG
	{
		public POPUP_common_gacha_result.TYPE _Type;
		public string _MovieName;
		public List<Character> _lstCharacter;
		public int _productID;
		public bool _isEvolve;
		public GACHA_MALL_INFO _gachaInfo;
		public List<SkillCard> _lstSkillCard;
	}

	/// <summary>
	/// Chooses the branch taken in OnFinishMovie and OnButton_btn_confirm.
	/// </summary>
	public enum TYPE
	{
		CHARACTER_ONE,
		CHARACTER_SEVERAL,
		SKILL_MIX
	}

	/// <summary>
	/// Bundles the data for ShowBuffStat, because starting a coroutine by name passes a single
	/// argument.
	/// </summary>
	private class ShowBuffStatInfo
	{
		public string _ani_name = string.Empty;

		public int _char_id = -1;

		public int _depth = -1;
	}

	private POPUP_common_gacha_result.ARG _arg;

	/// <summary>
	/// Position in _lstCharacter of the character on screen. ResultSoundPlay reads it, and confirm
	/// advances it for CHARACTER_SEVERAL.
	/// </summary>
	private int _curCharacterIndex;

	private UILabel _lblName;

	private GameObject _goPivotImg;

	private GameObject _goPivotImg3x2;

	private GameObject _goBtnSell;

	private GameObject _goBtnSkip;

	private GameObject _goCharacterCount;

	private UILabel _lblCurCharacterCount;

	private UILabel _lblMaxCharacterCount;

	private UILabel _lblPrice;

	private UITexture _texPriceIco;

	private GameObject _goSkillCardPivot;

	private GameObject _goBuffStatInfo;

	private GameObject _goCharacterInfo;

	private UILabel _lblCharacterInfo;

	private GameObject _goCharacterMaterial;

	/// <summary>
	/// Caches child objects by hierarchy path. It must run before any method touches these fields,
	/// so OnInitialized calls it first.
	/// </summary>
	private void InitComponent()
	{
		this._lblName = util.GetComponent<UILabel>(this.gameObject, "art_cam_2/AnchorTop/name_ui/max_label", false);
		this._goPivotImg = util.Find(this.gameObject, "art_cam_2/Anchor_Bottom/character/main/char_portrait", false);
		this._goPivotImg3x2 = util.Find(this.gameObject, "art_cam_2/Anchor_Bottom/character/main/char_portrait_3x2", false);
		this._goBtnSell = util.Find(this.gameObject, "art_cam_2/Anchor_Bottom/btn/btn_sell", false);
		this._goBtnSkip = util.Find(this.gameObject, "art_cam_2/Anchor_Bottom/btn/btn_skip", false);
		this._goCharacterCount = util.Find(this.gameObject, "art_cam_2/Anchor_Bottom/btn/skip_count", false);
		this._lblCurCharacterCount = util.GetComponent<UILabel>(this.gameObject, "art_cam_2/Anchor_Bottom/btn/skip_count/cur_label", false);
		this._lblMaxCharacterCount = util.GetComponent<UILabel>(this.gameObject, "art_cam_2/Anchor_Bottom/btn/skip_count/max_label", false);
		this._lblPrice = util.GetComponent<UILabel>(this.gameObject, "art_cam_2/Anchor_Bottom/btn/btn_sell/upgrade/lblPrice", false);
		this._texPriceIco = util.GetComponent<UITexture>(this.gameObject, "art_cam_2/Anchor_Bottom/btn/btn_sell/upgrade/ico_flour", false);
		this._goSkillCardPivot = util.Find(this.gameObject, "art_cam_2/Anchor/skillcard/scale", false);
		this._goBuffStatInfo = util.Find(this.gameObject, "art_cam_2/Anchor_Bottom/character/stat_info", false);
		this._goCharacterInfo = util.Find(this.gameObject, "art_cam_2/Anchor_Bottom/info", false);
		this._lblCharacterInfo = util.GetComponent<UILabel>(this._goCharacterInfo, "lb_desc", false);
		this._goCharacterMaterial = util.Find(this.gameObject, "art_cam_2/Anchor_Bottom/character/icon_stone", false);
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		this.InitComponent();
		// Unboxing copies the struct, so clearing _MovieName later changes only this copy.
		this._arg = (POPUP_common_gacha_result.ARG)base._PopupInfo.arg;
		this._lblName.gameObject.SetActive(false);
		util.Find(this.gameObject, "art_cam_2/AnchorTop/star", false).SetActive(false);
		this.SetInfo();
		// The popup stays hidden while the movie plays; OnFinishMovie activates it again.
		this.gameObject.SetActive(false);
		this.PlayMovie();
		UIEventListener.Get(this._goBtnSell).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_sell);
		UIEventListener.Get(this._goBtnSkip).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_skip);
		UIEventListener.Get(util.Find(this.gameObject, "art_cam_2/Anchor_Bottom/btn/btn_confirm", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_confirm);
		// The hardware back button calls the confirm handler by name.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_confirm", 0f, null);
		ChatManager.Instance._isIgnoreChangedBundle = true;
	}

	/// <summary>
	/// Runs only for exactly one character. It writes the resale price with group separators, so
	/// 12345 becomes "12,345" under a comma-grouping culture.
	/// </summary>
	private void SetInfo()
	{
		if (this._arg._lstCharacter == null)
		{
			return;
		}
		if (this._arg._lstCharacter.Count != 1)
		{
			return;
		}
		Character character = this._arg._lstCharacter[0];
		this._lblPrice.text = util.GetCharacterResellPrice(character).ToString("N0", ResourceManager.GetCultureInfo());
		string characterPriceIco = StringManager.Instance().GetCharacterPriceIco();
		UtilForNGUI.SetTexture2(this._texPriceIco, characterPriceIco);
	}

	private void PlayMovie()
	{
		// UI input stays off until OnFinishMovie turns it back on. If no movie texture exists, the
		// movie is not played and OnFinishMovie is called straight away.
		GameGlobal.Instance().SetActiveUICameraInput(false);
		// A UI define value of 1 clears the movie name, which forces the skip path below.
		int uiDefineValue = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.SKIP_GACHA_MOVIE);
		if (uiDefineValue == 1)
		{
			this._arg._MovieName = string.Empty;
		}
		if (string.IsNullOrEmpty(this._arg._MovieName))
		{
			this.OnFinishMovie();
			return;
		}
		List<string> movieList = new List<string>();
		movieList.Add(this._arg._MovieName);
		MovieTextureEx movieTexture = MobileMovieManager.Instance.MovieTexture;
		if (movieTexture != null)
		{
			// OnFinishMovie is registered as the completion callback, so the popup is revealed
			// once the movie list ends.
			movieTexture.LoadMovieList(movieList.AsEnumerable<string>(), new PlayMovieComplete(this.OnFinishMovie));
			// Volume drops to 0.2 for the movie. ResultSoundPlay raises it to 0.6 after its voice
			// lines finish.
			SoundManager.instance.SetVolume(0.2f, true);
			movieTexture._isModal = true;
			movieTexture.PlayMovieList();
		}
		else
		{
			this.OnFinishMovie();
		}
	}

	private void OnFinishMovie()
	{
		// Unity's overloaded equality reports a destroyed object as null, so a callback that
		// arrives after the popup is destroyed returns here.
		if (this == null)
		{
			return;
		}
		if (this.gameObject == null)
		{
			return;
		}
		this.gameObject.SetActive(true);
		if (this._arg._Type == POPUP_common_gacha_result.TYPE.CHARACTER_ONE)
		{
			this._curCharacterIndex = 0;
			this._goCharacterCount.SetActive(false);
			this._goBtnSkip.SetActive(false);
			if (this._arg._isEvolve)
			{
				// An evolve result cannot be sold from here, so the sell button is hidden.
				this._goBtnSell.SetActive(false);
			}
			else
			{
				this._goBtnSell.SetActive(true);
			}
			this.ProcessCharacterGacha(this._arg._lstCharacter[this._curCharacterIndex]);
		}
		else if (this._arg._Type == POPUP_common_gacha_result.TYPE.CHARACTER_SEVERAL)
		{
			this._curCharacterIndex = 0;
			this._goCharacterCount.SetActive(true);
			this._goBtnSkip.SetActive(true);
			this._goBtnSell.SetActive(false);
			// For three characters the label reads "/ 3", paired with the current count written in
			// ProcessCharacterGacha.
			this._lblMaxCharacterCount.text = string.Format("/ {0}", this._arg._lstCharacter.Count);
			this.ProcessCharacterGacha(this._arg._lstCharacter[this._curCharacterIndex]);
		}
		else if (this._arg._Type == POPUP_common_gacha_result.TYPE.SKILL_MIX)
		{
			this._goCharacterCount.SetActive(false);
			this._goBtnSkip.SetActive(false);
			this._goBtnSell.SetActive(false);
			this.ProcessSkillCardMix(this._arg._lstSkillCard[0]);
		}
		GameGlobal.Instance().SetActiveUICameraInput(true);
	}

	/// <summary>
	/// Maps skill card level to a compose animation: up to 3 blue, 4 purple, 5 gold, above 5
	/// "6sung". For example, level 4 gives "gacha_skillcard_compose_purple".
	/// </summary>
	private string GetSkillCardAnim(SkillCard skillCard)
	{
		string animSuffix = string.Empty;
		if (skillCard.skillCardInfo.level <= 3)
		{
			animSuffix = "blue";
		}
		else if (skillCard.skillCardInfo.level == 4)
		{
			animSuffix = "purple";
		}
		else if (skillCard.skillCardInfo.level == 5)
		{
			animSuffix = "gold";
		}
		else
		{
			animSuffix = "6sung";
		}
		string result = string.Format("gacha_skillcard_compose_{0}", animSuffix);
		return result;
	}

	/// <summary>
	/// Returns the reveal clip name for the character's grade. For most higher grades it also shows
	/// or hides the plus marker inside the matching star frame as a side effect. Grade 9 instead
	/// switches between two clip names on _isPlus. Any grade not listed returns an empty string.
	/// </summary>
	private string GetCharacterAnimAndAdjustPlus(Character character)
	{
		if ((int)character.grade == 0)
		{
			return "gacha_character_blue_level_02";
		}
		if (character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_3)
		{
			return "gacha_character_blue_level_03";
		}
		if (character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_4)
		{
			return "gacha_character_purple_level_04";
		}
		if (character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_5)
		{
			return "gacha_character_gold_level_05";
		}
		if (character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_6)
		{
			GameObject goPlus = util.Find(this.gameObject, "art_cam_2/AnchorTop/star/5star_gold/img_frame_gold/img_plus", false);
			goPlus.SetActive(character._isPlus);
			return "gacha_character_gold_level_05_gold";
		}
		if (character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_7)
		{
			GameObject goPlus = util.Find(this.gameObject, "art_cam_2/AnchorTop/star/5star_platinum/img_frame_platinum/img_plus", false);
			goPlus.SetActive(character._isPlus);
			return "gacha_character_gold_level_05_platinum";
		}
		if (character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_8)
		{
			GameObject goPlus = util.Find(this.gameObject, "art_cam_2/AnchorTop/star/5star_diamond/img_frame_diamond/img_plus", false);
			goPlus.SetActive(character._isPlus);
			return "gacha_character_gold_level_05_diamond";
		}
		if (character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_9)
		{
			if (character._isPlus)
			{
				return "gacha_character_gold_level_06_plus";
			}
			return "gacha_character_gold_level_06";
		}
		else if (character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_10)
		{
			GameObject goPlus = util.Find(this.gameObject, "art_cam_2/AnchorTop/star/6star_gold/img_frame_gold/img_plus", false);
			goPlus.SetActive(character._isPlus);
			return "gacha_character_gold_level_06_gold";
		}
		else if (character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_11)
		{
			GameObject goPlus = util.Find(this.gameObject, "art_cam_2/AnchorTop/star/6star_platinum/img_frame_platinum/img_plus", false);
			goPlus.SetActive(character._isPlus);
			return "gacha_character_gold_level_06_platinum";
		}
		else
		{
			if (character.grade != Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_12)
			{
				return string.Empty;
			}
			GameObject goPlus = util.Find(this.gameObject, "art_cam_2/AnchorTop/star/6star_diamond/img_frame_diamond/img_plus", false);
			goPlus.SetActive(character._isPlus);
			return "gacha_character_gold_level_06_diamond";
		}
	}

	private void ProcessCharacterGacha(Character character)
	{
		this._lblName.gameObject.SetActive(true);
		util.Find(this.gameObject, "art_cam_2/AnchorTop/star", false).SetActive(true);
		this._lblName.text = StringManager.Instance().GetString(character.charaterInfo.nameIndex, null);
		this._lblCurCharacterCount.text = (this._curCharacterIndex + 1).ToString();
		// equip_flag 0 or 2 shows the description text, and 2 also shows the material icon. Any
		// other value hides both.
		if (character.charaterInfo.equip_flag == 0 || character.charaterInfo.equip_flag == 2)
		{
			this._goCharacterInfo.SetActive(true);
			this._lblCharacterInfo.text = StringManager.Instance().GetString(character.charaterInfo.itemGetPlaceInfoDesc, null);
			if (character.charaterInfo.equip_flag == 2)
			{
				this._goCharacterMaterial.SetActive(true);
			}
			else
			{
				this._goCharacterMaterial.SetActive(false);
			}
		}
		else
		{
			this._goCharacterInfo.SetActive(false);
			this._goCharacterMaterial.SetActive(false);
		}
		// Compares the screen aspect with 3:2. A 1920x1080 screen (1.78) uses the wide pivot; a
		// 1024x768 screen (1.33) uses the 3x2 pivot. Both portraits are created, but only the
		// active one supplies the depth.
		float ratio3x2 = 1.5f;
		float deviceRatio = (float)Screen.width / (float)Screen.height;
		bool is3x2 = ratio3x2 >= deviceRatio;
		this._goPivotImg3x2.gameObject.SetActive(is3x2);
		this._goPivotImg.gameObject.SetActive(!is3x2);
		GUICharacterLargePrefab portraitWide = GUICharacterLargePrefab.Create(character.iteminfo_char_ID, this._goPivotImg.transform, -1);
		GUICharacterLargePrefab portrait3x2 = GUICharacterLargePrefab.Create(character.iteminfo_char_ID, this._goPivotImg3x2.transform, -1);
		POPUP_common_gacha_result.ShowBuffStatInfo showBuffStatInfo = new POPUP_common_gacha_result.ShowBuffStatInfo();
		showBuffStatInfo._char_id = character.iteminfo_char_ID;
		if (is3x2)
		{
			showBuffStatInfo._depth = portrait3x2.GetCharacterTextureDepth();
		}
		else
		{
			showBuffStatInfo._depth = portraitWide.GetCharacterTextureDepth();
		}
		string characterAnimAndAdjustPlus = this.GetCharacterAnimAndAdjustPlus(character);
		// Stopping first makes Play restart the clip from the start, even when the next character
		// uses the same clip.
		this.gameObject.GetComponent<Animation>().Stop();
		this.gameObject.GetComponent<Animation>().Play(characterAnimAndAdjustPlus);
		showBuffStatInfo._ani_name = characterAnimAndAdjustPlus;
		// Cancels a pending ShowBuffStat from an earlier character, so stats from a skipped
		// character are not shown over the new one.
		base.StopCoroutine("ShowBuffStat");
		base.StartCoroutine("ShowBuffStat", showBuffStatInfo);
		// Stops the previous voice line and its coroutine before the new character's sounds start.
		SoundManager.instance.StopEffect();
		CoroutineEx.StopCoroutineEx(this, "ResultSoundPlay");
		CoroutineEx.StartCoroutineEx(this, "ResultSoundPlay", null, null);
	}

	/// <summary>
	/// Polls once per frame until the reveal clip stops playing, then shows the buff stats at the
	/// portrait's texture depth so they layer with it.
	/// </summary>
	private IEnumerator ShowBuffStat(POPUP_common_gacha_result.ShowBuffStatInfo show_buff_stat_info)
	{
		Animation animation = this.gameObject.GetComponent<Animation>();
		while (animation.IsPlaying(show_buff_stat_info._ani_name))
		{
			yield return null;
		}
		util.ShowBuffStat(this._goBuffStatInfo, show_buff_stat_info._char_id, show_buff_stat_info._depth, true);
		yield break;
	}

	/// <summary>
	/// Instantiates the large skill card prefab under the pivot on the pivot's layer, resets its
	/// local transform, initializes it with the card, then plays the level-based compose animation.
	/// </summary>
	private void ProcessSkillCardMix(SkillCard skillCard)
	{
		UnityEngine.Object original = ResourceManager.Load("Prefab/SKILLCARD_LARGE_LIST");
		GameObject goSkillCard = UnityEngine.Object.Instantiate(original) as GameObject;
		NGUITools.SetLayer(goSkillCard, this._goSkillCardPivot.layer);
		goSkillCard.transform.parent = this._goSkillCardPivot.transform;
		goSkillCard.transform.localPosition = Vector3.zero;
		goSkillCard.transform.localScale = Vector3.one;
		ITEM_skillcard_large_list skillCardItem = goSkillCard.AddComponent<ITEM_skillcard_large_list>();
		skillCardItem.Initialize(skillCard, -1);
		string skillCardAnim = this.GetSkillCardAnim(skillCard);
		this.gameObject.GetComponent<Animation>().Stop();
		this.gameObject.GetComponent<Animation>().Play(skillCardAnim);
	}

	/// <summary>
	/// Picks the voice line group by star count, which is grade plus 2. It is capped at 9 for grade
	/// 7 and above, and at 5 below that. For example, grade 3 gives 5, and grade 8 gives 10, capped
	/// to 9.
	/// </summary>
	private IEnumerator ResultSoundPlay()
	{
		Character character = this._arg._lstCharacter[this._curCharacterIndex];
		int star = (int)character.grade + 2;
		List<CharacterGachaSoundFirst> firstSoundList = new List<CharacterGachaSoundFirst>();
		if ((int)character.grade >= 7)
		{
			star = Mathf.Min(9, star);
			firstSoundList = (from x in DataManager.instance._characterGachaSoundFirst
			where x.grade == star
			select x).ToList<CharacterGachaSoundFirst>();
		}
		else
		{
			star = Mathf.Min(5, star);
			firstSoundList = (from x in DataManager.instance._characterGachaSoundFirst
			where x.grade == star
			select x).ToList<CharacterGachaSoundFirst>();
		}
		int maxRatio = 0;
		firstSoundList.Each(delegate(CharacterGachaSoundFirst x)
		{
			maxRatio += x.ratio;
		});
		// Weighted pick. Random.Range with ints excludes the upper bound, and index counts the
		// entries whose running total is at most randomNum. With ratios 50, 30, 20 and randomNum
		// 65, the totals are 50, 80, 100, so only the first passes and index is 1.
		int randomNum = UnityEngine.Random.Range(0, maxRatio);
		int startNum = 0;
		int index = 0;
		firstSoundList.Each(delegate(CharacterGachaSoundFirst x)
		{
			startNum += x.ratio;
			if (randomNum >= startNum)
			{
				index++;
			}
		});
		CharacterGachaSoundFirst firstSound = firstSoundList[index];
		SoundManager.instance.Play(new SoundInfo
		{
			soundName = firstSound.soundName,
			isBGM = false
		});
		MLog.Log(firstSound.soundName);
		// The second line is looked up by character ID. The position of the value 1 in the first
		// sound's tone list selects which of the character's tone sounds plays, queued after the
		// first through isNext.
		CharacterGachaSoundSecond secondSound = LinqEx.FirstOrDefault<CharacterGachaSoundSecond>(DataManager.instance._characterGachaSoundSecond, (CharacterGachaSoundSecond x) => x.characterInfoId == character.iteminfo_char_ID);
		if (secondSound == null)
		{
			MLog.LogError("secondSound == null");
			yield break;
		}
		MLog.Log(secondSound.toneSoundName[firstSound.tone.IndexOf(1)]);
		SoundManager.instance.Play(new SoundInfo
		{
			soundName = secondSound.toneSoundName[firstSound.tone.IndexOf(1)],
			isBGM = false,
			isNext = true
		});
		// Waits until the sound's playing coroutine ends and its clip is cleared, then restores
		// the volume lowered in PlayMovie.
		yield return new Ev.WaitForCondition(() => !CoroutineEx.IsCoroutineEx(SoundManager.instance.GetSound(false)));
		yield return new Ev.WaitForCondition(() => SoundManager.instance.GetSound(false).GetComponent<AudioSource>().clip == null);
		SoundManager.instance.SetVolume(0.6f, true);
		yield return "break";
		yield break;
	}

	/// <summary>
	/// Shows any bonus toasts, then replaces this popup with the sell popup for the whole character
	/// list and the gacha display info.
	/// </summary>
	private void CloseAndShowSellPopup()
	{
		this.ShowToastBuyProductWithReward(this._arg._productID);
		PopupInfo popupInfo = new PopupInfo();
		POPUP_character_sell_popup.ARG arg = new POPUP_character_sell_popup.ARG();
		arg._lstCharacter = this._arg._lstCharacter;
		arg._displayInfo = this._arg._gachaInfo;
		popupInfo.popupType = PopupManager.POPUPTYPE.CHARACTER_SELL_POPUP;
		popupInfo.arg = arg;
		PopupManager.CloseAndShowPopupEx(this._PopupInfo, this.gameObject, popupInfo, null);
		return;
	}

	private void OnButton_btn_confirm(GameObject goBtn)
	{
		if (this._arg._Type == POPUP_common_gacha_result.TYPE.CHARACTER_SEVERAL)
		{
			this._goBuffStatInfo.SetActive(false);
			// Advances only while a next character exists. With 3 characters the index goes 0 to 1
			// to 2; at 2, 2 + 2 > 3, so the sell popup opens.
			if (this._curCharacterIndex + 2 <= this._arg._lstCharacter.Count)
			{
				this._curCharacterIndex++;
				this.ProcessCharacterGacha(this._arg._lstCharacter[this._curCharacterIndex]);
				// Registers the back button again so it keeps stepping through the characters.
				BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_confirm", 0f);
			}
			else
			{
				this.CloseAndShowSellPopup();
			}
		}
		else if (this._arg._Type == POPUP_common_gacha_result.TYPE.SKILL_MIX)
		{
			// Inside the skill scene, triggers the mileage effect if that panel is visible before
			// closing.
			if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_SKILL)
			{
				SkillSceneMessage skillSceneMessage = GameGlobal.Instance().currentSceneMsg as SkillSceneMessage;
				GUIskill guiSkill = skillSceneMessage._CurrentRoot as GUIskill;
				if (guiSkill._guiSkillMixMileage.gameObject.activeSelf)
				{
					guiSkill._guiSkillMixMileage.SetMileageEffect();
				}
			}
			this.Close();
		}
		else
		{
			this.Close();
		}
	}

	private void OnButton_btn_skip(GameObject goBtn)
	{
		if (this._arg._Type == POPUP_common_gacha_result.TYPE.CHARACTER_SEVERAL)
		{
			this.CloseAndShowSellPopup();
		}
	}

	private void OnButton_btn_sell(GameObject goBtn)
	{
		if (this._arg._lstCharacter == null)
		{
			return;
		}
		if (this._arg._lstCharacter.Count != 1)
		{
			return;
		}
		// Grade 2 and above asks for confirmation before reselling; lower grades resell at once.
		if ((int)this._arg._lstCharacter[0].grade >= 2)
		{
			PopupInfo popupInfo = new PopupInfo();
			popupInfo.popupType = PopupManager.POPUPTYPE.OKCANCEL;
			popupInfo.message = StringManager.Instance().GetString("s_char_buy_question", null);
			popupInfo.alwaysOnTop = true;
			popupInfo.okAction = delegate
			{
				this.SendResellCharacter();
			};
			PopupManager.ShowPopupEx(popupInfo);
		}
		else
		{
			this.SendResellCharacter();
		}
	}

	private void SendResellCharacter()
	{
		// Sends a fixed 10-slot sequence array with only the first slot filled. It clears the
		// cached resell value, then closes directly instead of through Close, so no bonus toast is
		// shown.
		long[] resellSeqs = new long[10];
		resellSeqs[0] = this._arg._lstCharacter[0].seq;
		GameGlobal.Instance().Inventory.ClearCharacterResellValue();
		NetworkProcess.Instance().Send_CG_RESELL_CHARACTER(resellSeqs);
		PopupManager.ClosePopupEx(this._PopupInfo, this.gameObject);
	}

	private void OnButton_background(GameObject goBtn)
	{
	}

	/// <summary>
	/// Shows bonus toasts and closes. It also clears the chat bundle flag set in OnInitialized and
	/// shows any bundle change popup held back while this popup was open.
	/// </summary>
	private void Close()
	{
		this.ShowToastBuyProductWithReward(this._arg._productID);
		PopupManager.ClosePopupEx(this._PopupInfo, this.gameObject);
		ChatManager.Instance._isIgnoreChangedBundle = false;
		ChatManager.Instance.ShowBundleChangePopup();
	}

	/// <summary>
	/// Shows one toast per bonus reward for the purchased gacha product. A productID of 0 or less,
	/// or a product with no bonus entry under lot 0, shows nothing.
	/// </summary>
	private void ShowToastBuyProductWithReward(int productID)
	{
		if (productID <= 0)
		{
			return;
		}
		int item_Lot_ID = 0;
		var bonusInfoList = GameGlobal.Instance().AllMall.GetBonusInfoList(Define.PRODUCT_TYPE.PRODUCT_TYPE_GACHA_MALL);
		if (!bonusInfoList.ContainsKey(item_Lot_ID) || !bonusInfoList[item_Lot_ID].ContainsKey(productID))
		{
			return;
		}
		PRODUCT_BONUS_INFO product_BONUS_INFO = null;
		MALL_INFO mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, item_Lot_ID, productID);
		int buyCount = GachaPopupBase.GetBuyCount(GACHA_MALL_INDEX.GACHA_MALL_INDEX_BEGIN, mallInfo);
		// A buy count of 0 is treated as 3 when the reward is still counting, so it matches the
		// bonus entry for buy count 3.
		if (buyCount == 0 && GachaPopupBase.IsCounting((int)GachaPopupBase.GetRewardType(GACHA_MALL_INDEX.GACHA_MALL_INDEX_BEGIN), productID))
		{
			buyCount = 3;
		}
		List<PRODUCT_BONUS_INFO> list = bonusInfoList[item_Lot_ID][productID];
		using (List<PRODUCT_BONUS_INFO>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (buyCount == enumerator.Current.buyCount)
				{
					product_BONUS_INFO = enumerator.Current;
					break;
				}
			}
		}
		if (product_BONUS_INFO == null)
		{
			return;
		}
		// Reads at most three reward slots and stops at the first slot whose item type is 0.
		for (int i = 0; i < 3; i++)
		{
			REWARD_ITEM_INFO rEWARD_ITEM_INFO = product_BONUS_INFO.bonusReward[i];
			if (rEWARD_ITEM_INFO.reward_ItemType == 0)
			{
				break;
			}
			string itemCountString = StringManager.Instance().GetItemCountString(rEWARD_ITEM_INFO, true);
			string text = string.Format(StringManager.Instance().GetString("MISSION_BUY_PRODUCT_WITH_REWARD_TOAST_MSG", null), itemCountString);
			PopupManager.ShowToastQueue(text, 2f);
		}
	}
}
