/*
 * Fills one row of a probability list from a single ItemProbabilityData entry. Initialize first
 * hides the per-entry row ("default"), the text "label" and the "table_title" header. The entry's
 * infoType then picks one branch, which turns back on only the part it needs. RANDOM, PERIOD and
 * JUST_INSTANT get a text header; PROBABILITY gets a column header chosen by itemID; the item
 * kinds get name, grade and probability cells, mostly looked up through DataManager. An infoType
 * that matches no branch leaves all three parts hidden.
 */
using UnityEngine;
using GodLib;

public class ITEM_probability : MonoBehaviour
{
	POPUP_popup_probability.ItemProbabilityData _probData;

	public void Initialize( POPUP_popup_probability.ItemProbabilityData probData )
	{
		_probData = probData;

		// The row starts hidden, so only the item-kind branches below turn it back on.
		var go = util.Find( gameObject, "default" );
		go.SetActive( false );

		// Cells are fetched once before branching, and every item-kind branch null-checks each one
		// before writing to it.
		var labelTitle = util.GetComponent< UILabel >( go, "name/label_title" );
		var labelGrade = util.GetComponent< UILabel >( go, "grade/label_grade" );
		var labelProbability = util.GetComponent< UILabel >( go, "probability/label_probability" );

		var probabilityGo = util.Find( go, "probability" );
		// The probability column is shown by default; ITEM_DICE and DICE_COUNT_REWARD hide it
		// again and put the probability in the grade cell instead.
		probabilityGo.SetActive( true );

#region ItemInfoType.RANDOM
		// Both header objects are hidden before the type check, so any header not chosen below
		// stays hidden.
		var label = util.Find( gameObject, "label" );
		label.SetActive( false );
		var tableTitle = util.Find( gameObject, "table_title" );
		tableTitle.SetActive( false );

		if ( _probData.infoType == (int) Define.ItemInfoType.RANDOM )
		{
			label.SetActive( true );
			var labelLabelTitle = util.GetComponent< UILabel >( label, "label_title" );

			var strFormat = StringManager.Instance().GetString( "item_probability02" );
			if ( _probData.minCount != _probData.maxCount )
			{
				// Counts are shown one higher than stored: minCount 0 and maxCount 2 give <1~3>.
				labelLabelTitle.text = string.Format( strFormat, string.Format( "<{0}~{1}>", _probData.minCount + 1, _probData.maxCount + 1 ) );
			}
			else
			{
				// Equal counts collapse to a single value, so 4 and 4 give <5>.
				labelLabelTitle.text = string.Format( strFormat, string.Format( "<{0}>", _probData.minCount + 1 ) );
			}
		}
#endregion ItemInfoType.RANDOM

#region ItemInfoType.PERIOD
		else if ( _probData.infoType == (int) Define.ItemInfoType.PERIOD )
		{
			label.SetActive( true );
			var labelLabelTitle = util.GetComponent< UILabel >( label, "label_title" );

			labelLabelTitle.text = string.Format( "<{0}>", StringManager.Instance().GetString( "b1057" ) );
		}
#endregion ItemInfoType.PERIOD

#region ItemInfoType.JUST_INSTANT
		else if ( _probData.infoType == (int) Define.ItemInfoType.JUST_INSTANT )
		{
			label.SetActive( true );
			var label_title = util.GetComponent< UILabel >( label, "label_title" );

			label_title.text = string.Format( "<{0}>", StringManager.Instance().GetString( "s1994" ) );
		}
#endregion ItemInfoType.JUST_INSTANT

#region ItemInfoType.PROBABILITY
		else if ( _probData.infoType == (int) Define.ItemInfoType.PROBABILITY )
		{
			tableTitle.SetActive( true );

			var probabilityGoInTableTitle = util.Find( tableTitle, "probability" );
			// The header probability column is shown here, then hidden again for itemID 8 and 18,
			// whose grade column carries the probability title instead.
			probabilityGoInTableTitle.SetActive( true );

			var labelTitleInTableTitle = util.GetComponent< UILabel >( tableTitle, "name/label_title" );
			var labelGradeInTableTitle = util.GetComponent< UILabel >( tableTitle, "grade/label_grade" );
			// Grade and probability titles are set before the itemID switch, so every header gets
			// them unless a case below overwrites them.
			labelGradeInTableTitle.text = StringManager.Instance().GetString( "s1195" );
			var labelProbabilityInTableTitle = util.GetComponent< UILabel >( tableTitle, "probability/label_probability" );
			labelProbabilityInTableTitle.text = StringManager.Instance().GetString( "PROBABILITY" );

			// An itemID not listed below leaves the header name label with whatever text it
			// already had.
			if ( _probData.itemID == 10 )
			{
				//diamond
				labelTitleInTableTitle.text = StringManager.Instance().GetString( "s1983" );
			}
			else if ( _probData.itemID == 11 )
			{
				//goldenpass
				labelTitleInTableTitle.text = StringManager.Instance().GetString( "s1985" );
			}
			else if ( _probData.itemID == 8 )
			{
				//itemroulette
				probabilityGoInTableTitle.SetActive( false );
				labelTitleInTableTitle.text = StringManager.Instance().GetString( "s1994" );
				labelGradeInTableTitle.text = StringManager.Instance().GetString( "PROBABILITY" );
			}			
			else if ( _probData.itemID == 18 )
			{
				//dicecount
				probabilityGoInTableTitle.SetActive( false );
				labelTitleInTableTitle.text = StringManager.Instance().GetString( "DICECOUNT_NAME" );
				labelGradeInTableTitle.text = StringManager.Instance().GetString( "PROBABILITY" );
			}
			else if ( _probData.itemID == 23 )
			{
				//goods
				labelTitleInTableTitle.text = StringManager.Instance().GetString( "b1307" );
			}
		}
#endregion ItemInfoType.PROBABILITY

#region ItemInfoType.CHAR
		else if ( _probData.infoType == (int) Define.ItemInfoType.CHAR )
		{
			go.SetActive( true );

			ITEM_CHARACTER _itemCharacter = null;

			// A failed lookup only logs a warning, and execution continues to the label writes.
			if ( !DataManager.instance.GetItemInfo( _probData.itemProbID, out _itemCharacter ) )
			{
				MLog.LogWarning( "[ITEM_probability] " + "ITEM_CHARACTER : " + _probData.itemProbID + " none" );
			}

			if ( null != labelTitle )
			{
				labelTitle.text = StringManager.Instance().GetString( _itemCharacter.nameIndex );
			}

			if ( null != labelGrade )
			{
				// The shown grade is the stored grade plus 2, so 1 displays as 3.
				labelGrade.text = (_probData.itemProbGrade + 2).ToString();
			}

			if ( null != labelProbability )
			{
				// P3 multiplies by 100 and keeps three decimals, so 0.0125 shows as 1.250 with a
				// percent sign.
				labelProbability.text = _probData.itemProbValue.ToString( "P3" );
			}
		}
#endregion ItemInfoType.CHAR

#region ItemInfoType.SKILL
		else if ( _probData.infoType == (int) Define.ItemInfoType.SKILL )
		{
			go.SetActive( true );

			ITEM_SKILLCARD _itemSkillcard = null;

			if ( !DataManager.instance.GetItemInfo( _probData.itemProbID, out _itemSkillcard ) )
			{
				MLog.LogWarning( "[ITEM_probability] " + "ITEM_SKILLCARD : " + _probData.itemProbID + " none" );
			}

			if ( null != labelTitle )
			{
				labelTitle.text = StringManager.Instance().GetString( _itemSkillcard.nameStrID );
			}

			if ( null != labelGrade )
			{
				int GRADE_MAX = 6;
				// Level is capped at 6 for display: level 4 shows 4, level 9 shows 6.
				var whenMax = _itemSkillcard.level >= GRADE_MAX ? GRADE_MAX : _itemSkillcard.level;
				labelGrade.text = whenMax.ToString();
			}

			if ( null != labelProbability )
			{
				labelProbability.text = _probData.itemProbValue.ToString( "P3" );
			}
		}
#endregion ItemInfoType.SKILL

#region ItemInfoType.ITEM_DICE
		else if ( _probData.infoType == (int) Define.ItemInfoType.ITEM_DICE )
		{
			go.SetActive( true );
			probabilityGo.SetActive( false );

			ITEM_DICE _itemDice = null;

			if ( !DataManager.instance.GetItemInfo( _probData.itemProbID, out _itemDice ) )
			{
				MLog.LogWarning( "[ITEM_probability] " + "ITEM_DICE : " + _probData.itemProbID + " none" );
			}

			if ( null != labelTitle )
			{
				labelTitle.text = StringManager.Instance().GetString( _itemDice.nameIndex );
			}

			if ( null != labelGrade )
			{
				// With the probability column hidden, the grade cell holds the probability in P3
				// form.
				labelGrade.text = _probData.itemProbValue.ToString( "P3" );
			}
		}
#endregion ItemInfoType.ITEM_DICE

#region ItemInfoType.DICE_COUNT_REWARD
		else if ( _probData.infoType == (int) Define.ItemInfoType.DICE_COUNT_REWARD )
		{
			go.SetActive( true );
			probabilityGo.SetActive( false );

			if ( null != labelTitle )
			{
				// There is no data lookup here: the raw itemProbID number is shown as the title.
				labelTitle.text = _probData.itemProbID.ToString();
			}

			if ( null != labelGrade )
			{
				labelGrade.text = _probData.itemProbValue.ToString( "P3" );
			}
		}
#endregion ItemInfoType.DICE_COUNT_REWARD

#region ItemInfoType.ITEM_GOODS
		else if ( _probData.infoType == (int) Define.ItemInfoType.ITEM_GOODS )
		{
			go.SetActive( true );

			ITEM_GOODS _itemGoods = null;

			if ( !DataManager.instance.GetItemInfo( _probData.itemProbID, out _itemGoods ) )
			{
				MLog.LogWarning( "[ITEM_probability] " + "ITEM_GOODS : " + _probData.itemProbID + " none" );
			}

			if ( null != labelTitle )
			{
				labelTitle.text = StringManager.Instance().GetString( _itemGoods.name );
			}

			if ( null != labelGrade )
			{
				// The grade comes from the goods record rather than from the entry, again offset
				// by 2.
				labelGrade.text = (_itemGoods.grade + 2).ToString();
			}

			if ( null != labelProbability )
			{
				labelProbability.text = _probData.itemProbValue.ToString( "P3" );
			}
		}
#endregion ItemInfoType.ITEM_GOODS
	}
}
