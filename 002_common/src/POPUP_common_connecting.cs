/*
 * Connecting popup that adds no behaviour beyond POPUP_Base.
 */
using UnityEngine;

public class POPUP_common_connecting : POPUP_Base
{
	public POPUP_common_connecting()
	{

	}
}
