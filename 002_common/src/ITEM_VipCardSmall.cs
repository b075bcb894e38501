/*
 * Shows exactly one of four VIP card variants, chosen by the display level from
 * util.GetVipDispLevel, and sets that card's txt_num sprite to level_number_ followed by the
 * level.
 */
using UnityEngine;

public class ITEM_VipCardSmall : MonoBehaviour
{
	public GameObject _goVipCard1;
	public GameObject _goVipCard2;
	public GameObject _goVipCard3;
	public GameObject _goVipCard4;

	/// <summary>
	/// Reassigns the public fields from child names on every Initialize, replacing any inspector
	/// assignment.
	/// </summary>
	private void InitComponent()
	{
		_goVipCard1					= util.Find(gameObject, "VIP1_4");
		_goVipCard2					= util.Find(gameObject, "VIP5_7");
		_goVipCard3					= util.Find(gameObject, "VIP8_9");
		_goVipCard4					= util.Find(gameObject, "VIP10_11");
	}
	//==============================================

	public void Initialize( int grade )
	{
		InitComponent();

		_goVipCard1.SetActive( false );
		_goVipCard2.SetActive( false );
		_goVipCard3.SetActive( false );
		_goVipCard4.SetActive( false );

		int vipLevel		= util.GetVipDispLevel( grade );
		string strNum		= string.Format("level_number_{0}", vipLevel);

		// The ranges are up to 4, 5 to 7, 8 to 9, and 10 or more; for example, level 6 hides all
		// cards, then shows the second with sprite level_number_6.
		if( vipLevel <= 4 )
		{
			_goVipCard1.SetActive( true );
			UISprite spr	= util.GetComponent< UISprite >( _goVipCard1, "txt_num", false );
			spr.spriteName	= strNum;
			return;
		}
		else if( vipLevel <= 7 )
		{
			_goVipCard2.SetActive( true );
			UISprite spr	= util.GetComponent< UISprite >( _goVipCard2, "txt_num", false );
			spr.spriteName	= strNum;
			return;
		}
		else if( vipLevel <= 9 )
		{
			_goVipCard3.SetActive( true );
			UISprite spr	= util.GetComponent< UISprite >( _goVipCard3, "txt_num", false );
			spr.spriteName	= strNum;
			return;
		}
		else
		{
			_goVipCard4.SetActive( true );
			UISprite spr	= util.GetComponent< UISprite >( _goVipCard4, "txt_num", false );
			spr.spriteName	= strNum;
			return;
		}
	}
}
