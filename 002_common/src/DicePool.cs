/*
 * Two plain data holders for a dice throw. cDiceThrowInfo keeps per-throw state for up to three
 * dice (face numbers, delays, start rotations, end positions), and cDiceObject groups each die's
 * objects, shadows, effects, sounds and animation names with its own throw info.
 */
using UnityEngine;


class cDiceThrowInfo
{
	public bool _throwDice = false;
	public float _displayTime = 0.0f;
	
	public int[] _dicenum = new int[3];
	public float[] _delayTime = new float[3];
	public bool _showThrowEffect = false;
	
	public Vector3[] _startRotate = new Vector3[3];
	public Vector3[] _endPos = new Vector3[3];
	
	public bool _throwRotation = true;
	
};
class cDiceObject
{
	public ITEM_DICE _diceInfo = null;
	
	public GameObject[] _object  = new GameObject[3];
	public GameObject[] _dice_object = new GameObject[3];
	public GameObject[] _dice_root_object = new GameObject[3];
	public GameObject[] _diceShadowObject  = new GameObject[3];
	public GameObject[] _diceShadowRootObject = new GameObject[3];
	public GameObject[] _bounceEffect = new GameObject[2];
	public GameObject _tailEffect = null;
	public GameObject _throwEffect = null;
	public string _swingSound = string.Empty;
	public string[] _bouncesSound = new string[4];
	public string[] _playAnimation = new string[3];
	public string[] _playShadowAnimation = new string[3];
	public string[] _numAnimation = new string[6];
	
	public Animation[] _diceNumAniComp = new Animation[3];
	public string[] _diceNumAnimationName = new string[3];
	
	/// <summary>
	/// Each cDiceObject creates its own cDiceThrowInfo, so throw state starts unshared.
	/// </summary>
	public cDiceThrowInfo _throwInfo = new cDiceThrowInfo();
};
