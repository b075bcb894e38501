/*
 * Turns a click on a block into a block-info popup request. Press and release must both land off
 * the UI while the popup is enabled, and a release does nothing under the dummy server.
 */
using UnityEngine;

public class BlockEventHandler : MonoBehaviour 
{
    private ingame_main _inGame;
    private bool _isMouseDown;

	private void Awake()
	{
		GameObject msgObj = GameObject.Find("MainMessage");
		_inGame = msgObj.GetComponent<ingame_main>();
	}

	private void OnMouseDown()
	{
		if(UICamera.isOverUI)
            return;

		if(!_inGame.IsEnablePopupBlockInfo)
            return;
		else
			_isMouseDown = true;
	}

	private void OnMouseUp()
	{		
		// Only a release that follows a press accepted by OnMouseDown counts.
		if(!_isMouseDown)
			return;
		
		_isMouseDown = false;

		if(UICamera.isOverUI)
			return;

		if(!_inGame.IsEnablePopupBlockInfo)
			return;

		if(_inGame.UseDummyServer)
			return;

		var container = gameObject.transform.parent.parent.gameObject;

		var tile = container.GetComponent<block_link>();
		if(tile)
		{
			StartCoroutine(_inGame.ShowBlockInfoPopup(true, tile.GetBlockID()));
		}
	}
}
