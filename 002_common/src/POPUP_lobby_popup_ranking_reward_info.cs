/*
 * Sets up a reward info popup that shows a scaled particle effect and the player's equipped
 * character, both parented under one pivot. Initialize wires up close handling after InitComponent
 * has created the effect and the character.
 */
using UnityEngine;

//-----------------------------------------------------------------------
// POPUP_lobby_popup_ranking_reward_info
//-----------------------------------------------------------------------
public class POPUP_lobby_popup_ranking_reward_info : POPUP_Base
{
	/// <summary>
	/// Resource path of the effect placed under the character pivot.
	/// </summary>
	private const string prefabPath_grand = "Effect/Prefab/ingame/grand_1";

	private GameObject _goPrefab_grand;
	private GameObject _goEff_grand;
	private GameObject _goCharacter;
	private Transform _trnPivotGrand;

	//-----------------------------------------------------------------------
	// Initialize
	//-----------------------------------------------------------------------
	public override void Initialize()
	{
		base.Initialize();

		this.InitComponent();

		UIEventListener.Get(util.Find(this.gameObject, "btn_close")).onClick = this.OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0, null);

		this._cbClickBackBoard = this.OnButton_btn_close;
	}

	//-----------------------------------------------------------------------
	// Init Component
	//-----------------------------------------------------------------------
	private void InitComponent()
	{
		_trnPivotGrand = util.Find(gameObject, "PivotCharacter/PivotGrand").transform;

		_goPrefab_grand = ResourceManager.Load(prefabPath_grand) as GameObject;
		// Created on the ART_CAM_1 layer, the same layer given to the character.
		_goEff_grand = ResourceManager.Instantiate(_goPrefab_grand, _trnPivotGrand, LayerMask.NameToLayer("ART_CAM_1"));

		ParticleSystemStartSize scaling = _goEff_grand.AddComponent<ParticleSystemStartSize>();
		// Shrinks the particle start size to 35% so the effect fits the popup.
		scaling.SetScale(0.35f);

		CreateCharacter();
	}

	//-----------------------------------------------------------------------
	// CreateCharacter
	//-----------------------------------------------------------------------
	private void CreateCharacter()
	{
		ITEM_CHARACTER cdata;
		// When the equipped character's item data is missing, item ID 1 is used instead; if that
		// also fails, an error is logged and no character is created.
		if (!DataManager.instance.GetItemInfo(GameGlobal.Instance().EquipInfo.character.iteminfo_char_ID, out cdata))
		{
			if (!DataManager.instance.GetItemInfo(1, out cdata))
			{
				GodLib.MLog.LogError("CreateCharacter Fail... ID:" + GameGlobal.Instance().EquipInfo.character.iteminfo_char_ID);
				return;
			}
		}

		GameObject goPrefab = null;
		Animation ani = null;
		string idleAni = "ingame_character_idle_random";

		// use3D above zero picks the 3D prefab folder, where the Animation sits on the "main_3d"
		// child; otherwise the prefab comes from the plain folder with the Animation on its root.
		if (cdata.use3D > 0)
		{
			goPrefab = ResourceManager.Load<GameObject>(string.Format("Prefab/3D/{0}", cdata.prefabName));
			_goCharacter = ResourceManager.Instantiate(goPrefab, _trnPivotGrand, LayerMask.NameToLayer("ART_CAM_1"));

			ani = util.Find(_goCharacter, "main_3d").GetComponent<Animation>();
			idleAni = "idle";

			// Range(0, 10) returns 0–9, so "idle_random" is picked 2 times in 10.
			if (UnityEngine.Random.Range(0, 10) < 2)
				idleAni = "idle_random";

			var idleSelector = util.Find(_goCharacter, "main_3d").GetComponent<CharacterIdleAnimationSelector>();
			if (idleSelector != null)
			{
				string randIdleMotionName = idleSelector.GetRandomIdleAnimation();
				// A non-empty name from the selector replaces either idle choice.
				if (randIdleMotionName != string.Empty)
				{
					idleAni = randIdleMotionName;
				}
			}

			// Includes inactive children. Reading Renderer.material gives each renderer its own
			// material instance, so the outline change stays off the shared asset.
			Renderer[] renders = _goCharacter.GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < renders.Length; ++i)
			{
				if (renders[i].material.HasProperty("_OutlineMin") && renders[i].material.HasProperty("_OutlineMax"))
				{
					float outlinemin = renders[i].material.GetFloat("_OutlineMin");
					float outlinemax = renders[i].material.GetFloat("_OutlineMax");

					// Outline widths drop to a fifth, for example 0.5 becomes 0.1, to suit the
					// 120× scale set below.
					renders[i].material.SetFloat("_OutlineMin", outlinemin / 5);
					renders[i].material.SetFloat("_OutlineMax", outlinemax / 5);
				}
			}
		}
		else
		{
			goPrefab = ResourceManager.Load<GameObject>(string.Format("Prefab/{0}", cdata.prefabName));
			_goCharacter = ResourceManager.Instantiate(goPrefab, _trnPivotGrand, LayerMask.NameToLayer("ART_CAM_1"));

			ani = _goCharacter.GetComponent<Animation>();
		}

		_goCharacter.name = "MyCharacter";
		_goCharacter.transform.localScale = new Vector3(120f, 120f, 120f);

		// Loop mode keeps the chosen idle playing for as long as the popup is open.
		ani.wrapMode = WrapMode.Loop;
		ani.Play(idleAni);

		util.SetSDCharacterColor(_goCharacter, util.GetRandomNum(0, 3));
	}
	
	//-----------------------------------------------------------------------
	// OnButton_btn_close
	//-----------------------------------------------------------------------
    public void OnButton_btn_close(GameObject btnobj)
    {
		// Closes by popup type through a new PopupInfo instead of a stored one.
		PopupManager.ClosePopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.RANK_REWARD_INFO }, this.gameObject);
    }
}
