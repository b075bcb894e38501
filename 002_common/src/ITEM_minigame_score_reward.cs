/*
 * Shows one final reward entry of a minigame: the step needed, the item texture and the item
 * amount text. The caller sets _minigameFinalRewardInfo, then calls Initialize, which hides the
 * object when no info is set. Otherwise it looks up the child components once and fills them.
 */
using UnityEngine;

public class ITEM_minigame_score_reward : MonoBehaviour {
	/// <summary>
	/// Must be assigned before Initialize is called, because it is the only data source for the
	/// display.
	/// </summary>
	public	MINIGAME_FINAL_REWARD_INFO	_minigameFinalRewardInfo;
	private	bool						_initialized	= false;
	private	UILabel						_lblRewardScore;
	private	UILabel						_lblRewardName;
	private	UITexture					_textureItem;

	public void Initialize() {
		// A null reward hides the whole entry, and no components are looked up.
		if(_minigameFinalRewardInfo == null) {
			gameObject.SetActive(false);
			return;
		}
		if(!_initialized) {
			InitComponent();
			_initialized = true;
		}
		SetUI();
	}
	private void InitComponent() {
		_lblRewardScore	= util.GetComponent<UILabel>(util.Find(gameObject, "label_score"));
		_lblRewardName	= util.GetComponent<UILabel>(util.Find(gameObject, "label_name"));
		_textureItem	= util.GetComponent<UITexture>(util.Find(gameObject, "img/list_box/img_item"));
	}
	private void SetUI() {
		if(_minigameFinalRewardInfo == null) { return; }
		string textureName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_minigameFinalRewardInfo.rewardItem.reward_ItemType, _minigameFinalRewardInfo.rewardItem.reward_iteminfoID);
		UtilForNGUI.SetTexture2(_textureItem, textureName);
		
		// The score label shows limitFinalStep, the final step tied to this reward.
		_lblRewardScore.text	= _minigameFinalRewardInfo.limitFinalStep.ToString();
		_lblRewardName.text		= StringManager.Instance().GetItemCountString(
			(Define.ITEM_TYPE)_minigameFinalRewardInfo.rewardItem.reward_ItemType, 
			_minigameFinalRewardInfo.rewardItem.reward_iteminfo_value, 
			_minigameFinalRewardInfo.rewardItem.reward_iteminfoID);
	}
}
