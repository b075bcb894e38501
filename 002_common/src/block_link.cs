/*
 * Links a block object to its previous, next and by blocks, and carries its name, type, popup
 * sprite and a block ID that can be set once.
 */
using UnityEngine;

public class block_link : MonoBehaviour 
{

	public GameObject prevBlock = 	null;
	public GameObject nextBlock	= 	null;
	public GameObject byBlock = 	null;
		
	public string blockName;
	public ingame_main.Block.Type blockType = ingame_main.Block.Type.BT_DEAL;
	public string popupSpriteName;
	
	int _blockID = -1;
		
	public GameObject Next()	{return nextBlock;	}
	public GameObject Prev()	{return prevBlock;	}
	public GameObject By()		{return byBlock;		}
	/// <summary>
	/// The first ID given is kept; later calls ignore their argument and return the stored ID.
	/// </summary>
	public int SetBlockID(int id)
	{
		if(_blockID != -1)
			return _blockID;
		
		_blockID = id;
		return _blockID;
	}
	public int GetBlockID()
	{
		return _blockID;
	}
}
