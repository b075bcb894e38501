/*
 * Relays an animation event to _cbCharacterScaleMax when that callback is set.
 */
using UnityEngine;

public class LockIconAniEventHandler : MonoBehaviour 
{
	public System.Action		_cbCharacterScaleMax;
	
	public void OnEventCharacterScaleMax()
	{
		if( _cbCharacterScaleMax != null )
			_cbCharacterScaleMax();
	}
}
