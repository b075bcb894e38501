/*
 * Fills one mercenary ranking row. The top three ranks with points show a medal object, and other
 * rows show an ordinal label built from the list index.
 */
using UnityEngine;

public class ITEM_mercenary_popup_ranking_list : MonoBehaviour
{
	public void Initialize(GuildMercenaryUserRankInfo mercenaryInfo, int index)
	{
		// 용병 계정 Pic
		PrefabInstance pi = util.GetComponent<PrefabInstance>(gameObject, "PI_IMG");
		ITEM_UserPic itemUserPic = util.GetOrAddComponent<ITEM_UserPic>(pi.Instance);
		itemUserPic.Initialize();
		itemUserPic.Refresh(mercenaryInfo.userInfo.userkey, mercenaryInfo.userInfo.mcc);

		// 용병 레벨
		UILabel lv = util.GetComponent<UILabel>(gameObject, "lv_name/lv/num");
		lv.text = DataManager.instance.ExpToUserLevel(mercenaryInfo.userInfo.exp).ToString(); ;

		// 용병 길드원명
		UILabel name = util.GetComponent<UILabel>(gameObject, "lv_name/name");
		name.text = mercenaryInfo.userInfo.nickname;

		// 용병 기여도
		UILabel guildGamePoint = util.GetComponent<UILabel>(gameObject, "point/label");
		guildGamePoint.text = mercenaryInfo.prevweek_guildgamePoint.ToString();

		GameObject[] rankObj = new GameObject[3];
		rankObj[0] = util.Find(gameObject, "ranking/1st");
		rankObj[1] = util.Find(gameObject, "ranking/2nd");
		rankObj[2] = util.Find(gameObject, "ranking/3rd");

		for (int i = 0; i < rankObj.Length; i++)
		{
			rankObj[i].SetActive(false);
		}

		GameObject normalRank = util.Find(gameObject, "ranking/normal");
		normalRank.SetActive(false);

		// Rank is zero-based, so rank 0 shows "1st" and rank 2 shows "3rd". A top-three rank with
		// zero points falls to the normal label.
		if (mercenaryInfo.rank < 3 && mercenaryInfo.prevweek_guildgamePoint > 0)
		{
			rankObj[mercenaryInfo.rank].SetActive(true);
		}
		else
		{
			normalRank.SetActive(true);

			UILabel rankLabel = util.GetComponent<UILabel>(normalRank, "label");

			// Ranks from the index, so index 4 gives "5th". Zero points shows "-".
			if(mercenaryInfo.prevweek_guildgamePoint > 0)
			{
				var ordinalNumber = StringManager.GetOrdinalNumber(index + 1);
				rankLabel.text = StringManager.Instance().GetSpecialString("r_RankStringIndex2", ordinalNumber);
			}
			else
			{
				rankLabel.text = "-";
			}

		}
	}
}
