/*
 * Builds, throws and hides the 3D dice for each player seat, keeping one set per seat in a main
 * table and, when a second dice is equipped, one in a second table. SetupDice must run for a seat
 * before HideDice, which reads that seat's main entry directly, and before ThrowDice, which
 * returns without throwing for seats that have no built set. ThrowDice only arms a set with face
 * values, delays, clips and end positions. Update then counts down each die's delay, calls Throw
 * to show and animate it, and hides the whole seat once 3.5 seconds have passed. The single
 * _isThrowSecondDice flag decides which table Update ticks, so only one table animates at a time
 * across all seats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DiceManager : MonoBehaviour
{
	/// <summary>
	/// Seconds a set stays visible after ThrowDice; UpdateDice compares against the same 3.5 value
	/// written as a literal.
	/// </summary>
	public const float DICE_DISPLAYTIME = 3.5f;

	/// <summary>
	/// Scene object named DiceRoot, found in Awake; it parents DiceList and ParticleRoot.
	/// </summary>
	private GameObject _diceRoot;

	/// <summary>
	/// Parent of every die object, tilted -45 degrees about X in Awake, so the end positions from
	/// GetEndPos are laid out in that tilted space.
	/// </summary>
	private GameObject _diceList;

	/// <summary>
	/// Main dice sets keyed by HUD player index, as returned by ingame_main.GetHUDIndex in
	/// SetupDice.
	/// </summary>
	private Dictionary<int, cDiceObject> _diceObjectList = new Dictionary<int, cDiceObject>();

	/// <summary>
	/// Second dice sets under the same keys, present only for players whose equipped second dice ID
	/// is above zero.
	/// </summary>
	private Dictionary<int, cDiceObject> _secondDiceObjectList = new Dictionary<int, cDiceObject>();

	/// <summary>
	/// Shared across all seats: true after a second-dice throw, so Update ticks only
	/// _secondDiceObjectList until a main throw, or HideDice on a seat with a second set, resets
	/// it.
	/// </summary>
	private bool _isThrowSecondDice;

	public DiceManager()
	{
	}

	private void Awake()
	{
		// DiceRoot is found by name, so the scene must contain it when this component wakes;
		// InitParticle below also depends on it.
		this._diceRoot = GameObject.Find("DiceRoot");
		this._diceList = NGUITools.AddChild(this._diceRoot);
		this._diceList.name = "DiceList";
		this._diceList.transform.rotation = Quaternion.Euler(new Vector3(-45f, 0f, 0f));
		this.InitParticle();
	}

	/// <summary>
	/// Ticks every armed set in the table: the throw effect once, then each die's countdown, then
	/// the display timer. Example: a three-die throw starts with delays 0.001, 0.201 and 0.401, so
	/// the dice appear about 0.2 s apart, and once _displayTime reaches 3.5 the seat is hidden.
	/// </summary>
	private void UpdateDice(Dictionary<int, cDiceObject> diceObjectList)
	{
		using (Dictionary<int, cDiceObject>.Enumerator enumerator = diceObjectList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, cDiceObject> kv = enumerator.Current;
				if (kv.Value._throwInfo._throwDice)
				{
					if (kv.Value._throwInfo._showThrowEffect)
					{
						this.ShowThrowEffect(kv.Value);
					}
					for (int i = 0; i < 3; i++)
					{
						// A delay of exactly zero means idle or already fired, which is why
						// ThrowDice adds 0.001 even to die 0.
						if (kv.Value._throwInfo._delayTime[i] > 0f)
						{
							kv.Value._throwInfo._delayTime[i] -= Time.deltaTime;
							if (kv.Value._throwInfo._delayTime[i] <= 0f)
							{
								// Clamped to zero so this die is thrown only once per ThrowDice.
								kv.Value._throwInfo._delayTime[i] = 0f;
								this.Throw(kv.Value, i);
							}
						}
					}
					kv.Value._throwInfo._displayTime += Time.deltaTime;
					if (kv.Value._throwInfo._displayTime >= 3.5f)
					{
						// Hiding by seat key also hides that seat's other set, clears the
						// second-dice flag and empties ParticleRoot. It sets _throwDice false so
						// later frames skip this entry, and it changes no dictionary entries, so
						// the enumeration stays valid.
						this.HideDice(kv.Key);
					}
				}
			}
		}
	}

	private void Update()
	{
		// Only one table is ticked per frame, chosen by the flag that ThrowDice last set.
		if (!this._isThrowSecondDice)
		{
			this.UpdateDice(this._diceObjectList);
		}
		else
		{
			this.UpdateDice(this._secondDiceObjectList);
		}
	}

	/// <summary>
	/// Builds the main set and, if a second dice is equipped, the second set for one account's
	/// seat, then hides them so they stay inactive until the first throw.
	/// </summary>
	public void SetupDice(ingame_main ingameMain, long accountId)
	{
		int playerIndex = ingameMain.GetHUDIndex(accountId);
		GamePlayer playerInfo = ingameMain.GetPlayInfo(accountId);
		this.SetupMainDice(ingameMain, playerIndex, playerInfo.EquipInfo.dice);
		if (playerInfo.EquipInfo.secondDice.iteminfo_dice_ID > 0)
		{
			this.SetupSecondDice(ingameMain, playerIndex, playerInfo.EquipInfo.secondDice);
		}
		this.HideDice(playerIndex);
	}

	/// <summary>
	/// Replaces this seat's main set with a new one built from the dice item; an unknown item ID
	/// falls back to item 1's info. Each die slot gets the hierarchy DiceList &gt; "N_Player_DiceK"
	/// &gt; dice_Tr (animations, bounce handler, model) plus dice_Tr_shadow (shadow animations and
	/// prefab).
	/// </summary>
	public void SetupMainDice(ingame_main ingameMain, int playerIndex, USER_ITEM_DICE dice)
	{
		ITEM_DICE itemInfo;
		DataManager.instance.GetItemInfo(dice.iteminfo_dice_ID, out itemInfo);
		if (itemInfo == null)
		{
			DataManager.instance.GetItemInfo(1, out itemInfo);
		}
		// Removing the entry first lets the Add at the end succeed when a seat is set up again.
		if (this._diceObjectList.ContainsKey(playerIndex))
		{
			this._diceObjectList.Remove(playerIndex);
		}
		cDiceObject diceObject = new cDiceObject();
		diceObject._diceInfo = itemInfo;
		DICE_EFFECT diceEffect = DataManager.instance.GetDiceEffect(itemInfo.itemInfoID);
		string shadowAnimationNameSuffix = string.Empty;
		// Effects and the shadow clip suffix are gathered only inside this check; enchant_value
		// indexes the per-level effect name arrays.
		if (0 <= PlayerPrefs.GetInt("GRAPHIC_HIGH", 0))
		{
			if (!string.IsNullOrEmpty(diceEffect.tailEffectName[dice.enchant_value]))
			{
				diceObject._tailEffect = (ResourceManager.Load("Effect/Prefab/dice/" + diceEffect.tailEffectName[dice.enchant_value]) as GameObject);
			}
			if (!string.IsNullOrEmpty(diceEffect.bounceEffectName[dice.enchant_value]))
			{
				// Slot 0 is named from the dice ID padded to two digits, e.g. ID 7 gives
				// dice_effect_bounce_07_0; slot 1 comes from the enchant-level table.
				diceObject._bounceEffect[0] = (ResourceManager.Load(string.Format("Effect/Prefab/dice/dice_effect_bounce_{0}_0", dice.iteminfo_dice_ID.ToString("D2"))) as GameObject);
				diceObject._bounceEffect[1] = (ResourceManager.Load("Effect/Prefab/dice/" + diceEffect.bounceEffectName[dice.enchant_value]) as GameObject);
			}
			// A throw effect is built only for a non-negative enchant level and a name that is
			// neither empty nor "-1"; it is parented under ingameMain.ParticleEffectRoot and kept
			// inactive.
			if (dice.enchant_value >= 0L && !string.Equals(diceEffect.throwEffectName[dice.enchant_value], "-1") && !string.IsNullOrEmpty(diceEffect.throwEffectName[dice.enchant_value]))
			{
				diceObject._throwEffect = NGUITools.AddChild(ingameMain.ParticleEffectRoot, ResourceManager.Load<GameObject>("Effect/Prefab/dice/" + diceEffect.throwEffectName[dice.enchant_value]));
				diceObject._throwEffect.SetActive(false);
			}
			else
			{
				diceObject._throwEffect = null;
			}
			shadowAnimationNameSuffix = diceEffect.shadowAnimationNameSuffix;
		}
		DICE_PREFAB_DATA dicePrefabData = DataManager.instance.GetDicePrefab(itemInfo.itemInfoID);
		// Only the first die's model decides whether the whole set is turned to its rolled face in
		// Throw.
		bool rotationChecked = false;
		for (int i = 0; i < diceObject._object.Length; i++)
		{
			diceObject._object[i] = new GameObject(playerIndex.ToString() + "_Player_Dice" + (i + 1).ToString());
			diceObject._dice_root_object[i] = new GameObject("dice_Tr");
			diceObject._diceShadowRootObject[i] = new GameObject("dice_Tr_shadow");
			Animation animation = diceObject._dice_root_object[i].AddComponent<Animation>();
			Animation shadowAnimation = diceObject._diceShadowRootObject[i].AddComponent<Animation>();
			// Clip names run from 01 to animationCount per seat, e.g. seat index 0 with j = 0
			// gives the prefix followed by 1_01; ThrowDice later picks among them at random.
			for (int j = 0; j < diceEffect.animationCount; j++)
			{
				int clipNumber = j + 1;
				int playerNumber = playerIndex + 1;
				string clipName = diceEffect.animationNamePrefix + playerNumber.ToString() + "_" + clipNumber.ToString("D2");
				animation.AddClip(ResourceManager.Load("Effect/anim/" + clipName) as AnimationClip, clipName);
				// A shadow clip is added only when a suffix was set and that resource exists, so
				// the shadow animation may hold fewer clips than the die's.
				if (shadowAnimationNameSuffix.Length > 0)
				{
					string shadowClipName = clipName + shadowAnimationNameSuffix;
					if (ResourceManager.Has("Effect/anim/" + shadowClipName))
					{
						shadowAnimation.AddClip(ResourceManager.Load("Effect/anim/" + shadowClipName) as AnimationClip, shadowClipName);
					}
				}
			}
			// The shop icon path is stripped from the item's prefab name, and a non-empty per-slot
			// name from the prefab table overrides it; the result is loaded upper-cased from
			// Dice/.
			string prefabName = itemInfo.prefabName.Replace("/icon_group/img_shop/", string.Empty);
			if (dicePrefabData != null && dicePrefabData.prefabName[i].Length > 0)
			{
				prefabName = dicePrefabData.prefabName[i];
			}
			string shadowPrefabName = string.Empty;
			if (dicePrefabData != null && 0 <= PlayerPrefs.GetInt("GRAPHIC_HIGH", 0))
			{
				shadowPrefabName = dicePrefabData.shadowPrefabName;
			}
			// The visible model sits under dice_Tr, so the root's clip moves it while Throw turns
			// this inner object to the rolled face.
			diceObject._dice_object[i] = NGUITools.AddChild(diceObject._dice_root_object[i], ResourceManager.Load("Dice/" + prefabName.ToUpper()) as GameObject);
			diceObject._dice_root_object[i].transform.SetParent(diceObject._object[i]);
			diceObject._diceShadowObject[i] = null;
			if (shadowPrefabName.Length > 0)
			{
				GameObject shadowPrefab = ResourceManager.Load("Dice/" + shadowPrefabName) as GameObject;
				GameObject shadowObject = NGUITools.AddChild(diceObject._diceShadowRootObject[i], shadowPrefab);
				// Copies the prefab's own local rotation onto the instance after it is parented.
				shadowObject.transform.localRotation = shadowPrefab.transform.localRotation;
			}
			diceObject._diceShadowRootObject[i].transform.SetParent(diceObject._object[i]);
			diceObject._object[i].transform.SetParent(this._diceList);
			if (!rotationChecked)
			{
				rotationChecked = true;
				// A NoneRotateDice component on the model turns off the face rotation Throw would
				// otherwise apply.
				if (diceObject._dice_object[i].GetComponent<NoneRotateDice>() != null)
				{
					diceObject._throwInfo._throwRotation = false;
				}
				else
				{
					diceObject._throwInfo._throwRotation = true;
				}
			}
			// An optional dice_anim child carries the number animation played by
			// PlayThrowAnimation; a null here makes that step skip.
			Transform diceAnimTransform = util.FindChildRecursive(diceObject._dice_object[i].transform, "dice_anim", false);
			if (diceAnimTransform != null)
			{
				diceObject._diceNumAniComp[i] = diceAnimTransform.GetComponent<Animation>();
			}
			else
			{
				diceObject._diceNumAniComp[i] = null;
			}
			// Each die root gets a bounce handler given this set's bounce effects and sound names,
			// plus its seat and slot indexes.
			DiceBounceEffect bounceEffect = util.GetOrAddComponent<DiceBounceEffect>(diceObject._dice_root_object[i]);
			bounceEffect._Particle_Root = this._diceRoot.transform.Find("ParticleRoot");
			bounceEffect._Bounce_Effect = diceObject._bounceEffect;
			bounceEffect._Bounce_Sound = diceObject._bouncesSound;
			bounceEffect._Dice_Root = diceObject._dice_root_object[i].transform;
			bounceEffect.Player_Index = playerIndex;
			bounceEffect.Dice_Index = i;
			// NGUITools.SetLayer applies the Dice layer to the die object and all its children.
			NGUITools.SetLayer(diceObject._object[i], LayerMask.NameToLayer("Dice"));
		}
		diceObject._swingSound = "Sound/" + itemInfo.swingSoundName;
		for (int k = 0; k < diceObject._bouncesSound.Length; k++)
		{
			// Bounce sound names get the slot index appended, e.g. Sound/ + boundSoundName + 0 for
			// the first.
			diceObject._bouncesSound[k] = "Sound/" + itemInfo.boundSoundName + k.ToString();
		}
		this._diceObjectList.Add(playerIndex, diceObject);
	}

	/// <summary>
	/// Builds the same per-die structure as SetupMainDice from the second dice item and stores it
	/// in _secondDiceObjectList, which ThrowDice uses when the thrown dice ID matches the equipped
	/// second dice.
	/// </summary>
	public void SetupSecondDice(ingame_main ingameMain, int playerIndex, USER_ITEM_DICE dice)
	{
		ITEM_DICE itemInfo;
		DataManager.instance.GetItemInfo(dice.iteminfo_dice_ID, out itemInfo);
		if (itemInfo == null)
		{
			DataManager.instance.GetItemInfo(1, out itemInfo);
		}
		if (this._secondDiceObjectList.ContainsKey(playerIndex))
		{
			this._secondDiceObjectList.Remove(playerIndex);
		}
		cDiceObject diceObject = new cDiceObject();
		diceObject._diceInfo = itemInfo;
		DICE_EFFECT diceEffect = DataManager.instance.GetDiceEffect(itemInfo.itemInfoID);
		string shadowAnimationNameSuffix = string.Empty;
		if (0 <= PlayerPrefs.GetInt("GRAPHIC_HIGH", 0))
		{
			if (!string.IsNullOrEmpty(diceEffect.tailEffectName[dice.enchant_value]))
			{
				diceObject._tailEffect = (ResourceManager.Load("Effect/Prefab/dice/" + diceEffect.tailEffectName[dice.enchant_value]) as GameObject);
			}
			if (!string.IsNullOrEmpty(diceEffect.bounceEffectName[dice.enchant_value]))
			{
				diceObject._bounceEffect[0] = (ResourceManager.Load(string.Format("Effect/Prefab/dice/dice_effect_bounce_{0}_0", dice.iteminfo_dice_ID.ToString("D2"))) as GameObject);
				diceObject._bounceEffect[1] = (ResourceManager.Load("Effect/Prefab/dice/" + diceEffect.bounceEffectName[dice.enchant_value]) as GameObject);
			}
			if (dice.enchant_value >= 0L && !string.Equals(diceEffect.throwEffectName[dice.enchant_value], "-1") && !string.IsNullOrEmpty(diceEffect.throwEffectName[dice.enchant_value]))
			{
				diceObject._throwEffect = NGUITools.AddChild(ingameMain.ParticleEffectRoot, ResourceManager.Load<GameObject>("Effect/Prefab/dice/" + diceEffect.throwEffectName[dice.enchant_value]));
				diceObject._throwEffect.SetActive(false);
			}
			else
			{
				diceObject._throwEffect = null;
			}
			shadowAnimationNameSuffix = diceEffect.shadowAnimationNameSuffix;
		}
		DICE_PREFAB_DATA dicePrefabData = DataManager.instance.GetDicePrefab(itemInfo.itemInfoID);
		bool rotationChecked = false;
		for (int i = 0; i < diceObject._object.Length; i++)
		{
			diceObject._object[i] = new GameObject(playerIndex.ToString() + "_Player_Dice" + (i + 1).ToString());
			diceObject._dice_root_object[i] = new GameObject("dice_Tr");
			diceObject._diceShadowRootObject[i] = new GameObject("dice_Tr_shadow");
			Animation animation = diceObject._dice_root_object[i].AddComponent<Animation>();
			Animation shadowAnimation = diceObject._diceShadowRootObject[i].AddComponent<Animation>();
			for (int j = 0; j < diceEffect.animationCount; j++)
			{
				int clipNumber = j + 1;
				int playerNumber = playerIndex + 1;
				string clipName = diceEffect.animationNamePrefix + playerNumber.ToString() + "_" + clipNumber.ToString("D2");
				animation.AddClip(ResourceManager.Load("Effect/anim/" + clipName) as AnimationClip, clipName);
				if (shadowAnimationNameSuffix.Length > 0)
				{
					string shadowClipName = clipName + shadowAnimationNameSuffix;
					if (ResourceManager.Has("Effect/anim/" + shadowClipName))
					{
						shadowAnimation.AddClip(ResourceManager.Load("Effect/anim/" + shadowClipName) as AnimationClip, shadowClipName);
					}
				}
			}
			string prefabName = itemInfo.prefabName.Replace("/icon_group/img_shop/", string.Empty);
			if (dicePrefabData != null && dicePrefabData.prefabName[i].Length > 0)
			{
				prefabName = dicePrefabData.prefabName[i];
			}
			string shadowPrefabName = string.Empty;
			if (dicePrefabData != null && 0 <= PlayerPrefs.GetInt("GRAPHIC_HIGH", 0))
			{
				shadowPrefabName = dicePrefabData.shadowPrefabName;
			}
			diceObject._dice_object[i] = NGUITools.AddChild(diceObject._dice_root_object[i], ResourceManager.Load("Dice/" + prefabName.ToUpper()) as GameObject);
			diceObject._dice_root_object[i].transform.SetParent(diceObject._object[i]);
			diceObject._diceShadowObject[i] = null;
			if (shadowPrefabName.Length > 0)
			{
				GameObject shadowPrefab = ResourceManager.Load("Dice/" + shadowPrefabName) as GameObject;
				GameObject shadowObject = NGUITools.AddChild(diceObject._diceShadowRootObject[i], shadowPrefab);
				shadowObject.transform.localRotation = shadowPrefab.transform.localRotation;
			}
			diceObject._diceShadowRootObject[i].transform.SetParent(diceObject._object[i]);
			diceObject._object[i].transform.SetParent(this._diceList);
			if (!rotationChecked)
			{
				rotationChecked = true;
				if (diceObject._dice_object[i].GetComponent<NoneRotateDice>() != null)
				{
					diceObject._throwInfo._throwRotation = false;
				}
				else
				{
					diceObject._throwInfo._throwRotation = true;
				}
			}
			Transform diceAnimTransform = util.FindChildRecursive(diceObject._dice_object[i].transform, "dice_anim", false);
			if (diceAnimTransform != null)
			{
				diceObject._diceNumAniComp[i] = diceAnimTransform.GetComponent<Animation>();
			}
			else
			{
				diceObject._diceNumAniComp[i] = null;
			}
			DiceBounceEffect bounceEffect = util.GetOrAddComponent<DiceBounceEffect>(diceObject._dice_root_object[i]);
			bounceEffect._Particle_Root = this._diceRoot.transform.Find("ParticleRoot");
			bounceEffect._Bounce_Effect = diceObject._bounceEffect;
			bounceEffect._Bounce_Sound = diceObject._bouncesSound;
			bounceEffect._Dice_Root = diceObject._dice_root_object[i].transform;
			bounceEffect.Player_Index = playerIndex;
			bounceEffect.Dice_Index = i;
			NGUITools.SetLayer(diceObject._object[i], LayerMask.NameToLayer("Dice"));
		}
		diceObject._swingSound = "Sound/" + itemInfo.swingSoundName;
		for (int k = 0; k < diceObject._bouncesSound.Length; k++)
		{
			diceObject._bouncesSound[k] = "Sound/" + itemInfo.boundSoundName + k.ToString();
		}
		this._secondDiceObjectList.Add(playerIndex, diceObject);
	}

	/// <summary>
	/// Arms one seat's set with up to three face values; a value of zero or less leaves that slot
	/// out. The set is the main one when diceId matches the equipped main dice, else the second one
	/// when its ID is positive and matches, else the main one during the story tutorial; any other
	/// case logs an error and returns.
	/// </summary>
	public void ThrowDice(ingame_main.Player pl, int playerIndex, int diceId, int diceNum1, int diceNum2, int diceNum3)
	{
		cDiceObject diceObject = null;
		// Reset first so a main throw moves Update back to the main table.
		this._isThrowSecondDice = false;
		if (pl.EquipInfo.dice.iteminfo_dice_ID == diceId)
		{
			if (!this._diceObjectList.ContainsKey(playerIndex))
			{
				return;
			}
			diceObject = this._diceObjectList[playerIndex];
		}
		else if (pl.EquipInfo.secondDice.iteminfo_dice_ID > 0 && pl.EquipInfo.secondDice.iteminfo_dice_ID == diceId)
		{
			if (!this._secondDiceObjectList.ContainsKey(playerIndex))
			{
				return;
			}
			diceObject = this._secondDiceObjectList[playerIndex];
			this._isThrowSecondDice = true;
		}
		else if (StorymodeManager.Instance._isTutorial)
		{
			if (!this._diceObjectList.ContainsKey(playerIndex))
			{
				return;
			}
			diceObject = this._diceObjectList[playerIndex];
		}
		if (diceObject == null)
		{
			GodLib.MLog.LogError("diceObject == null id:" + diceId);
			return;
		}
		diceObject._throwInfo._throwDice = true;
		diceObject._throwInfo._showThrowEffect = true;
		diceObject._throwInfo._displayTime = 0f;
		diceObject._throwInfo._dicenum[0] = diceNum1;
		diceObject._throwInfo._dicenum[1] = diceNum2;
		diceObject._throwInfo._dicenum[2] = diceNum3;
		// Count of dice actually thrown, which GetEndPos uses to spread them; e.g. values 4, 0, 2
		// give a count of 2.
		int diceCount = 0;
		for (int i = 0; i < diceObject._throwInfo._dicenum.Length; i++)
		{
			if (diceObject._throwInfo._dicenum[i] > 0)
			{
				diceCount++;
			}
		}
		List<string> usedClips = new List<string>();
		for (int j = 0; j < 3; j++)
		{
			if (diceObject._throwInfo._dicenum[j] > 0)
			{
				diceObject._object[j].gameObject.SetActive(true);
				diceObject._object[j].transform.position = Vector3.zero;
				// Staggers dice by 0.2 s; the 0.001 keeps die 0 above zero so UpdateDice's
				// countdown fires it.
				diceObject._throwInfo._delayTime[j] = (float)j * 0.2f + 0.001f;
				Animation animation = diceObject._dice_root_object[j].GetComponent<Animation>();
				Animation shadowAnimation = diceObject._diceShadowRootObject[j].GetComponent<Animation>();
				string clipName;
				string shadowClipName;
				// Draws random clip indexes until the clip is not used by an earlier die in this
				// throw, so dice never share a path; this loop ends only if the set has at least
				// as many clips as dice thrown.
				while (true)
				{
					int index = UnityEngine.Random.Range(0, animation.GetClipCount());
					clipName = util.GetAnimationClip(index, animation);
					// The same index picks the shadow clip, pairing it with the die clip by
					// position.
					shadowClipName = util.GetAnimationClip(index, shadowAnimation);
					if (!usedClips.Contains(clipName))
					{
						break;
					}
				}
				usedClips.Add(clipName);
				diceObject._playAnimation[j] = clipName;
				diceObject._playShadowAnimation[j] = string.Empty;
				if (shadowClipName.Length > 0)
				{
					diceObject._playShadowAnimation[j] = shadowClipName;
				}
				// The number animation name uses the two-digit item ID and the face, e.g. item 3
				// rolling 5 gives anim_dice_03_5.
				diceObject._diceNumAnimationName[j] = string.Format("anim_dice_{0}_{1}", diceObject._diceInfo.itemInfoID.ToString("D2"), diceObject._throwInfo._dicenum[j]);
				diceObject._throwInfo._endPos[j] = this.GetEndPos(j, diceCount);
				// Roots stay inactive until Throw activates them after the delay.
				diceObject._dice_root_object[j].SetActive(false);
				diceObject._diceShadowRootObject[j].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Returns a jittered end position for a die slot, given how many dice are thrown. Example:
	/// with one die, slot 0 lands at x in -0.1..0.1 and z in 0..0.2; with two, slot 0 centres near
	/// (-0.2, -0.2) and slot 1 near (0.2, 0). Slot 2 uses its own range whatever the count, and
	/// indexes outside 0..2 get zero.
	/// </summary>
	private Vector3 GetEndPos(int index, int throw_dice_count)
	{
		switch (index)
		{
		case 0:
		{
			if (throw_dice_count == 1)
			{
				return new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), 0f, UnityEngine.Random.Range(-0.1f, 0.1f) + 0.1f);
			}
			if (throw_dice_count == 2)
			{
				return new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f) - 0.2f, 0f, UnityEngine.Random.Range(-0.1f, 0.1f) - 0.2f);
			}
			return new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f) - 0.25f, 0f, UnityEngine.Random.Range(-0.1f, 0.1f) - 0.25f);
		}
		case 1:
		{
			if (throw_dice_count == 2)
			{
				return new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f) + 0.2f, 0f, UnityEngine.Random.Range(-0.1f, 0.1f));
			}
			return new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f) + 0.3f, 0f, UnityEngine.Random.Range(-0.1f, 0.1f) - 0.05f);
		}
		case 2:
			return new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f) - 0.05f, 0f, UnityEngine.Random.Range(0f, 0.2f) + 0.2f);
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Hides the seat's main set, which must exist, and its second set if any, clearing the shared
	/// second-dice flag; it then removes every child of the shared ParticleRoot, not only this
	/// seat's.
	/// </summary>
	public void HideDice(int playerIndex)
	{
		this.HideDice(this._diceObjectList[playerIndex]);
		if (this._secondDiceObjectList.ContainsKey(playerIndex))
		{
			this.HideDice(this._secondDiceObjectList[playerIndex]);
			this._isThrowSecondDice = false;
		}
		this.DestroyParticle();
	}

	private void HideDice(cDiceObject diceObject)
	{
		// Clearing _throwDice makes UpdateDice skip this set until the next ThrowDice.
		diceObject._throwInfo._throwDice = false;
		diceObject._throwInfo._showThrowEffect = false;
		if (diceObject._throwEffect != null)
		{
			diceObject._throwEffect.SetActive(false);
		}
		for (int i = 0; i < diceObject._object.Length; i++)
		{
			Animation animation = diceObject._dice_root_object[i].GetComponent<Animation>();
			if (animation != null)
			{
				animation.Stop();
			}
			Animation shadowAnimation = diceObject._diceShadowRootObject[i].GetComponent<Animation>();
			if (shadowAnimation != null)
			{
				shadowAnimation.Stop();
			}
			diceObject._object[i].gameObject.SetActive(false);
			this.DestroyTailParticle(diceObject._object[i]);
		}
	}

	/// <summary>
	/// Shows one die at its end position, turns the model to the rolled face when allowed, starts
	/// its clips and tail effect, and plays the set's swing sound; slots with no face value are
	/// skipped.
	/// </summary>
	private void Throw(cDiceObject diceObject, int throwDiceIndex)
	{
		if (diceObject._throwInfo._dicenum[throwDiceIndex] <= 0)
		{
			return;
		}
		diceObject._dice_root_object[throwDiceIndex].SetActive(true);
		diceObject._diceShadowRootObject[throwDiceIndex].SetActive(true);
		diceObject._object[throwDiceIndex].transform.localPosition = diceObject._throwInfo._endPos[throwDiceIndex];
		if (diceObject._throwInfo._throwRotation)
		{
			diceObject._dice_object[throwDiceIndex].transform.localRotation = Quaternion.Euler(this.GetRotationForDiceNum(diceObject._throwInfo._dicenum[throwDiceIndex]));
		}
		this.PlayThrowAnimation(diceObject, throwDiceIndex);
		this.AddTailParticle(diceObject, throwDiceIndex);
		SoundInfo sound = new SoundInfo();
		sound.soundName = diceObject._swingSound;
		sound.isBGM = false;
		SoundManager.instance.Play(sound);
	}

	private Vector3 GetFromPositionForPlayerIndex(int playerIndex)
	{
		Vector3 result = Vector3.zero;
		switch (playerIndex)
		{
		case 0:
			result = new Vector3(3f, -3f, 0f);
			break;
		case 1:
			result = new Vector3(-3f, -3f, 0f);
			break;
		case 2:
			result = new Vector3(-3f, 0f, 0f);
			break;
		case 3:
			result = new Vector3(3f, 0f, 0f);
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps a face value of 1 to 6 to Euler angles for the model; any other value gives no
	/// rotation.
	/// </summary>
	private Vector3 GetRotationForDiceNum(int diceNum)
	{
		Vector3 result = Vector3.zero;
		switch (diceNum)
		{
		case 1:
			result = new Vector3(0f, 0f, 0f);
			break;
		case 2:
			result = new Vector3(-90f, 0f, 0f);
			break;
		case 3:
			result = new Vector3(0f, -90f, 0f);
			break;
		case 4:
			result = new Vector3(0f, 90f, 0f);
			break;
		case 5:
			result = new Vector3(90f, 0f, 0f);
			break;
		case 6:
			result = new Vector3(180f, 0f, 0f);
			break;
		}
		return result;
	}

	/// <summary>
	/// Replaces any existing ParticleRoot under DiceRoot with a fresh, empty one of that name,
	/// which DestroyParticle and the bounce handlers look up by name.
	/// </summary>
	private void InitParticle()
	{
		Transform particleRoot = this._diceRoot.transform.Find("ParticleRoot");
		if (particleRoot != null)
		{
			UnityEngine.Object.Destroy(particleRoot.gameObject);
		}
		GameObject newParticleRoot = NGUITools.AddChild(this._diceRoot);
		newParticleRoot.name = "ParticleRoot";
	}

	private void DestroyParticle()
	{
		Transform particleRoot = this._diceRoot.transform.Find("ParticleRoot");
		if (particleRoot != null)
		{
			// Indexing by i stays valid because Object.Destroy takes effect only after the current
			// frame's update.
			for (int i = 0; i < particleRoot.childCount; i++)
			{
				Transform child = particleRoot.GetChild(i);
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
	}

	private void PlayThrowAnimation(cDiceObject diceObject, int throwDiceIndex)
	{
		Animation animation = diceObject._dice_root_object[throwDiceIndex].GetComponent<Animation>();
		// A clip that is already playing is left alone; otherwise the root is stopped and the
		// chosen clip starts at once.
		if (animation != null && !animation.IsPlaying(diceObject._playAnimation[throwDiceIndex]))
		{
			animation.Stop();
			animation.PlayQueued(diceObject._playAnimation[throwDiceIndex], QueueMode.PlayNow);
		}
		if (diceObject._playShadowAnimation[throwDiceIndex].Length > 0)
		{
			Animation shadowAnimation = diceObject._diceShadowRootObject[throwDiceIndex].GetComponent<Animation>();
			if (shadowAnimation != null && !shadowAnimation.IsPlaying(diceObject._playShadowAnimation[throwDiceIndex]))
			{
				shadowAnimation.Stop();
				shadowAnimation.PlayQueued(diceObject._playShadowAnimation[throwDiceIndex], QueueMode.PlayNow);
			}
		}
		// The number animation needs both the dice_anim component found during setup and a name
		// set by ThrowDice.
		if (diceObject._diceNumAniComp[throwDiceIndex] != null && diceObject._diceNumAnimationName[throwDiceIndex] != string.Empty)
		{
			diceObject._diceNumAniComp[throwDiceIndex].Stop();
			diceObject._diceNumAniComp[throwDiceIndex].PlayQueued(diceObject._diceNumAnimationName[throwDiceIndex], QueueMode.PlayNow);
		}
	}

	/// <summary>
	/// Removes any earlier TailEF on this die root, then attaches a fresh copy of the set's tail
	/// effect under that name, if the set has one.
	/// </summary>
	private void AddTailParticle(cDiceObject diceObject, int throwDiceIndex)
	{
		this.DestroyTailParticle(diceObject._dice_root_object[throwDiceIndex]);
		if (diceObject._tailEffect != null)
		{
			GameObject tailObject = NGUITools.AddChild(diceObject._dice_root_object[throwDiceIndex], diceObject._tailEffect);
			tailObject.name = "TailEF";
		}
	}

	private void DestroyTailParticle(GameObject diceObject)
	{
		// Transform.Find with a plain name looks only among the direct children of the given
		// object.
		Transform tail = diceObject.transform.Find("TailEF");
		if (tail != null)
		{
			UnityEngine.Object.Destroy(tail.gameObject);
		}
	}

	private void ShowThrowEffect(cDiceObject diceObject)
	{
		// Clearing the flag first makes UpdateDice run this once per throw; the throw effect
		// object is handed to util.DelayDeactiveByEffectAlive as a coroutine on this manager.
		diceObject._throwInfo._showThrowEffect = false;
		if (diceObject._throwEffect != null)
		{
			base.StartCoroutine(util.DelayDeactiveByEffectAlive(diceObject._throwEffect, false));
		}
	}
}
