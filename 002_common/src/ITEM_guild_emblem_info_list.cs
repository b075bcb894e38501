/*
 * Shows one emblem level row: Initialize writes _level into the level label and formats the
 * localized buffNameIndex string with the system buff value when abilityType is -1, or with the
 * ability value when sysbuffID is -1. _level and _buffInfo must be set before Initialize, and if
 * neither field is -1 the buff label is left unchanged.
 */
using UnityEngine;

public class ITEM_guild_emblem_info_list : MonoBehaviour
{
	public int _level = 0;
	public GUILD_EMBLEM_BUFF_INFO _buffInfo = null;

	public void Initialize()
	{
		MojitoLocalize lblLevel = util.GetComponent<MojitoLocalize>(util.Find(gameObject, "lv"));
		UILabel lblBuff = util.GetComponent<UILabel>(util.Find(gameObject, "Label"));

		lblLevel.Set(_level);

		if(_buffInfo.abilityType == -1)
		{
			lblBuff.text = string.Format(StringManager.Instance().GetString(_buffInfo.buffNameIndex), _buffInfo.sysbuffValue);
		}
		else if(_buffInfo.sysbuffID == -1)
		{
			lblBuff.text = string.Format(StringManager.Instance().GetString(_buffInfo.buffNameIndex), _buffInfo.abilityValue);
		}
	}


	public void SetBlackOff()
	{
		util.Find(gameObject, "black").SetActive(false);
	}
}
