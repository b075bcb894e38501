/*
 * Displays one skill card. Child widgets are cached once, and then SetInfo fills in the star-grade
 * objects, an optional corner watermark, the card image, the name and the description from the
 * card's data. InitComponent is guarded by a flag, so both Awake and SetInfo can call it. SetInfo
 * stores the card before calling SetGrade, because SetGrade reads that stored card's breakthrough
 * value.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaSimpleCard : MonoBehaviour {
	
	/// <summary>
	/// The first InitComponent call sets this flag, so later calls return at once and the child
	/// lookups and dictionary adds happen only once.
	/// </summary>
	private bool _isInit = false;
	
	private SkillCard _card;
	
	private UITexture _tex_image;	
	private UITexture _left_top_water_mark;
	private UITexture _right_top_water_mark;
	private UITexture _right_bottom_water_mark;
	private UITexture _left_bottom_water_mark;
	
	private UILabel		_label_name;
	private UILabel		_label_desc;
	
	private GameObject _effect_sr;
	/// <summary>
	/// Maps star counts 2 to 6 to the child objects named like "3star". A grade whose child object
	/// is absent has no entry.
	/// </summary>
	private Dictionary<int, GameObject> _grade_object = new Dictionary<int, GameObject>();
	
	private void Awake() {
		this.InitComponent();
	}
	
	private void InitComponent() {
		if( true == this._isInit ) { return; }
		
		this._isInit = true;
		
		var maxGrade = 6;
		// Only children that exist are added, so a prefab with fewer star objects still
		// initializes without error.
		for( int i = 2; i <= maxGrade; ++i ) {
			var name = string.Format("{0}star", i);
			var go = util.Find(this.gameObject, name, false);
			if( true == (go != null) ) {
				this._grade_object.Add(i, go);
			}
		}
		
		// The effect starts hidden, and SetGrade switches it on only for top-grade cards.
		this._effect_sr = util.Find(this.gameObject, "6star/eff_6star", false);
		if( this._effect_sr != null ) {
			this._effect_sr.SetActive(false);
		}
		
		this._tex_image = util.Find(this.gameObject, "IMG_SKILL", false).GetComponent<UITexture>();
		this._left_top_water_mark = util.Find(this.gameObject, "water_mark/pivot_01/img", false).GetComponent<UITexture>();
		this._right_top_water_mark = util.Find(this.gameObject, "water_mark/pivot_02/img", false).GetComponent<UITexture>();
		this._right_bottom_water_mark = util.Find(this.gameObject, "water_mark/pivot_03/img", false).GetComponent<UITexture>();
		this._left_bottom_water_mark = util.Find(this.gameObject, "water_mark/pivot_04/img", false).GetComponent<UITexture>();
		
		this._label_name = util.Find(this.gameObject, "name", false).GetComponent<UILabel>();
		this._label_desc = util.Find(this.gameObject, "desc", false).GetComponent<UILabel>();
	}
	
	/// <summary>
	/// Pivots 1 to 4 run clockwise from the top-left corner. Any other value yields null, and
	/// SetInfo's truth check skips null.
	/// </summary>
	private UITexture GetWatermark(int point) {
		UITexture tex = null;
		switch( point ) {
			case 1: tex = this._left_top_water_mark; break;
			case 2: tex = this._right_top_water_mark; break;
			case 3: tex = this._right_bottom_water_mark; break;
			case 4: tex = this._left_bottom_water_mark; break;
		}
		
		return tex;
	}

	private void SetGrade(int grade) {

		// 일단 전부 꺼버린다.
		var e = this._grade_object.GetEnumerator();
		while( e.MoveNext() ) {
			var go = e.Current.Value;
			go.SetActive(false);
		}
		
		// 해당 객체 추가
		var grade_index = grade;
		var max_grade_index = 6;

		// Grades above 6 share the 6-star object, so grade 8 becomes 6. Grade 1 finds no key and
		// leaves every star object hidden.
		if( grade_index > max_grade_index ) { grade_index = max_grade_index; }
		
		if( true == this._grade_object.ContainsKey(grade_index) ) {
			this._grade_object[grade_index].SetActive(true);
		}

		// Luxury: SR 슬로우 이펙트
		if( grade_index >= max_grade_index && this._card.breakthrough == 1 && this._effect_sr != null ) {
			this._effect_sr.SetActive(true);
		}
	}
	
	// 카드 설정
	public void SetInfo(SkillCard card) {
		this.InitComponent();
		
		this._card = card;
		
		// 등급
		this.SetGrade(this._card.skillCardInfo.level);
		
		// 워터마크
		if( this._card.skillCardInfo.water_mark_pivot > 0 ) {
			var tex = this.GetWatermark(this._card.skillCardInfo.water_mark_pivot);
			if( tex ) {
				// The texture name is "Sprite" followed by the display value; for example, display
				// 3 gives "Sprite3".
				string watermark_arg = string.Format("Sprite{0}", this._card.skillCardInfo.water_mark_display);
				UtilForNGUI.SetTexture2( tex, watermark_arg );
			}
		}
		
		// 이미지 설정
		string str = StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, this._card.skillCardInfo.spriteName);
        UtilForNGUI.SetTexture2(this._tex_image, str);
		
		this._label_name.text = StringManager.Instance().GetString(this._card.skillCardInfo.nameStrID);
		
		// Besides the card info, this also passes the card's enchant ability id to build the
		// description.
		this._label_desc.text = StringManager.Instance().GetSkillCardDesc(this._card.skillCardInfo, this._card.enchant_ability_id, false);
	}
}
