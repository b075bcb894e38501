/*
 * Shown by step 0 with FREE or RANKING, which displays the matching button pair; INSTANCE and
 * INITIALIZE display neither pair. The ranking and free pairs share one handler per side, so each
 * coroutine branches on _Type to know which pair was tapped. Each run hides the other button and
 * waits for the tapped one's btn_select animation. It then hands off to step 2 or the owner and
 * finally hides this step, with _isCoroutineProcessing true for that whole span.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Btn = POPUP_common_popup_setting.Btn;

/// <summary>
/// Second step. Picks solo or team for free or ranked games. Ranked solo sets the grade and opens
/// the instance popup. Free solo goes to step 2 as VS_AI, every other choice as VS_USER.
/// </summary>
public class GUIPopupSettingStep1 : MonoBehaviour
{
	public enum TYPE
	{
		FREE,
		RANKING,
		INSTANCE,
		INITIALIZE,
	}
	public enum SELECT_TYPE
	{
		AI,
		TEST,
		INDIVISUAL,
		TEAM,
		INITIALIZE,
	}
	
	public TYPE						_Type;
	public SELECT_TYPE				_SelectType;
	
	POPUP_common_popup_setting		_owner;
	
	GameObject						_goFree;
	GameObject						_goRanking;
	GameObject						_goGuild;
	UILabel							_lblDesc;
	
	/// <summary>
	/// True from a tap until the coroutine reaches Hide; read through IsCoroutineProcessing.
	/// </summary>
	bool							_isCoroutineProcessing;
	
	Btn								_btnRankingIndivisual = new Btn();
	Btn								_btnRankingTeam = new Btn();
	Btn								_btnFreeIndivisual = new Btn();
	Btn								_btnFreeTeam = new Btn();

	public bool IsCoroutineProcessing
	{
		get { return _isCoroutineProcessing; }
	}
	
	void InitComponent()
	{
		_goFree							= util.Find(gameObject, "step1_free");
		_goRanking						= util.Find(gameObject, "step1_ranking");
		_goGuild						= util.Find(gameObject, "step1_guild");

		_lblDesc						= util.GetComponent<UILabel>(gameObject, "label_desc");

		_btnRankingIndivisual._Go		= util.Find(gameObject, "step1_ranking/pivot_left/btn_single");
		_btnRankingTeam._Go				= util.Find(gameObject, "step1_ranking/pivot_right/btn_team");
		_btnFreeIndivisual._Go			= util.Find(gameObject, "step1_free/pivot_left/btn_single");
		_btnFreeTeam._Go				= util.Find(gameObject, "step1_free/pivot_right/btn_team");
		
		_btnRankingIndivisual._HideAni	= "btn_left_out";
		_btnRankingTeam._HideAni		= "btn_right_out";
		_btnFreeIndivisual._HideAni		= "btn_left_out";
		_btnFreeTeam._HideAni			= "btn_right_out";

		UIEventListener.Get(_btnRankingIndivisual._Go).onClick			= OnButton_btn_indivisual;
		UIEventListener.Get(_btnRankingTeam._Go).onClick				= OnButton_btn_team;
		UIEventListener.Get(_btnFreeIndivisual._Go).onClick				= OnButton_btn_indivisual;
		UIEventListener.Get(_btnFreeTeam._Go).onClick					= OnButton_btn_team;
	}
	
	public void Initialize(POPUP_common_popup_setting owner)
	{
		_owner				= owner;
		
		InitComponent();
	}

	/// <summary>
	/// _goGuild is switched off here, and this class never switches it on.
	/// </summary>
	public void Show(TYPE type)
	{
		_owner._CurStep		= 1;
		_Type				= type;
		
		_goFree.SetActive(false);
		_goRanking.SetActive(false);
		_goGuild.SetActive(false);

		gameObject.SetActive(true);

        _lblDesc.gameObject.SetActive(true);
		
		if(type == TYPE.FREE)
		{
			_goFree.SetActive(true);
			_lblDesc.text = StringManager.Instance().GetString("s2344");
		}
		else if(type == TYPE.RANKING)
		{
			_goRanking.SetActive(true);

			// 난이도가 높은 1vs1 에는 따로 표시
			bool is1vs1 = DataManager.instance._mapLogicInfoMap[GameGlobal.Instance().curMapID].map1vs1 != 0;

			GameObject goDifficulty = util.Find(_btnRankingIndivisual._Go, "speech bubble/text_1vs1");

			if(goDifficulty != null)
				goDifficulty.SetActive(is1vs1);

			GameObject goNormal = util.Find(_btnRankingIndivisual._Go, "speech bubble/text_1vs1vs1");

			if(goNormal != null)
				goNormal.SetActive(!is1vs1);
		}
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// With _Type set to INSTANCE or INITIALIZE neither branch runs, so the coroutine only hides
	/// this step.
	/// </summary>
	IEnumerator CoProcessBtnTeam() 
	{
		_isCoroutineProcessing		= true;
		
		if(_Type == TYPE.RANKING)
		{
			_btnRankingIndivisual.PlayHide();
			_lblDesc.gameObject.GetComponent<Animation>().Play("btn_out");
			
			yield return StartCoroutine(util.WaitAnimation(_btnRankingTeam._Go.GetComponent<Animation>(), "btn_select"));

			_owner._Step2.Show(GUIPopupSettingStep2.TYPE.VS_USER);
		}
		else if(_Type == TYPE.FREE)
		{
			_btnFreeIndivisual.PlayHide();
			_lblDesc.gameObject.GetComponent<Animation>().Play("btn_out");
			
			yield return StartCoroutine(util.WaitAnimation(_btnFreeTeam._Go.GetComponent<Animation>(), "btn_select"));

			_owner._Step2.Show(GUIPopupSettingStep2.TYPE.VS_USER);
		}

        Hide();
		
		_isCoroutineProcessing		= false;
	}
	
	/// <summary>
	/// The choice is recorded before the coroutine starts so later steps can read it. Stopping by
	/// name first keeps a repeated tap from running two flows at once.
	/// </summary>
	void OnButton_btn_team(GameObject go)
	{
		_SelectType		= SELECT_TYPE.TEAM;

		StopCoroutine("CoProcessBtnTeam");
		StartCoroutine("CoProcessBtnTeam");
	}

	IEnumerator CoProcessBtnIndivisual() 
	{
		_isCoroutineProcessing		= true;
		
		if(_Type == TYPE.RANKING)
		{
			_btnRankingTeam.PlayHide();
			_lblDesc.gameObject.GetComponent<Animation>().Play("btn_out");
			
			yield return StartCoroutine(util.WaitAnimation(_btnRankingIndivisual._Go.GetComponent<Animation>(), "btn_select"));

			// Example: a map1vs1 of 1 picks INDIVIDUAL_2 and 0 picks INDIVIDUAL_3, matching the
			// speech-bubble text that Show chose.
			bool is1vs1 = DataManager.instance._mapLogicInfoMap[GameGlobal.Instance().curMapID].map1vs1 != 0;

			if(is1vs1)
				_owner.SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2);
			else
				_owner.SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3);

			_owner.ShowInstancePopup();
		}
		else if(_Type == TYPE.FREE)
		{
			_btnFreeTeam.PlayHide();
			_lblDesc.gameObject.GetComponent<Animation>().Play("btn_out");
			
			yield return StartCoroutine(util.WaitAnimation(_btnFreeIndivisual._Go.GetComponent<Animation>(), "btn_select"));

			_owner._Step2.Show(GUIPopupSettingStep2.TYPE.VS_AI);
		}

        Hide();
		
		_isCoroutineProcessing		= false;
	}
	
	void OnButton_btn_indivisual(GameObject go)
	{
		_SelectType		= SELECT_TYPE.INDIVISUAL;

		StopCoroutine("CoProcessBtnIndivisual");
		StartCoroutine("CoProcessBtnIndivisual");
	}
}
