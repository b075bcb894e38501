/*
 * Shows a grid of characters passed in through the popup argument and lets the player select some,
 * then sells the selected ones to the server. OnInitialized builds one list item per character and
 * wires the buttons. Each item click, select-all or deselect-all updates the item states, then
 * switches between confirm mode and sell mode and recomputes the total price from the items in
 * SELECT state. Selling scans those same states again, asks for confirmation if any selected
 * character has grade 2 or higher, and then sends their seq values and closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class POPUP_character_sell_popup : POPUP_Base
{
	/// <summary>
	/// Popup argument, read from _PopupInfo.arg in OnInitialized; _lstCharacter drives both the
	/// grid contents and the item index given to each entry.
	/// </summary>
	public struct ARG
	{
		public List<Character>	_lstCharacter;
		public GACHA_MALL_INFO _displayInfo;
	}
	private ARG	_arg;

	UIGrid	_grid;
	UIPanel	_gridPanel;
	/// <summary>
	/// Layer applied to every created item; it is set only in OnLayerChanged, so if that has not
	/// run before OnInitialized the items stay on layer 0.
	/// </summary>
	int		_popupLayer;
	
	GameObject	_goBtnSell;
	GameObject	_goBtnConfirm;
	GameObject	_goBtnAllSelect;
	GameObject	_goBtnAllX;
	
	UILabel		_lblPrice;
	UITexture	_texPriceIco;

	/// <summary>
	/// One entry per character in _arg._lstCharacter, in the same order; each entry's SELECT state
	/// is the only record of the selection.
	/// </summary>
	List<ITEM_character_small_list> _lstItem = new List<ITEM_character_small_list>();

	///////////////////////////////////////////////////////////////////////////	
	///////////////////////////////////////////////////////////////////////////	

	void InitComponent()
	{
		_gridPanel 			= util.GetComponent< UIPanel >( gameObject, "grid_panel" );
		_grid				= util.GetComponent< UIGrid >( gameObject, "grid_panel/grid" );
		_goBtnSell			= util.Find( gameObject, "btn_sell" );
		_goBtnConfirm		= util.Find( gameObject, "btn_confirm" );
		_goBtnAllSelect		= util.Find( gameObject, "btn_allselect" );
		_goBtnAllX			= util.Find( gameObject, "btn_allX" );
		_lblPrice			= util.GetComponent<UILabel>( gameObject, "btn_sell/upgrade/lblPrice" );
		_texPriceIco		= util.GetComponent<UITexture>( gameObject, "btn_sell/upgrade/ico_flour" );
	}
	///////////////////////////////////////////////////////////////////////////	
	///////////////////////////////////////////////////////////////////////////	
	///////////////////////////////////////////////////////////////////////////	

	public override void Initialize()
	{
		base.Initialize ();
		InitComponent();
	}

	public override void OnInitialized ()
	{
		base.OnInitialized ();

		// Casting an arg of another type throws here, before any item is built.
		_arg = (ARG)_PopupInfo.arg;

		// Starts in confirm mode because no item is selected yet.
		SetBtnVisible( false );

		UnityEngine.Object	objOrigin = ResourceManager.Load( "Prefab/CHARACTER_SMALL_LIST" );
		
		for ( var i = 0; i < _arg._lstCharacter.Count; ++i )
		{
			GameObject		goNew = UnityEngine.Object.Instantiate( objOrigin ) as GameObject;
			NGUITools.SetLayer( goNew, _popupLayer );
			
			//부모셋팅
			goNew.transform.parent = _grid.transform;
			goNew.transform.localScale = Vector3.one;
			
			ITEM_character_small_list itemscript = goNew.AddComponent< ITEM_character_small_list >();
			itemscript.Initialize( GUIGodDragDropItem.Type.CHARACTER_SMALL_SELL, _arg._lstCharacter[ i ], i  );
			itemscript.SetClickCb( OnItemClick );
			itemscript.SetState( ITEM_character_small_list.State.NORMAL );
			// The item script is disabled right after setup; clicks still reach OnItemClick
			// through the callback set above.
			itemscript.enabled = false;

			// Grade 4 gets the star4 highlight effect and grade 5 or higher gets the star5 one;
			// lower grades get none.
			if(_arg._lstCharacter[i].grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_4)
			{
				GameObject _objOrigin = ResourceManager.Load( "Effect/Prefab/ui_effect/character_highlight_loop_star4" ) as GameObject;
				ResourceManager.Instantiate( _objOrigin, goNew.transform, goNew.layer );
			}
			else if((int)_arg._lstCharacter[i].grade >= (int)Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_5)
			{
				GameObject _objOrigin = ResourceManager.Load( "Effect/Prefab/ui_effect/character_highlight_loop_star5" ) as GameObject;
				ResourceManager.Instantiate( _objOrigin, goNew.transform, goNew.layer );
			}
			
			_lstItem.Add( itemscript );
		}

		// Called once after all children are added, so the grid lays them out in a single pass.
		_grid.Reposition ();

		UIEventListener.Get( _goBtnSell ).onClick		= OnButton_btn_sell;
		UIEventListener.Get( _goBtnConfirm ).onClick	= OnButton_btn_confirm;
		UIEventListener.Get( _goBtnAllSelect ).onClick	= OnButton_btn_allselect;
		UIEventListener.Get( _goBtnAllX ).onClick		= OnButton_btn_allX;

		UIEventListener.Get( util.Find(gameObject, "btn_close") ).onClick = OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

		// The close button, the back button and a click on the back board all close the popup
		// without selling.
		_cbClickBackBoard = OnButton_btn_close;
	}

	public override void OnLayerChanged (GUIManager.PopupInfo popupInfo)
	{
		UIPanel		tgPanel = popupInfo._Pivot.GetComponent< UIPanel >();
		
		if ( tgPanel != null )
		{
			// Keeps the grid panel five depth steps above the popup pivot's panel so the list
			// draws over the popup frame.
			_gridPanel.depth = tgPanel.depth + 5;
		}
		
		_popupLayer = popupInfo._Layer;
	}

	///////////////////////////////////////////////////////////////////////////	
	
	void	SetBtnVisible( bool selected )
	{
		// true means sell mode: deselect-all and sell are shown; false shows select-all and
		// confirm instead.
		_goBtnAllSelect.SetActive( !selected );
		_goBtnAllX.SetActive( selected );
		_goBtnConfirm.SetActive( !selected );
		_goBtnSell.SetActive( selected );
	}
	
	void	RefreshPriceInfo()
	{
		// A long sum; with nothing selected the label shows 0, and two selected characters priced
		// 100 and 250 show 350, formatted with the group separators of the resource culture.
		long		totalPrice = 0;
		
		for ( var i = 0; i < _lstItem.Count; ++i )
		{
			ITEM_character_small_list	item = _lstItem[ i ];
			
			if ( item._State != ITEM_character_small_list.State.SELECT )
				continue;
			
			Character	character = item._Character;
			
			totalPrice += util.GetCharacterResellPrice( character );
		}
		
		_lblPrice.text = totalPrice.ToString("N0", ResourceManager.GetCultureInfo() );
		
		string		icoName = StringManager.Instance().GetCharacterPriceIco();
		UtilForNGUI.SetTexture2( _texPriceIco, icoName );
	}
	
	/// <summary>
	/// Toggles the clicked item, then picks the button mode from whether any item is now selected;
	/// the first selected item found ends the scan.
	/// </summary>
	void	OnItemClick( ITEM_character_small_list item )
	{
		if ( item._State == ITEM_character_small_list.State.SELECT )
		{
			item.SetState( ITEM_character_small_list.State.NORMAL );
		}
		else
		{
			item.SetState( ITEM_character_small_list.State.SELECT );
		}

		for ( var i = 0; i < _lstItem.Count; ++i )
		{
			if ( _lstItem[ i ]._State == ITEM_character_small_list.State.SELECT )
			{
				SetBtnVisible( true );
				RefreshPriceInfo();
				return;
			}
		}
		
		SetBtnVisible( false );
		RefreshPriceInfo();
	}

	///////////////////////////////////////////////////////////////////////////	
	
	void OnButton_btn_confirm( GameObject goBtn )
	{
		// Confirm only closes the popup; nothing is sold.
		PopupManager.ClosePopupEx( _PopupInfo, gameObject);
	}
	
	void OnButton_btn_allselect( GameObject goBtn )
	{
		for ( var i = 0; i < _lstItem.Count; ++i )
		{
			_lstItem[ i ].SetState( ITEM_character_small_list.State.SELECT );
		}
		
		SetBtnVisible( true );
		RefreshPriceInfo();
	}
	
	void OnButton_btn_allX( GameObject goBtn )
	{
		for ( var i = 0; i < _lstItem.Count; ++i )
		{
			_lstItem[ i ].SetState( ITEM_character_small_list.State.NORMAL );
		}
		
		SetBtnVisible( false );
		RefreshPriceInfo();
	}

	void OnButton_btn_sell( GameObject goBtn )
	{
		for ( var i = 0; i < _lstItem.Count; ++i )
		{
			ITEM_character_small_list	item = _lstItem[ i ];
			
			if ( item._State != ITEM_character_small_list.State.SELECT )
				continue;
			
			// The first selected character of grade 2 or higher opens a single OK/CANCEL popup and
			// returns; the sale then happens only if OK is pressed. If none qualifies, the sale is
			// sent at once.
			if ( item._Character.grade >= Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_2 )
			{	
				PopupManager.ShowPopupEx(new PopupInfo() {
					                popupType		= PopupManager.POPUPTYPE.OKCANCEL,
					                message			= StringManager.Instance().GetString("s_char_buy_question"),
					                okAction		= () => {
										SendResellCharacter();
									}
				});
				
				return;
			}
		}
		
		SendResellCharacter();
	}
	
	void SendResellCharacter()
	{
		long[]		idList = new long[10];
		
		// Starts at -1 and is raised before each write, so it ends at the count of selected items
		// minus one; -1 means nothing was selected, and the method returns without sending or
		// closing.
		int			idIndex = -1;
		
		for ( var i = 0; i < _lstItem.Count; ++i )
		{
			ITEM_character_small_list	item = _lstItem[ i ];
			
			if ( item._State != ITEM_character_small_list.State.SELECT )
				continue;
			
			Character	character = item._Character;
			
			++idIndex;
			idList[ idIndex ] = character.seq;
		}
		
		if ( idIndex == -1 )
			return;
		
		// The inventory's stored resell value is cleared before the request goes out.
		GameGlobal.Instance().Inventory.ClearCharacterResellValue();
		NetworkProcess.Instance().Send_CG_RESELL_CHARACTER( idList );

		PopupManager.ClosePopupEx( _PopupInfo, gameObject);
	}

	void OnButton_btn_close( GameObject goBtn )
	{
		PopupManager.ClosePopupEx( _PopupInfo, gameObject);
	}
}
