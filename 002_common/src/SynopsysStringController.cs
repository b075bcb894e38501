/*
 * Shows a localized text on the assigned label; the key is looked up through StringManager, while
 * null, empty or "none" keys clear the label.
 */
using UnityEngine;
using System;

public class SynopsysStringController : MonoBehaviour {
	public UILabel	_uiSynopsysString;


	public void	ChangeString( string strKey )
	{
		if( _uiSynopsysString != null )
		{
			string	strText = string.Empty;

			if( strKey != null && strKey.Length > 0 && string.Equals(strKey,"none") == false )
				strText		= StringManager.Instance().GetString( strKey );

			_uiSynopsysString.text	= strText;
		}
	}
}
