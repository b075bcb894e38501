using UnityEngine;

/// <summary>
/// One guild ranking row. It holds three layouts (my, top_rank and normal_rank), and Refresh turns
/// on the ones that match TYPE.
/// </summary>
public class ITEM_guild_popup_ranking_list : MonoBehaviour
{
	/// <summary>
	/// [기본값]
	/// 
	/// 타입 : MYINFO_TOP(내 항목, 순위보기 활성화)
	/// </summary>
	public enum TYPE
	{
		/// <summary>
		/// 내 항목, 순위보기
		/// </summary>
		MYINFO_TOP,
		/// <summary>
		/// 내 항목, 내순위
		/// </summary>
		MYINFO_MY_AROUND,
		/// <summary>
		/// 일반 항목
		/// </summary>
		NORMAL,
	}

	/// <summary>
	/// This class holds the label and texture set shared by every layout. Each subclass adds its
	/// own buttons.
	/// </summary>
	private class BaseItem
	{
		protected ITEM_guild_popup_ranking_list _owner;                // 관리 객체
		public GameObject _Go = null;	                                                           // 항목 오브젝트
		private UITexture _texGuildRankGradeIco;		// 길드 랭킹 등급 아이콘
		private UILabel _lblGuildRank;                                                               // 랭킹
		private UILabel _lblGuildRankPoint;                                                     // 랭킹 포인트
		private UILabel _lblGuildName;                                                            // 길드명
		private UILabel _lblGuildMasterNick;                                                  // 길드장 닉네임
		private UITexture _texGuildFlag;                                                           // 국기

		/// <summary>
		/// 생성 메서드
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="go"></param>
		public virtual void InitComponent(ITEM_guild_popup_ranking_list owner, GameObject go)
		{
			_owner = owner;	
			_Go = go;

			_texGuildRankGradeIco = util.GetComponent<UITexture>(_Go, "grade/Texture");
			_lblGuildRank = util.GetComponent<UILabel>(_Go, "rank/label_num");
			_lblGuildRankPoint = util.GetComponent<UILabel>(_Go, "guild_point/label");
			_lblGuildName = util.GetComponent<UILabel>(_Go, "name/label_guildname");
			_lblGuildName.UseArial = true;
			_lblGuildMasterNick = util.GetComponent<UILabel>(_Go, "name/label_name");
			_lblGuildMasterNick.UseArial = true;
			_texGuildFlag = util.GetComponent<UITexture>(_Go, "national_flag/flag");
		}

		/// <summary>
		/// This blanks the row when the owner has no GuildInfo, so a reused row shows nothing
		/// stale.
		/// </summary>
		protected void SetNullInfo()
		{
			_texGuildRankGradeIco.mainTexture = null;
			_lblGuildRank.text = string.Empty;
			_lblGuildRankPoint.text = string.Empty;
			_lblGuildName.text = string.Empty;
			_lblGuildMasterNick.text = string.Empty;
			_texGuildFlag.mainTexture = null;
		}

		/// <summary>
		/// 데이터 세팅
		/// </summary>
		protected void SetInfo()
		{
			GuildInfo info = _owner._info;

			// 국기 아이콘 넣기
			util.SetNationalFlag(_texGuildFlag, info.mcc);


			// A guild_seq of zero or less means the player has no guild, and the row shows
			// placeholders.
			if(0 < info.guild_seq)
			{
				_lblGuildName.text = info.guildname;
				_lblGuildMasterNick.text = info.nickname;
			}
			else
			{
				_lblGuildName.text = StringManager.Instance().GetString("NONE_GUILD");
				_lblGuildMasterNick.text = "-";
			}

			util.SetGuildRankIco(_texGuildRankGradeIco, info.GetRankRewardGuildInfo());

			string rankOrdinalNumber = StringManager.GetOrdinalNumber(info.rank);
			// A rank of zero or less means the guild is unranked, so rank and points show "-".
			_lblGuildRank.text = (info.rank > 0) ? StringManager.Instance().GetSpecialString("r_RankStringIndex3", rankOrdinalNumber) : "-";
			_lblGuildRankPoint.text = (info.rank > 0) ? StringManager.Instance().GetStringFromMoney(info.week_rankpoint, true) : "-";
		}

		/// <summary>
		/// 데이터 갱신
		/// </summary>
		public void Refresh()
		{
			if(_owner._info == null)
			{
				SetNullInfo();
				return;
			}
			SetInfo();
		}
	}
	/// <summary>
	/// 길드 항목 (내 것이 아닐 때)
	/// </summary>
	private class NormalItem : BaseItem
	{
		private GameObject _goBtnDetailInfo;

