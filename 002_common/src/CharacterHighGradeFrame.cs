/*
 * Draws the high-grade frame around a character card. Initialize caches the sprite and the effect
 * objects once, then stores the given ARG and redraws. Refresh sets the optional backgrounds from
 * skill usability and hides the frame for grades that are not high. Otherwise it picks the frame
 * sprite from the 6-star flag and the gold, platinum or diamond tier, and toggles the effects only
 * if the effect pivot was found.
 */
using UnityEngine;

[System.Serializable]
public class CharacterHighGradeFrame : MonoBehaviour
{
	bool _initialized;

	/// <summary>
	/// Child references are found by name under the frame. The effect objects come from the
	/// instance spawned by the pivot's PrefabInstance, so they stay null when there is no pivot.
	/// </summary>
	struct Comp
	{
		public GameObject _goPivot;
		public UISprite _spFrame;

		public GameObject _goEffectGold;
		public GameObject _goEffectPlatinum;
		public GameObject _goEffectDiamond;
		public GameObject _goEffectSkill;

		// 6성
		public GameObject _goEffect6Star;
		public GameObject _goEffect6StarGold;
		public GameObject _goEffect6StarPlatinum;
		public GameObject _goEffect6StarDiamond;

		public void Initialize(GameObject go)
		{
			_spFrame = util.GetComponent<UISprite>(go);

			_goPivot = util.Find(go, "effect_pivot");

			if (_goPivot != null )
			{
				PrefabInstance pref = util.GetComponent<PrefabInstance>(_goPivot);
				pref.Initialize();

				_goEffectGold = util.Find(pref.Instance, "eff_label_gold");
				_goEffectPlatinum = util.Find(pref.Instance, "eff_label_platinum");
				_goEffectDiamond = util.Find(pref.Instance, "eff_label_diamond");
				_goEffectSkill = util.Find(pref.Instance, "eff_character_skill");

				_goEffect6Star = util.Find(pref.Instance, "eff_label_6star");
				_goEffect6StarGold = util.Find(pref.Instance, "eff_label_6star_gold");
				_goEffect6StarPlatinum = util.Find(pref.Instance, "eff_label_6star_platinum");
				_goEffect6StarDiamond = util.Find(pref.Instance, "eff_label_6star_diamond");
			}
		}
	}

	public struct ARG
	{
		// 스킬을 가지고 있는지 보는 용도
		public int characterID;
		// 성급을 표시하는데
		public Define.CHARACTER_GRADE_TYPE grade;
		// 레벨
		public int level;
		// 이펙트 보여줄 것인가
		public bool showEffect;
		// 스킬을 사용할 수 있는 정보
		public GameObject goBgSkill;
		public GameObject goBgNormal;
		// 히든이면 보여주기
		public int hiddenCardID;
	}

	Comp _c = new Comp();

	public ARG _arg { get; private set; }

	public void Initialize(ARG arg)
	{
		// Lookups run only on the first call; later calls reuse the cache and just replace the
		// arguments.
		if (!_initialized)
		{
			_c.Initialize(this.gameObject);

			_initialized = true;
		}

		_arg = arg;

		Refresh();
	}

	//=====================================================================//

	void Refresh()
	{
		bool is6Star = true;

		bool isShow = Character.IsHighGrade(_arg.grade);

		// A hidden card counts both as having a skill and as able to use it.
		bool isSkillCharacter = Character.GetCharacterSkillID(_arg.characterID, -1) > 0 || _arg.hiddenCardID > 0;

		// 사용 가능한지
		bool canSkill = Character.CanUseSkill(_arg.characterID, (int)_arg.grade) || _arg.hiddenCardID > 0;
		// 스킬을 사용할 수 있으면 하이클랜드 배경으로 보이게 하자
		if (_arg.goBgSkill != null)
			_arg.goBgSkill.SetActive(canSkill);

		if (_arg.goBgNormal != null)
			_arg.goBgNormal.SetActive(!canSkill);

		// The backgrounds above are set before this, so they update even when the frame itself is
		// hidden.
		this.gameObject.SetActive( isShow );

		if (!isShow)
			return;

		string frame = null;

		if (isShow)
		{
			// 6-star grades use the 6-star sprite of their tier, or the plain diamond frame when
			// no tier matches. Other grades that match no tier leave frame null.
			if (Character.Is6Star(_arg.grade))
			{
				if (Character.IsGoldGrade(_arg.grade))
				{
					frame = "frame_grade_6star_gold";
				}
				else if (Character.IsPlatinumGrade(_arg.grade))
				{
					frame = "frame_grade_6star_platinum";
				}
				else if (Character.IsDiamondGrade(_arg.grade))
				{
					frame = "frame_grade_6star_diamond";
				}
				else
				{
					frame = "frame_grade_diamond";
				}
			}
			else
			{
				if (Character.IsGoldGrade(_arg.grade))
				{
					frame = "frame_grade_gold";
				}
				else if (Character.IsPlatinumGrade(_arg.grade))
				{
					frame = "frame_grade_platinum";
				}
				else if (Character.IsDiamondGrade(_arg.grade))
				{
					frame = "frame_grade_diamond";
				}
			}
			
			UtilForNGUI.SetSprite(_c._spFrame, frame);
		}

		if (_c._goPivot != null )
		{
			// 실버는 기본 프레임이라 이펙트가 없고

			_c._goEffectSkill.SetActive(_arg.showEffect && isSkillCharacter);
			
			_c._goEffectGold.SetActive(_arg.showEffect && Character.IsGoldGrade(_arg.grade) && !Character.Is6Star(_arg.grade));
			_c._goEffectPlatinum.SetActive(_arg.showEffect && Character.IsPlatinumGrade(_arg.grade) && !Character.Is6Star(_arg.grade));
			_c._goEffectDiamond.SetActive(_arg.showEffect && Character.IsDiamondGrade(_arg.grade) && !Character.Is6Star(_arg.grade));

			_c._goEffect6Star.SetActive(_arg.showEffect && Character.Is6Star(_arg.grade) && !Character.IsGoldGrade(_arg.grade) && !Character.IsPlatinumGrade(_arg.grade) && !Character.IsDiamondGrade(_arg.grade));
			// is6Star is always true, so these three light only for 6-star grades of the matching
			// tier. The four lines above cover the non-6-star tiers and the tierless 6-star case.
			_c._goEffect6StarGold.SetActive(_arg.showEffect && Character.IsGoldGrade(_arg.grade) && Character.Is6Star(_arg.grade) == is6Star);
			_c._goEffect6StarPlatinum.SetActive(_arg.showEffect && Character.IsPlatinumGrade(_arg.grade) && Character.Is6Star(_arg.grade) == is6Star);
			_c._goEffect6StarDiamond.SetActive(_arg.showEffect && Character.IsDiamondGrade(_arg.grade)  && Character.Is6Star(_arg.grade) == is6Star);
		}
	}
}
