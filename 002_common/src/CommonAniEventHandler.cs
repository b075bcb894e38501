/*
 * Relays five parameterless methods, meant as animation event targets, to optional callbacks. Each
 * method calls its matching callback only when one is assigned.
 */
using UnityEngine;

public class CommonAniEventHandler : MonoBehaviour
{
	public System.Action _cbEvent1 = null;

	public System.Action _cbEvent2 = null;

	public System.Action _cbEvent3 = null;

	public System.Action _cbEvent4 = null;

	public System.Action _cbEvent5 = null;

	public void OnEvnet1()
	{
		if(_cbEvent1 != null)
			_cbEvent1();
	}

	public void OnEvnet2()
	{
		if(_cbEvent2 != null)
			_cbEvent2();
	}

	public void OnEvnet3()
	{
		if(_cbEvent3 != null)
			_cbEvent3();
	}

	public void OnEvnet4()
	{
		if(_cbEvent4 != null)
			_cbEvent4();
	}

	public void OnEvnet5()
	{
		if(_cbEvent5 != null)
			_cbEvent5();
	}
}
