/*
 * Fills one rank row: the label shows the rank, and only rank 10, a fixed value, gets the
 * highlight and stars.
 */
using UnityEngine;

public class ModeRankInfo : MonoBehaviour
{
	public int	_rank = 0;

	public void UpdateRankInfo(int rank)
	{
		_rank = rank;

		int myRank = 10;
		int level = Random.Range(0, 3);

		bool checkMyRank = (myRank == _rank) ? true : false;
		Transform tf = transform.FindChild("CheckMyRank");
		tf.gameObject.SetActive(checkMyRank);

		tf = transform.FindChild("RankLabel");
		UILabel ll = tf.GetComponent<UILabel>();
		ll.text = _rank.ToString();

		for (int i = 0; i < 3; ++i)
		{
			Transform starTf = transform.FindChild( string.Format("Star{0}", i + 1));
			if (checkMyRank)
			{
				// Random.Range with ints excludes the upper bound, so level runs 0 to 2 and one to
				// three stars show; level 1 shows Star1 and Star2.
				if (i <= level)
				{
					starTf.gameObject.SetActive(true);
				}
				else
				{
					starTf.gameObject.SetActive(false);
				}
			}
			else
			{
				starTf.gameObject.SetActive(false);
			}
		}
	}
}
