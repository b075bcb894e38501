/*
 * Popup exposing two public toggle handlers; neither body runs any code.
 */
using UnityEngine;
using GodLib;

public class POPUP_common_popup_term : POPUP_Base
{
	public POPUP_common_popup_term()
	{

	}

	
	public void OnButton_Toggle_1( GameObject btnobj )
	{



	}

	public void OnButton_Toggle_2( GameObject btnobj )
	{


	}
}
