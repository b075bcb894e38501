using UnityEngine;

/// <summary>
/// ITEM_guild_popup_emblem_charge
/// 자신의 인덱스가 선택되었을 때 선택 표시를 시각적으로 토글하는 역할, 데이터를 갖지 않는다.
/// </summary>
public class ITEM_guild_popup_emblem_charge : MonoBehaviour 
{
	/// <summary>
	/// This value is set per prefab instance and is compared against the index passed to SetSelect.
	/// </summary>
	public int _presetIndex = 0; // 자신이 몇 번째 위치인가

	private GameObject _objSelect = null;

	// The charge preset of this row and the popup's handler for a click on it
	// (POPUP_guild_popup_emblem_charge.SetEmblemChargeInfo).
	public GUILD_EMBLEM_CHARGE_INFO _guildChargeInfo = null;
	private System.Action<GUILD_EMBLEM_CHARGE_INFO, int> _cbClick = null;

	private bool _initialized = false; // 초기화 성공 여부

	/// <summary>
	/// 초기화 함수
	/// </summary>
	public void Initialize() 
	{
		if (false == _initialized)
		{
			InitComponent();
			_initialized = true;
		}
	}

	/// <summary>
	/// 속성 설정 함수
	/// </summary>
	private void InitComponent()
	{
		_objSelect = util.Find(gameObject, "select");
		UIEventListener.Get(gameObject).onClick = OnClick;
	}

	public void SetClickCb(System.Action<GUILD_EMBLEM_CHARGE_INFO, int> cb)
	{
		_cbClick = cb;
	}

	private void OnClick(GameObject go)
	{
		if (_cbClick != null)
			_cbClick(_guildChargeInfo, _presetIndex);
	}

	public void SetSelect(int index)
	{
		// 자신의 인덱스가 설정된 인덱스와 같으면 켜짐, 아니면 꺼짐.
		_objSelect.SetActive(index == _presetIndex);
	}
}
