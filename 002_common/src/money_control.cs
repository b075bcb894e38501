/*
 * Animates in-game money changes: coin effects flying between player HUDs or a bank object, HUD
 * money counters rolling between values, and rank badges changing after a transfer. Each public
 * On* entry point casts its player argument, creates a util.Synchronizer, starts a Direction
 * coroutine and returns the synchronizer at once; the coroutine calls SetFinish when its sequence
 * ends. Transfers run through PlayMoveMoney, where HUD index -1 stands for the bank side.
 * Concurrent transfers share the per-HUD in-flight counters, the running total text and the
 * current from/to pair. Init must run before anything else so the prefabs and the money info text
 * exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class money_control : MonoBehaviour
{
	/// <summary>
	/// Fly effect used when index -1 is the source, and as the target when the source is -1, HUD 0
	/// or HUD 2.
	/// </summary>
	private GameObject _moneyFlyBank;

	/// <summary>
	/// Target fly effect for index -1 when the source is HUD 1 or HUD 3.
	/// </summary>
	private GameObject _moneyFlyBankReverse;

	/// <summary>
	/// Shared floating text that shows the total of all money currently in flight. It is found
	/// under the UI root in LoadPrefab and hidden once no transfer is counted on either side.
	/// </summary>
	private GameObject _moneyText;

	/// <summary>
	/// Running total added by DirectionSendMoneyToMoneyBox and reset to 0 by
	/// DirectionGetMoneyFromMoneyBox; it is written into the reward block alert.
	/// </summary>
	public long _chargedTax;

	/// <summary>
	/// Total shown on _moneyText. The first transfer that activates the text resets it, and
	/// overlapping transfers add their amounts to it.
	/// </summary>
	public long _curMoveMoney;

	private ingame_main _control;

	/// <summary>
	/// Time into the source fly clip at which the source HUD swaps its IN panel for its OUT panel.
	/// It is indexed by the money level of the source end amount (0..6), so it needs one entry per
	/// MONEY_LEVEL_VALUE entry.
	/// </summary>
	private float[] FROM_MONEY_FLY_EVENT = new float[]
	{
		0.18f,
		0.18f,
		0.18f,
		0.24f,
		0.3f,
		0.3f,
		0.42f
	};

	/// <summary>
	/// Same switch time for the target fly clip, indexed by the money level of the target end
	/// amount. It is compared with '&gt;' rather than '&gt;='.
	/// </summary>
	private float[] TO_MONEY_FLY_EVENT = new float[]
	{
		0.14f,
		0.14f,
		0.14f,
		0.16f,
		0.18f,
		0.24f,
		0.3f
	};

	/// <summary>
	/// Level thresholds given as percentages of the room's roomGameStart. GetMoneyLevel scales
	/// them, and the resulting level selects the clip numbers 01..07.
	/// </summary>
	private long[] MONEY_LEVEL_VALUE = new long[]
	{
		1L,
		3L,
		5L,
		15L,
		35L,
		60L,
		100L
	};

	/// <summary>
	/// Per-HUD panels indexed by HUD index 0..3. The IN panels show the amount before a change, and
	/// the OUT panels below show it after.
	/// </summary>
	private GameObject[] _hudMoneyIN = new GameObject[4];

	private GameObject[] _hudMoneyOUT = new GameObject[4];

	/// <summary>
	/// Fly effects per HUD. The forward or reverse copy is chosen by which sides take part in the
	/// transfer.
	/// </summary>
	private GameObject[] _hudMoneyFly = new GameObject[4];

	private GameObject[] _hudMoneyFlyReverse = new GameObject[4];

	/// <summary>
	/// Count of transfers in progress per side, stored at HUD index + 1, so slot 0 counts the -1
	/// side and slots 1..4 count HUDs 0..3.
	/// </summary>
	private int[] _hudMoveMoneyCount = new int[5];

	/// <summary>
	/// The from/to pair of the transfer in progress; -1 when idle. Only the most recently started
	/// pair is held.
	/// </summary>
	private int _curFromHUDIdx = -1;

	private int _curToHUDIdx = -1;

	/// <summary>
	/// Must be called before any other member, because LoadPrefab needs _control to reach the UI
	/// root.
	/// </summary>
	public void Init(ingame_main control)
	{
		this._control = control;
		this.LoadPrefab();
	}

	/// <summary>
	/// Instantiates four copies of each HUD prefab, numbered from loop index + 1 in two digits
	/// (index 0 loads "..._01_IN"), and leaves every object inactive until a transfer shows it. It
	/// also zeroes the transfer counters.
	/// </summary>
	private void LoadPrefab()
	{
		for (int i = 0; i < this._hudMoneyIN.Length; i++)
		{
			string path = string.Format("Prefab/INGAME_OBJECT_MONEY_HUD_{0:D2}_IN", i + 1);
			this._hudMoneyIN[i] = UnityEngine.Object.Instantiate<GameObject>(ResourceManager.Load<GameObject>(path));
			this._hudMoneyIN[i].SetActive(false);
		}
		for (int j = 0; j < this._hudMoneyOUT.Length; j++)
		{
			string path2 = string.Format("Prefab/INGAME_OBJECT_MONEY_HUD_{0:D2}_OUT", j + 1);
			this._hudMoneyOUT[j] = UnityEngine.Object.Instantiate<GameObject>(ResourceManager.Load<GameObject>(path2));
			this._hudMoneyOUT[j].SetActive(false);
		}
		for (int k = 0; k < this._hudMoneyFly.Length; k++)
		{
			string path3 = string.Format("Prefab/INGAME_OBJECT_MONEY_FLY_HUD_{0:D2}", k + 1);
			this._hudMoneyFly[k] = UnityEngine.Object.Instantiate<GameObject>(ResourceManager.Load<GameObject>(path3));
			this._hudMoneyFly[k].SetActive(false);
		}
		for (int l = 0; l < this._hudMoneyFlyReverse.Length; l++)
		{
			string path4 = string.Format("Prefab/INGAME_OBJECT_MONEY_FLY_HUD_{0:D2}_REVERSE", l + 1);
			this._hudMoneyFlyReverse[l] = UnityEngine.Object.Instantiate<GameObject>(ResourceManager.Load<GameObject>(path4));
			this._hudMoneyFlyReverse[l].SetActive(false);
		}
		for (int m = 0; m < this._hudMoveMoneyCount.Length; m++)
		{
			this._hudMoveMoneyCount[m] = 0;
		}
		this._moneyFlyBank = UnityEngine.Object.Instantiate<GameObject>(ResourceManager.Load<GameObject>("Prefab/INGAME_OBJECT_MONEY_FLY_BANK"));
		this._moneyFlyBank.SetActive(false);
		this._moneyFlyBankReverse = UnityEngine.Object.Instantiate<GameObject>(ResourceManager.Load<GameObject>("Prefab/INGAME_OBJECT_MONEY_FLY_BANK_REVERSE"));
		this._moneyFlyBankReverse.SetActive(false);
		this._moneyText = util.FindChildRecursive(this._control.GetUIRoot().transform, "effect_MoneyInfo", false).gameObject;
		this._moneyText.SetActive(false);
	}

	/// <summary>
	/// Returns the first level whose threshold MONEY_LEVEL_VALUE[i] * roomGameStart / 100 is
	/// strictly above money, or 6 when none is. Example: roomGameStart 1000 gives thresholds 10,
	/// 30, 50, 150, 350, 600, 1000, so 40 is level 2 and 1000 or more is level 6. Integer division
	/// truncates each threshold before the compare.
	/// </summary>
	private int GetMoneyLevel(long money)
	{
		long roomGameStart = GameGlobal.Instance().RoomInfo.roomGameStart;
		for (int i = 0; i < this.MONEY_LEVEL_VALUE.Length; i++)
		{
			if (money < this.MONEY_LEVEL_VALUE[i] * roomGameStart / 100L)
			{
				return i;
			}
		}
		return this.MONEY_LEVEL_VALUE.Length - 1;
	}

	/// <summary>
	/// True when at most one transfer is counted on this side. Callers check after their own
	/// increment at 261, so true means the caller is the only transfer there. An index of -1 reads
	/// slot 0.
	/// </summary>
	private bool IsLastDirectionMoveMoney(int hudIdx)
	{
		return 1 >= this._hudMoveMoneyCount[hudIdx + 1];
	}

	/// <summary>
	/// Plays one transfer from fromHUDIdx to toHUDIdx (-1 is the bank side). The coroutine waits
	/// for a conflicting pair, opens the HUD panels, flies the coins out of the source, then into
	/// the target, and finally closes panels that no other transfer still uses. Nothing happens
	/// unless the source start amount is above its end amount.
	/// </summary>
	public IEnumerator PlayMoveMoney(int fromHUDIdx, int toHUDIdx, long fromMoney_start, long fromMoney_end, long toMoney_start, long toMoney_end)
	{
		// The moved amount comes only from the source side. Bank-source callers pass (amount, 0)
		// so that this difference is the amount.
		long moveMoneyValue = fromMoney_start - fromMoney_end;
		if (moveMoneyValue > 0L)
		{
			// Waits one frame at a time while the same pair, or the same pair reversed, is the
			// current transfer.
			while ((this._curFromHUDIdx == toHUDIdx && this._curToHUDIdx == fromHUDIdx) || (this._curFromHUDIdx == fromHUDIdx && this._curToHUDIdx == toHUDIdx))
			{
				yield return null;
			}
			this._curFromHUDIdx = fromHUDIdx;
			this._curToHUDIdx = toHUDIdx;
			// Set for the whole sequence and cleared at the end, even if other transfers are still
			// running.
			this._control.IsInMovingMoney = true;
			int fromMoneyLevelIN = this.GetMoneyLevel(fromMoney_start);
			int fromMoneyLevelOUT = this.GetMoneyLevel(fromMoney_end);
			int toMoneyLevelIN = this.GetMoneyLevel(toMoney_start);
			int toMoneyLevelOUT = this.GetMoneyLevel(toMoney_end);
			int moveMoneyLevel = this.GetMoneyLevel(moveMoneyValue);
			// IN-panel clips use the start levels and OUT-panel clips use the end levels, each
			// shifted by one to the two-digit clip number.
			string fromMoneyAppear = string.Format("ingame_object_money_hud_appear_{0:D2}", fromMoneyLevelIN + 1);
			string fromMoneyChange = string.Format("ingame_object_money_hud_change_{0:D2}", fromMoneyLevelIN + 1);
			string fromMoneyChangeOut = string.Format("ingame_object_money_hud_change_disappear_{0:D2}", fromMoneyLevelIN + 1);
			string fromMoneyChangeIn = string.Format("ingame_object_money_hud_change_appear_{0:D2}", fromMoneyLevelOUT + 1);
			string fromMoneyStand = string.Format("ingame_object_money_hud_stand_{0:D2}", fromMoneyLevelOUT + 1);
			string fromMoneyDisappear = string.Format("ingame_object_money_hud_disappear_{0:D2}", fromMoneyLevelOUT + 1);
			string toMoneyAppear = string.Format("ingame_object_money_hud_appear_{0:D2}", toMoneyLevelIN + 1);
			string toMoneyChange = string.Format("ingame_object_money_hud_change_{0:D2}", toMoneyLevelIN + 1);
			string toMoneyChangeOut = string.Format("ingame_object_money_hud_change_disappear_{0:D2}", toMoneyLevelIN + 1);
			string toMoneyChangeIn = string.Format("ingame_object_money_hud_change_appear_{0:D2}", toMoneyLevelOUT + 1);
			string toMoneyDisappear = string.Format("ingame_object_money_hud_disappear_{0:D2}", toMoneyLevelOUT + 1);
			GameObject fromHudMoneyFly = null;
			int fromHudIndex = 0;
			// Only -1..3 are mapped. HUDs 1 and 3 use the reverse fly copies. fromHudIndex selects
			// the clip numbering: HUDs 0 and 1 use "hud_01" and HUDs 2 and 3 use "hud_03".
			switch (fromHUDIdx)
			{
			case -1:
				fromHudMoneyFly = this._moneyFlyBank;
				break;
			case 0:
				fromHudMoneyFly = this._hudMoneyFly[0];
				break;
			case 1:
				fromHudMoneyFly = this._hudMoneyFlyReverse[1];
				break;
			case 2:
				fromHudMoneyFly = this._hudMoneyFly[2];
				fromHudIndex = 2;
				break;
			case 3:
				fromHudMoneyFly = this._hudMoneyFlyReverse[3];
				fromHudIndex = 2;
				break;
			}
			GameObject toHudMoneyFly = null;
			int toHudIndex = -1;
			// The target object and clip number depend on the source. With HUD 1 or 3 as source,
			// most targets switch to the reverse copy and a swapped clip number; for example, from
			// 1 to 2 uses _hudMoneyFlyReverse[2] with clip "hud_04". toHudIndex stays -1 only for
			// the bank side.
			switch (toHUDIdx)
			{
			case -1:
				if (fromHUDIdx == 1 || fromHUDIdx == 3)
				{
					toHudMoneyFly = this._moneyFlyBankReverse;
				}
				else
				{
					toHudMoneyFly = this._moneyFlyBank;
				}
				break;
			case 0:
				if (fromHUDIdx == 1 || fromHUDIdx == 3)
				{
					toHudMoneyFly = this._hudMoneyFlyReverse[0];
					toHudIndex = 1;
				}
				else
				{
					toHudMoneyFly = this._hudMoneyFly[0];
					toHudIndex = 0;
				}
				break;
			case 1:
				if (fromHUDIdx == 3)
				{
					toHudMoneyFly = this._hudMoneyFlyReverse[1];
					toHudIndex = 0;
				}
				else
				{
					toHudMoneyFly = this._hudMoneyFly[1];
					toHudIndex = 1;
				}
				break;
			case 2:
				if (fromHUDIdx == 1 || fromHUDIdx == 3)
				{
					toHudMoneyFly = this._hudMoneyFlyReverse[2];
					toHudIndex = 3;
				}
				else
				{
					toHudMoneyFly = this._hudMoneyFly[2];
					toHudIndex = 2;
				}
				break;
			case 3:
				if (fromHUDIdx == 1)
				{
					toHudMoneyFly = this._hudMoneyFlyReverse[3];
					toHudIndex = 2;
				}
				else
				{
					toHudMoneyFly = this._hudMoneyFly[3];
					toHudIndex = 3;
				}
				break;
			}
			string fromMoneyFly;
			// Example: a transfer from HUD 2 with moveMoneyLevel 3 plays
			// "ingame_object_money_fly_hud_03_expense_04".
			if (fromHUDIdx != -1)
			{
				fromMoneyFly = string.Format("ingame_object_money_fly_hud_{0:D2}_expense_{1:D2}", fromHudIndex + 1, moveMoneyLevel + 1);
			}
			else
			{
				fromMoneyFly = string.Format("ingame_object_money_fly_bank_expense_{0:D2}", moveMoneyLevel + 1);
			}
			string toMoneyFly;
			// Branches on toHudIndex, not toHUDIdx, but both are -1 only for the bank side.
			if (toHudIndex == -1)
			{
				toMoneyFly = string.Format("ingame_object_money_fly_bank_income_{0:D2}", moveMoneyLevel + 1);
			}
			else
			{
				toMoneyFly = string.Format("ingame_object_money_fly_hud_{0:D2}_income_{1:D2}", toHudIndex + 1, moveMoneyLevel + 1);
			}
			// Counts this transfer on both sides. The +1 offset lets index -1 use slot 0;
			// IsLastDirectionMoveMoney and the final cleanup read these counts.
			this._hudMoveMoneyCount[fromHUDIdx + 1]++;
			this._hudMoveMoneyCount[toHUDIdx + 1]++;
			// The first active transfer starts a new total and plays the intro clip; later
			// overlapping ones only add to the total.
			if (!this._moneyText.activeSelf)
			{
				this._curMoveMoney = moveMoneyValue;
				this._moneyText.SetActive(true);
				this._moneyText.GetComponent<Animation>().Play("ingame_money_info_in");
			}
			else
			{
				this._curMoveMoney += moveMoneyValue;
			}
			util.FindChildRecursive(this._moneyText.transform, "txt_money", true).gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(this._curMoveMoney, true);
			// Appear phase. When another transfer already shows the source IN panel, this one
			// waits on that clip's progress instead of restarting it. The target IN appear is
			// started without waiting when the source is a HUD.
			if (fromHUDIdx != -1)
			{
				if (toHUDIdx != -1 && this.IsLastDirectionMoveMoney(toHUDIdx))
				{
					this._hudMoneyIN[toHUDIdx].SetActive(true);
					this._hudMoneyIN[toHUDIdx].GetComponent<Animation>().Play(toMoneyAppear);
				}
				if (this.IsLastDirectionMoveMoney(fromHUDIdx))
				{
					this._hudMoneyIN[fromHUDIdx].SetActive(true);
					yield return base.StartCoroutine(util.WaitAnimation(this._hudMoneyIN[fromHUDIdx].GetComponent<Animation>(), fromMoneyAppear, null));
				}
				else
				{
					// Polls the appear clip each frame until it has played through or been
					// disabled.
					AnimationState animState;
					do
					{
						yield return new WaitForEndOfFrame();
						animState = this._hudMoneyIN[fromHUDIdx].GetComponent<Animation>()[fromMoneyAppear];
					}
					while (animState.normalizedTime < 1f && animState.enabled);
				}
			}
			else if (toHUDIdx != -1)
			{
				if (this.IsLastDirectionMoveMoney(toHUDIdx))
				{
					this._hudMoneyIN[toHUDIdx].SetActive(true);
					yield return base.StartCoroutine(util.WaitAnimation(this._hudMoneyIN[toHUDIdx].GetComponent<Animation>(), toMoneyAppear, null));
				}
				else
				{
					AnimationState animState;
					do
					{
						yield return new WaitForEndOfFrame();
						animState = this._hudMoneyIN[toHUDIdx].GetComponent<Animation>()[toMoneyAppear];
					}
					while (animState.normalizedTime < 1f && animState.enabled);
				}
			}
			// Source fly phase. Once the fly clip's time reaches FROM_MONEY_FLY_EVENT for the
			// source end level, the OUT panel is shown once (guarded by activeSelf) and the IN
			// panel plays its change-out clip.
			fromHudMoneyFly.SetActive(true);
			if (fromHUDIdx != -1)
			{
				this._hudMoneyIN[fromHUDIdx].SetActive(true);
				this._hudMoneyIN[fromHUDIdx].GetComponent<Animation>().Play(fromMoneyChange);
				fromHudMoneyFly.GetComponent<Animation>().Play(fromMoneyFly);
				AnimationState animState;
				do
				{
					yield return new WaitForEndOfFrame();
					animState = fromHudMoneyFly.GetComponent<Animation>()[fromMoneyFly];
					if (animState.time >= this.FROM_MONEY_FLY_EVENT[fromMoneyLevelOUT] && !this._hudMoneyOUT[fromHUDIdx].activeSelf)
					{
						this._hudMoneyOUT[fromHUDIdx].SetActive(true);
						this._hudMoneyOUT[fromHUDIdx].GetComponent<Animation>().Play(fromMoneyChangeIn);
						this._hudMoneyIN[fromHUDIdx].GetComponent<Animation>().Play(fromMoneyChangeOut);
					}
				}
				while (animState.normalizedTime < 1f && animState.enabled);
				// After the fly, the IN panel is hidden and the OUT panel settles on the stand
				// clip for the end amount.
				this._hudMoneyIN[fromHUDIdx].SetActive(false);
				this._hudMoneyOUT[fromHUDIdx].GetComponent<Animation>().Play(fromMoneyStand);
			}
			else
			{
				// Bank source: waits for the fly clip only, since no panel changes.
				yield return base.StartCoroutine(util.WaitAnimation(fromHudMoneyFly.GetComponent<Animation>(), fromMoneyFly, null));
			}
			fromHudMoneyFly.SetActive(false);
			// The total text plays its outro only when this transfer is the sole one counted on
			// both sides.
			if (this.IsLastDirectionMoveMoney(fromHUDIdx) && this.IsLastDirectionMoveMoney(toHUDIdx))
			{
				this._moneyText.GetComponent<Animation>().Play("ingame_money_info_out");
			}
			toHudMoneyFly.SetActive(true);
			toHudMoneyFly.GetComponent<Animation>().Play(toMoneyFly);
			// Maps the clip levels 1..7 onto the voice numbers: 2 becomes 1 and 4 becomes 3, so
			// moveMoneyLevel 3 plays voice 3; other values are kept.
			int voiceSoundIndex = moveMoneyLevel + 1;
			if (voiceSoundIndex == 2)
			{
				voiceSoundIndex = 1;
			}
			else if (voiceSoundIndex == 4)
			{
				voiceSoundIndex = 3;
			}
			// Voice choice: bank to HUD 0, or to HUD 2 in team play, plays In and bank to any
			// other HUD plays Out. HUD 0, or HUD 2 in team play, as source plays Out and any other
			// HUD source plays In; the target is not considered then.
			if (fromHUDIdx == -1)
			{
				if (toHUDIdx == 0 || (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) && toHUDIdx == 2))
				{
					SoundManager.instance.Play(new SoundInfo
					{
						soundName = string.Format("Sound/Voice_Ingame_Toll_In{0}", voiceSoundIndex),
						isBGM = false
					});
				}
				else
				{
					SoundManager.instance.Play(new SoundInfo
					{
						soundName = string.Format("Sound/Voice_Ingame_Toll_Out{0}", voiceSoundIndex),
						isBGM = false
					});
				}
			}
			else if (fromHUDIdx == 0 || (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) && fromHUDIdx == 2))
			{
				SoundManager.instance.Play(new SoundInfo
				{
					soundName = string.Format("Sound/Voice_Ingame_Toll_Out{0}", voiceSoundIndex),
					isBGM = false
				});
			}
			else
			{
				SoundManager.instance.Play(new SoundInfo
				{
					soundName = string.Format("Sound/Voice_Ingame_Toll_In{0}", voiceSoundIndex),
					isBGM = false
				});
			}
			// Target fly phase. Past 0.12 the target IN panel plays its change clip once
			// (aniEvent). Past TO_MONEY_FLY_EVENT for the target end level the OUT panel appears.
			// The else-if lets only one of these fire per frame.
			bool aniEvent = false;
			AnimationState animState2;
			do
			{
				yield return new WaitForEndOfFrame();
				animState2 = toHudMoneyFly.GetComponent<Animation>()[toMoneyFly];
				if (toHUDIdx != -1)
				{
					if (animState2.time > this.TO_MONEY_FLY_EVENT[toMoneyLevelOUT] && !this._hudMoneyOUT[toHUDIdx].activeSelf)
					{
						this._hudMoneyOUT[toHUDIdx].SetActive(true);
						this._hudMoneyIN[toHUDIdx].GetComponent<Animation>().Play(toMoneyChangeOut);
						this._hudMoneyOUT[toHUDIdx].GetComponent<Animation>().Play(toMoneyChangeIn);
					}
					else if (animState2.time > 0.12f && !aniEvent)
					{
						this._hudMoneyIN[toHUDIdx].GetComponent<Animation>().Play(toMoneyChange);
						aniEvent = true;
					}
				}
			}
			while (animState2.normalizedTime < 1f && animState2.enabled);
			// The target IN panel is hidden only when no other transfer still uses that HUD.
			if (toHUDIdx != -1 && this.IsLastDirectionMoveMoney(toHUDIdx))
			{
				this._hudMoneyIN[toHUDIdx].SetActive(false);
			}
			toHudMoneyFly.SetActive(false);
			// Decrements before the cleanup so that the last transfer to finish on a HUD is the
			// one that plays its OUT disappear clip. When both sides reach 0, the two clips run
			// together through WaitTwoAnimation.
			this._hudMoveMoneyCount[fromHUDIdx + 1]--;
			this._hudMoveMoneyCount[toHUDIdx + 1]--;
			if (fromHUDIdx != -1)
			{
				if (toHUDIdx != -1)
				{
					if (this._hudMoveMoneyCount[fromHUDIdx + 1] == 0 && this._hudMoveMoneyCount[toHUDIdx + 1] == 0)
					{
						yield return base.StartCoroutine(util.WaitTwoAnimation(this._hudMoneyOUT[fromHUDIdx].GetComponent<Animation>(), fromMoneyDisappear, this._hudMoneyOUT[toHUDIdx].GetComponent<Animation>(), toMoneyDisappear));
						this._hudMoneyOUT[fromHUDIdx].SetActive(false);
						this._hudMoneyOUT[toHUDIdx].SetActive(false);
					}
					else if (this._hudMoveMoneyCount[fromHUDIdx + 1] == 0)
					{
						yield return base.StartCoroutine(util.WaitAnimation(this._hudMoneyOUT[fromHUDIdx].GetComponent<Animation>(), fromMoneyDisappear, null));
						this._hudMoneyOUT[fromHUDIdx].SetActive(false);
					}
					else if (this._hudMoveMoneyCount[toHUDIdx + 1] == 0)
					{
						yield return base.StartCoroutine(util.WaitAnimation(this._hudMoneyOUT[toHUDIdx].GetComponent<Animation>(), toMoneyDisappear, null));
						this._hudMoneyOUT[toHUDIdx].SetActive(false);
					}
				}
				else if (this._hudMoveMoneyCount[fromHUDIdx + 1] == 0)
				{
					yield return base.StartCoroutine(util.WaitAnimation(this._hudMoneyOUT[fromHUDIdx].GetComponent<Animation>(), fromMoneyDisappear, null));
					this._hudMoneyOUT[fromHUDIdx].SetActive(false);
				}
			}
			else if (toHUDIdx != -1 && this._hudMoveMoneyCount[toHUDIdx + 1] == 0)
			{
				yield return base.StartCoroutine(util.WaitAnimation(this._hudMoneyOUT[toHUDIdx].GetComponent<Animation>(), toMoneyDisappear, null));
				this._hudMoneyOUT[toHUDIdx].SetActive(false);
			}
			// Read after the disappear clips, so a transfer started meanwhile keeps the total text
			// visible.
			if (this._hudMoveMoneyCount[fromHUDIdx + 1] == 0 && this._hudMoveMoneyCount[toHUDIdx + 1] == 0)
			{
				this._moneyText.SetActive(false);
			}
			// Resets the shared state unconditionally, freeing any transfer waiting at 135.
			this._control.IsInMovingMoney = false;
			this._curFromHUDIdx = -1;
			this._curToHUDIdx = -1;
		}
		yield break;
	}

	/// <summary>
	/// Writes the starting play money into the HUD. A free play type shows the FREE image instead
	/// of the joy amount; otherwise the joy amount is written.
	/// </summary>
	public void OnReadyForPlay(object obj)
	{
		ingame_main.Player player = (ingame_main.Player)obj;
		GameObject hud = this._control.GetPlayInfo(player.AccountId()).HUD;
		GameObject moneyText = util.FindChildRecursive(hud.transform, "txt_money", true).gameObject;
		moneyText.SetActive(true);
		moneyText.GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(player.PlayMoney, true);
		GameObject joyText = util.FindChildRecursive(hud.transform, "txt_joy", true).gameObject;
		GameObject freeImage = util.FindChildRecursive(hud.transform, "img_text_FREE", false).gameObject;
		if (PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
		{
			freeImage.SetActive(true);
			joyText.SetActive(false);
		}
		else
		{
			freeImage.SetActive(false);
			joyText.SetActive(true);
			joyText.GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(player.JoyMoney, true);
		}
	}

	/// <summary>
	/// p.PlayMoney already holds the new value, so the before value is PlayMoney - diffMoney; for
	/// example 500 with diff 200 rolls 300 to 500. The label is then set to the final value. sync
	/// is null when this runs nested inside DirectionOnUpdateMoney.
	/// </summary>
	private IEnumerator DirectionOnUpdatePlayMoney(util.Synchronizer sync, GameObject hudRoot, ingame_main.Player p, long diffMoney)
	{
		GameObject playMoneyText = util.FindChildRecursive(hudRoot.transform, "txt_money", true).gameObject;
		UILabel playLabel = playMoneyText.GetComponent<UILabel>();
		yield return base.StartCoroutine(this.DirectionMoneyInOut(hudRoot, p.PlayMoney - diffMoney, p.PlayMoney, false));
		playLabel.text = StringManager.Instance().GetStringFromMoney(p.PlayMoney, true);
		if (sync != null)
		{
			sync.SetFinish();
		}
		yield break;
	}

	/// <summary>
	/// Same as DirectionOnUpdatePlayMoney, but for JoyMoney, the txt_joy label and the loan panels.
	/// </summary>
	private IEnumerator DirectionOnUpdateJoy(util.Synchronizer sync, GameObject hudRoot, ingame_main.Player p, long diffMoney)
	{
		GameObject joyMoneyText = util.FindChildRecursive(hudRoot.transform, "txt_joy", true).gameObject;
		UILabel joyLabel = joyMoneyText.GetComponent<UILabel>();
		yield return base.StartCoroutine(this.DirectionMoneyInOut(hudRoot, p.JoyMoney - diffMoney, p.JoyMoney, true));
		joyLabel.text = StringManager.Instance().GetStringFromMoney(p.JoyMoney, true);
		if (sync != null)
		{
			sync.SetFinish();
		}
		yield break;
	}

	/// <summary>
	/// Runs both counters in the order joyFirst picks. The nested calls get null, so only this
	/// coroutine finishes the non-null sync, and it does so once.
	/// </summary>
	private IEnumerator DirectionOnUpdateMoney(util.Synchronizer sync, GameObject hudRoot, ingame_main.Player p, long diffPlayMoney, long diffJoyMoney, bool joyFirst)
	{
		if (joyFirst)
		{
			yield return base.StartCoroutine(this.DirectionOnUpdateJoy(null, hudRoot, p, diffJoyMoney));
			yield return base.StartCoroutine(this.DirectionOnUpdatePlayMoney(null, hudRoot, p, diffPlayMoney));
		}
		else
		{
			yield return base.StartCoroutine(this.DirectionOnUpdatePlayMoney(null, hudRoot, p, diffPlayMoney));
			yield return base.StartCoroutine(this.DirectionOnUpdateJoy(null, hudRoot, p, diffJoyMoney));
		}
		sync.SetFinish();
		yield break;
	}

	/// <summary>
	/// Returns before any animation runs; callers wait on the synchronizer to learn when both
	/// counters have finished.
	/// </summary>
	public util.Synchronizer OnUpdateMoney(object obj, long diffPlayMoney, long diffJoyMoney, bool joyFirst)
	{
		ingame_main.Player player = (ingame_main.Player)obj;
		util.Synchronizer synchronizer = new util.Synchronizer();
		GameObject hudRoot = this._control.GetPlayInfo(player.AccountId()).HUD;
		base.StartCoroutine(this.DirectionOnUpdateMoney(synchronizer, hudRoot, player, diffPlayMoney, diffJoyMoney, joyFirst));
		return synchronizer;
	}

	public util.Synchronizer OnUpdateJoy(object obj, long diffJoyMoney)
	{
		ingame_main.Player player = (ingame_main.Player)obj;
		util.Synchronizer synchronizer = new util.Synchronizer();
		GameObject hudRoot = this._control.GetPlayInfo(player.AccountId()).HUD;
		base.StartCoroutine(this.DirectionOnUpdateJoy(synchronizer, hudRoot, player, diffJoyMoney));
		return synchronizer;
	}

	/// <summary>
	/// Shows a panel that rolls a HUD number from before to after. It is skipped when both values
	/// format to the same string, which covers equal values and any difference too small to show. A
	/// drop selects the OUT panel, and isJoy selects the loan panels over the money panels.
	/// </summary>
	private IEnumerator DirectionMoneyInOut(GameObject goHUD, long before, long after, bool isJoy = false)
	{
		if (!StringManager.Instance().GetStringFromMoney(before, true).Equals(StringManager.Instance().GetStringFromMoney(after, true)))
		{
			GameObject goMoneyPanel = null;
			if (after < before)
			{
				if (isJoy)
				{
					goMoneyPanel = util.FindChildRecursive(goHUD.transform, "INGAME_LOAN_OUT", false).gameObject;
				}
				else
				{
					goMoneyPanel = util.FindChildRecursive(goHUD.transform, "INGAME_MONEY_OUT", false).gameObject;
				}
			}
			else if (isJoy)
			{
				goMoneyPanel = util.FindChildRecursive(goHUD.transform, "INGAME_LOAN_IN", false).gameObject;
			}
			else
			{
				goMoneyPanel = util.FindChildRecursive(goHUD.transform, "INGAME_MONEY_IN", false).gameObject;
			}
			goMoneyPanel.SetActive(true);
			GameObject goLabel = util.FindChildRecursive(goMoneyPanel.transform, "Label", false).gameObject;
			UILabel uiLabel = goLabel.GetComponent<UILabel>();
			// The label shows the old value during the in clip, and ChangeNumberLabel then counts
			// it to the new one with 1.5 as its duration argument.
			uiLabel.text = StringManager.Instance().GetStringFromMoney(before, true);
			GameObject goGroup = util.FindChildRecursive(goMoneyPanel.transform, "group", false).gameObject;
			yield return base.StartCoroutine(util.WaitAnimation(goGroup.GetComponent<Animation>(), "ingame_hud_money_in", null));
			goGroup.GetComponent<Animation>().Play("ingame_hud_money_move");
			// The loop sound plays only for the HUD whose name contains "01". The stop at 582 uses
			// the same test, so each start is paired with a stop.
			if (goHUD.name.Contains("01"))
			{
				SoundManager.instance.PlayEffectLoopSound("FX_Money_Up");
			}
			yield return base.StartCoroutine(util.ChangeNumberLabel(uiLabel, before, after, 1.5, true, true));
			if (goHUD.name.Contains("01"))
			{
				SoundManager.instance.StopEffectLoopSound("FX_Money_Up");
			}
			yield return base.StartCoroutine(util.WaitAnimation(goGroup.GetComponent<Animation>(), "ingame_hud_money_out", null));
			goMoneyPanel.SetActive(false);
		}
		yield break;
	}

	/// <summary>
	/// Bank to player: passes the gain as source start and 0 as source end, so PlayMoveMoney does
	/// nothing when after is not above before.
	/// </summary>
	private IEnumerator DirectionGetMoneyFromBank(util.Synchronizer sync, ingame_main.Player pl, long before, long after)
	{
		long amount = after - before;
		yield return base.StartCoroutine(this.PlayMoveMoney(-1, this._control.GetHUDIndex(pl.AccountId()), amount, 0L, before, after));
		this.RefreshIngameRankUI();
		sync.SetFinish();
		yield break;
	}

	/// <summary>
	/// Player to bank: the target side gets (amount, 0), so the bank-side levels use the amount
	/// paid.
	/// </summary>
	private IEnumerator DirectionSendMoneyToBank(util.Synchronizer sync, ingame_main.Player pl, long before, long after)
	{
		long amount = before - after;
		yield return base.StartCoroutine(this.PlayMoveMoney(this._control.GetHUDIndex(pl.AccountId()), -1, before, after, amount, 0L));
		this.RefreshIngameRankUI();
		sync.SetFinish();
		yield break;
	}

	private IEnumerator DirectionMovePlayersMoney(util.Synchronizer sync, ingame_main.Player from, ingame_main.Player to, long fBefore, long fAfter, long tBefore, long tAfter)
	{
		yield return base.StartCoroutine(this.PlayMoveMoney(this._control.GetHUDIndex(from.AccountId()), this._control.GetHUDIndex(to.AccountId()), fBefore, fAfter, tBefore, tAfter));
		this.RefreshIngameRankUI();
		sync.SetFinish();
		yield break;
	}

	/// <summary>
	/// Adds the payment to _chargedTax before the animation. It then updates the first reward block
	/// found: the tax effect is switched off and on to restart it, and the alert is shown if not
	/// already active. On map ability 4 the flag sprite switches to index 1. The alert text gets
	/// the accumulated tax.
	/// </summary>
	private IEnumerator DirectionSendMoneyToMoneyBox(util.Synchronizer sync, ingame_main.Player pl, long before, long after)
	{
		long amount = before - after;
		this._chargedTax += amount;
		yield return base.StartCoroutine(this.PlayMoveMoney(this._control.GetHUDIndex(pl.AccountId()), -1, before, after, amount, 0L));
		using (Dictionary<int, ingame_main.Block>.ValueCollection.Enumerator iter = this._control.GetBlocks().Values.GetEnumerator())
		{
			while (iter.MoveNext())
			{
				ingame_main.Block block = iter.Current;
				if (block.BlockType() == ingame_main.Block.Type.BT_REWARD)
				{
					GameObject goInTax = util.FindChildRecursive(this._control.GetRegion(block.Id()).transform, "eff_money_in_tax", false).gameObject;
					goInTax.SetActive(false);
					goInTax.SetActive(true);
					GameObject goAlert = this._control.GetBlockAlert(block.Id()).GetAlert("INGAME_STATUS_ALERT_REWARD");
					if (goAlert == null || !goAlert.activeSelf)
					{
						if (this._control.MapLogicInfo.mapAbilityID == 4)
						{
							GameObject goFlag = util.Find(this._control.GetRegion(block.Id()), "block_ani/name00_01", false);
							SpriteRenderer sr = goFlag.GetComponent<SpriteRenderer>();
							MultipleSpriteContainer msc = goFlag.GetComponent<MultipleSpriteContainer>();
							sr.sprite = msc._sprites[1];
						}
						goAlert = this._control.GetBlockAlert(block.Id()).OnShowAlert("INGAME_STATUS_ALERT_REWARD", 1);
					}
					util.FindChildRecursive(goAlert.transform, "txt_money", true).gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(this._chargedTax, true);
					break;
				}
			}
		}
		this.RefreshIngameRankUI();
		sync.SetFinish();
		yield break;
	}

	/// <summary>
	/// Clears _chargedTax before the animation. It then resets the first reward block: the flag
	/// sprite goes back to index 0 on map ability 4 and the reward alert is turned off.
	/// </summary>
	private IEnumerator DirectionGetMoneyFromMoneyBox(util.Synchronizer sync, ingame_main.Player pl, long before, long after)
	{
		this._chargedTax = 0L;
		long amount = after - before;
		yield return base.StartCoroutine(this.PlayMoveMoney(-1, this._control.GetHUDIndex(pl.AccountId()), amount, 0L, before, after));
		using (Dictionary<int, ingame_main.Block>.ValueCollection.Enumerator iter = this._control.GetBlocks().Values.GetEnumerator())
		{
			while (iter.MoveNext())
			{
				ingame_main.Block block = iter.Current;
				if (block.BlockType() == ingame_main.Block.Type.BT_REWARD)
				{
					if (this._control.MapLogicInfo.mapAbilityID == 4)
					{
						GameObject goFlag = util.Find(this._control.GetRegion(block.Id()), "block_ani/name00_01", false);
						SpriteRenderer sr = goFlag.GetComponent<SpriteRenderer>();
						MultipleSpriteContainer msc = goFlag.GetComponent<MultipleSpriteContainer>();
						sr.sprite = msc._sprites[0];
					}
					this._control.GetBlockAlert(block.Id()).Off("INGAME_STATUS_ALERT_REWARD");
					break;
				}
			}
		}
		this.RefreshIngameRankUI();
		sync.SetFinish();
		yield break;
	}

	/// <summary>
	/// moneys must hold at least four values: [0] and [1] are the payer's before and after, and [2]
	/// and [3] the receiver's.
	/// </summary>
	public util.Synchronizer OnPayToll(object from, object to, double discountValue, long[] moneys)
	{
		ingame_main.Player fromPlayer = (ingame_main.Player)from;
		ingame_main.Player toPlayer = (ingame_main.Player)to;
		util.Synchronizer synchronizer = new util.Synchronizer();
		base.StartCoroutine(this.DirectionPayToll(synchronizer, fromPlayer, toPlayer, discountValue, moneys[0], moneys[1], moneys[2], moneys[3]));
		return synchronizer;
	}

	/// <summary>
	/// Shows the toll alert with the paid amount, plus the discount row when discountValue is
	/// positive. If either player has no HUD index (-1), the move animation is skipped, because
	/// PlayMoveMoney would read -1 as the bank side; the alert is closed and sync finished.
	/// </summary>
	private IEnumerator DirectionPayToll(util.Synchronizer sync, ingame_main.Player from, ingame_main.Player to, double discountValue, long fBefore, long fAfter, long tBefore, long tAfter)
	{
		long amount = fBefore - fAfter;
		GameObject alert = this._control.GetCharAlert(from.AccountId()).OnShowAlert("INGAME_STATUS_ALERT_PAY_TOLL", 0);
		if (alert != null)
		{
			util.FindChildRecursive(alert.transform, "txt_money", false).gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(amount, true);
			GameObject goDiscount = util.FindChildRecursive(alert.transform, "TOLL_DISCOUNT", false).gameObject;
			if (0.0 < discountValue)
			{
				goDiscount.SetActive(true);
				UILabel uiLabel = util.FindChildRecursive(goDiscount.transform, "text_02", false).gameObject.GetComponent<UILabel>();
				uiLabel.text = string.Format(StringManager.Instance().GetString("item_alert012", null), discountValue);
				goDiscount.GetComponent<Animation>().Play("ingame_item_in");
			}
			else
			{
				goDiscount.SetActive(false);
			}
		}
		if (this._control.GetHUDIndex(from.AccountId()) == -1 || this._control.GetHUDIndex(to.AccountId()) == -1)
		{
			if (alert != null)
			{
				this._control.GetCharAlert(from.AccountId()).Off("INGAME_STATUS_ALERT_PAY_TOLL");
			}
			sync.SetFinish();
			yield break;
		}
		yield return base.StartCoroutine(this.PlayMoveMoney(this._control.GetHUDIndex(from.AccountId()), this._control.GetHUDIndex(to.AccountId()), fBefore, fAfter, tBefore, tAfter));
		if (alert != null)
		{
			this._control.GetCharAlert(from.AccountId()).Off("INGAME_STATUS_ALERT_PAY_TOLL");
		}
		this.RefreshIngameRankUI();
		sync.SetFinish();
		yield break;
	}

	/// <summary>
	/// moneys has the same four-value layout as in OnPayToll.
	/// </summary>
	public util.Synchronizer OnMoveMoney(object from, object to, long[] moneys)
	{
		ingame_main.Player fromPlayer = (ingame_main.Player)from;
		ingame_main.Player toPlayer = (ingame_main.Player)to;
		util.Synchronizer synchronizer = new util.Synchronizer();
		base.StartCoroutine(this.DirectionMovePlayersMoney(synchronizer, fromPlayer, toPlayer, moneys[0], moneys[1], moneys[2], moneys[3]));
		return synchronizer;
	}

	public util.Synchronizer OnGetReward(object obj, long before, long after)
	{
		ingame_main.Player player = (ingame_main.Player)obj;
		util.Synchronizer synchronizer = new util.Synchronizer();
		base.StartCoroutine(this.DirectionGetMoneyFromMoneyBox(synchronizer, player, before, after));
		return synchronizer;
	}

	public util.Synchronizer OnGetMoneyFromBank(object obj, long before, long after)
	{
		ingame_main.Player player = (ingame_main.Player)obj;
		util.Synchronizer synchronizer = new util.Synchronizer();
		base.StartCoroutine(this.DirectionGetMoneyFromBank(synchronizer, player, before, after));
		return synchronizer;
	}

	public util.Synchronizer OnSendMoneyToMoneyBox(object obj, long before, long after)
	{
		ingame_main.Player player = (ingame_main.Player)obj;
		util.Synchronizer synchronizer = new util.Synchronizer();
		base.StartCoroutine(this.DirectionSendMoneyToMoneyBox(synchronizer, player, before, after));
		return synchronizer;
	}

	/// <summary>
	/// Shows the jailbreak alert right after starting the transfer coroutine, without waiting for
	/// it.
	/// </summary>
	public util.Synchronizer OnPayPrisonBreakCharge(object obj, long before, long after)
	{
		ingame_main.Player player = (ingame_main.Player)obj;
		util.Synchronizer synchronizer = new util.Synchronizer();
		base.StartCoroutine(this.DirectionSendMoneyToBank(synchronizer, player, before, after));
		this._control.GetCharAlert(player.AccountId()).OnShowAlert("INGAME_STATUS_ALERT_JAILBREAK_PAYMENTS", 2f, 0);
		return synchronizer;
	}

	/// <summary>
	/// Rank is 1 plus the number of players, bankrupt ones included, with strictly more PlayMoney,
	/// so ties share a rank: 800, 500, 500 gives 1, 2, 2. Bankrupt players always get rank 5. Each
	/// player's badge update runs as its own coroutine.
	/// </summary>
	public void RefreshIngameRankUI()
	{
		using (Dictionary<long, ingame_main.Player>.ValueCollection.Enumerator iter = this._control.GetPlayers().Values.GetEnumerator())
		{
			while (iter.MoveNext())
			{
				ingame_main.Player p = iter.Current;
				if (p.Bankruptcy)
				{
					base.StartCoroutine(this.RefreshIngameRankUI(p.AccountId(), 5));
				}
				else
				{
					long playMoney = p.PlayMoney;
					int richerCount = 0;
					using (Dictionary<long, ingame_main.Player>.ValueCollection.Enumerator enumerator = this._control.GetPlayers().Values.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							ingame_main.Player other = enumerator.Current;
							long otherPlayMoney = other.PlayMoney;
							if (otherPlayMoney > playMoney)
							{
								richerCount++;
							}
						}
					}
					base.StartCoroutine(this.RefreshIngameRankUI(p.AccountId(), richerCount + 1));
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when the HUD is missing. The badge animates only when a previous rank exists
	/// (not -1) and differs; otherwise the number is just written. RankInBattle is stored before
	/// the clips play, so a refresh started meanwhile compares against the new rank.
	/// </summary>
	private IEnumerator RefreshIngameRankUI(long accountId, int rank)
	{
		GamePlayer gPl = this._control.GetPlayInfo(accountId);
		GameObject hud = gPl.HUD;
		if (!hud)
		{
			yield break;
		}
		if (gPl.RankInBattle != -1 && gPl.RankInBattle != rank)
		{
			string aniBefore = string.Empty;
			string aniAfter = string.Empty;
			GameObject rankAni = util.FindChildRecursive(hud.transform, "rank_ani", false).gameObject;
			// With more than 19 remaining cycles every change uses the flicker-out and pop-in
			// clips, with a special pop for reaching 1st. Later, a better (smaller) rank uses the
			// down-out and stamp clips, and a worse one uses rotation and smoke.
			if (19 < this._control.GameStatus.RemainedCycle)
			{
				aniBefore = "ingame_hud_rank_ficker_out";
				if (rank < gPl.RankInBattle)
				{
					if (rank == 1)
					{
						aniAfter = "ingame_hud_rank_1st_pop_in";
					}
					else
					{
						aniAfter = "ingame_hud_rank_pop_in";
					}
				}
				else
				{
					aniAfter = "ingame_hud_rank_pop_in";
				}
			}
			else if (rank < gPl.RankInBattle)
			{
				aniBefore = "ingame_hud_rank_down_out";
				if (rank == 1)
				{
					aniAfter = "ingame_hud_rank_1st_stamp_in";
				}
				else
				{
					aniAfter = "ingame_hud_rank_stamp_in";
				}
			}
			else
			{
				aniBefore = "ingame_hud_rank_rotation_out";
				aniAfter = "ingame_hud_rank_up_smoke_in";
			}
			gPl.RankInBattle = rank;
			yield return base.StartCoroutine(util.WaitAnimation(rankAni.GetComponent<Animation>(), aniBefore, null));
			util.FindChildRecursive(hud.transform, "txt_rankingNum", false).gameObject.GetComponent<UILabel>().text = rank.ToString();
			yield return base.StartCoroutine(util.WaitAnimation(rankAni.GetComponent<Animation>(), aniAfter, null));
			// Reaching 1st shows the alert for two seconds. It shows the retake image if 1st was
			// held before and the achievement image otherwise.
			if (gPl.RankInBattle == 1)
			{
				util.Find(hud, "ranking_1st_alert/img_retake", false).SetActive(gPl.HasAchieve1stExperience);
				util.Find(hud, "ranking_1st_alert/img_achievement", false).SetActive(!gPl.HasAchieve1stExperience);
				GameObject goAlert = util.Find(hud, "ranking_1st_alert", false);
				goAlert.SetActive(true);
				yield return new WaitForSeconds(2f);
				goAlert.SetActive(false);
			}
		}
		else
		{
			gPl.RankInBattle = rank;
			util.FindChildRecursive(hud.transform, "txt_rankingNum", false).gameObject.GetComponent<UILabel>().text = rank.ToString();
		}
		// Set for rank 1 on both paths, so reaching 1st through the unanimated path also counts as
		// having held 1st.
		if (gPl.RankInBattle == 1)
		{
			gPl.HasAchieve1stExperience = true;
		}
		yield break;
	}
}