		/// <summary>
		/// 초기화(1회)
		/// </summary>
		/// <param name="go"></param>
		public override void InitComponent(ITEM_guild_popup_ranking_list owner, GameObject go)
		{
			base.InitComponent(owner, go);

			_goBtnDetailInfo = util.Find(go, "btn_detail_info");
			UIEventListener.Get(_goBtnDetailInfo).onClick = _owner.OnButton_btn_detail_info;
		}
	}
	/// <summary>
	/// 길드 항목 (내 것일 때)
	/// </summary>
	private class MyItem : BaseItem
	{
		private GameObject _goBtnMyRank;
		private GameObject _goBtnRankTop;
		/// <summary>
		/// 초기화(1회)
		/// </summary>
		/// <param name="go"></param>
		public override void InitComponent(ITEM_guild_popup_ranking_list owner, GameObject go)
		{
			base.InitComponent(owner, go);

			_goBtnMyRank = util.Find(go, "btn_myrank");
			_goBtnRankTop = util.Find(go, "btn_allrank");
			UIEventListener.Get(_goBtnMyRank).onClick = _owner.OnButton_btn_myrank;
			UIEventListener.Get(_goBtnRankTop).onClick = _owner.OnButton_btn_rankall;
			
		}
		
		public void SetIsTopRank(bool flag)
		{
			_goBtnMyRank.SetActive(!flag);
			_goBtnRankTop.SetActive(flag);
		}
	}

	/// <summary>
	/// 부모
	/// </summary>
	POPUP_guild_popup_ranking _owner;

    /// <summary>
    /// All three items read the same _info through _owner. The layouts differ only in which buttons
    /// they wire.
    /// </summary>
    private MyItem _myItem = new MyItem();
    private NormalItem _topRankItem = new NormalItem();                                          // 길드 항목 Top
    private NormalItem _normalRankItem = new NormalItem();                                          // 길드 항목 일반
    
    /// <summary>
    /// 데이터
    /// </summary>
    public GuildInfo _info
    {
        get;
        private set;
    }
	
	private void InitComponent()
	{
		_myItem.InitComponent(this, util.Find(gameObject, "my"));
		_topRankItem.InitComponent(this, util.Find(gameObject, "top_rank"));
		_normalRankItem.InitComponent(this, util.Find(gameObject, "normal_rank"));
	}

	/// <summary>
	/// 초기화
	/// </summary>
	/// <param name="owner"></param>
	public void Initialize(POPUP_guild_popup_ranking owner)
	{
		_owner = owner;
		InitComponent();
	}

	/// <summary>
	/// 새로고침
	/// </summary>
	/// <param name="info">길드 정보</param>
	/// <param name="type">타입</param>
	public void Refresh(GuildInfo info, TYPE type)
	{
		_info = info;
		
		// my일 경우 우측 랭킹 버튼 나오게 이건 순위보기(내순위, 종합순위버튼 보이기)
		_myItem._Go.SetActive(type == TYPE.MYINFO_MY_AROUND || type == TYPE.MYINFO_TOP);

		// 일반형태일 경우 Top길드 이미지 사용
		if(type == TYPE.NORMAL)
		{
			// A rank_min of -1 marks a score-based reward band. Only guilds whose band is
			// rank-based use the top_rank layout.
			bool isTop = info.GetRankRewardGuildInfo() != null && info.GetRankRewardGuildInfo().rank_min != -1;
			_topRankItem._Go.SetActive(isTop);
			_normalRankItem._Go.SetActive(!isTop);
		}
		else
		{
			_topRankItem._Go.SetActive(false);
			_normalRankItem._Go.SetActive(false);
		}

		// All three items are refreshed even when hidden, so their content is current when they
		// are shown again.
		_myItem.Refresh();
		_topRankItem.Refresh();
		_normalRankItem.Refresh();

		//내 항목 Top 버튼 유무 제어
		_myItem.SetIsTopRank(type == TYPE.MYINFO_TOP);
	}
    
	/// <summary>
	/// 디테일 인포 보기 버튼
	/// </summary>
	void OnButton_btn_detail_info(GameObject go)
	{
		// Detail info needs a real guild key. Unranked or guildless rows stop here with a toast.
		if(_info == null || _info.guild_seq <= 0)
		{
			PopupManager.ShowToastID("ERROR_INVALID_GUILDKEY");
			return;
		}
	
		// 팝업 띄우기
		GameObject go_popup_guilinfo = PopupManager.ShowPopupEx(new PopupInfo()
		{
			popupType = PopupManager.POPUPTYPE.GUILD_INFO,
		});
		
		// 팝업 세팅
		POPUP_guild_popup_info popup = go_popup_guilinfo.GetComponent<POPUP_guild_popup_info>();
		if(popup != null)
		{
			popup.Initialize(_info);
		}
	}
	
	/// <summary>
	/// 버튼 - 내순위
	/// </summary>
	void OnButton_btn_myrank(GameObject go)
	{
		_owner.SetState(POPUP_guild_popup_ranking.STATE.NEAR);
	}
	
	/// <summary>
	/// 버튼 - 종합순위
	/// </summary>
	void OnButton_btn_rankall(GameObject go)
	{
		_owner.SetState(POPUP_guild_popup_ranking.STATE.TOP);
	}

}
