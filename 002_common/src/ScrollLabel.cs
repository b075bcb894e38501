/*
 * Turns a UILabel whose text does not fit into a scrolling one by building a clipped child panel
 * that holds a copy of the label and a ScrollText driver. Reset runs once a parent UIPanel is
 * found, and again on every text change through the label's _cbTextChange hook. When scrolling is
 * needed, the original label is blanked and GetText returns the stored text instead.
 */
using UnityEngine;
using System.Collections;

[RequireComponent( typeof( UILabel ) )]
public class ScrollLabel : MonoBehaviour 
{
	public bool _removeNewLine;

	string originText = string.Empty;
	UILabel _lblOrigin;
	UILabel _lblChild;
	ScrollText _scrollText;
	GameObject _goScrollText;
	UIPanel _parentPanel;

	void Start()
	{
		if( Application.isPlaying == false )
			return;

		InitOriginLabel();
		StopCoroutine( "CoWaitForFindPanel" );
		StartCoroutine( "CoWaitForFindPanel" );
	}

	void InitOriginLabel()
	{
		if( _lblOrigin != null )
			return;

		_lblOrigin							= GetComponent< UILabel >();
		_lblOrigin.overflowMethod			= UILabel.Overflow.ClampContent;
		_lblOrigin._cbTextChange			= OnOriginTextChanged;
	}

	IEnumerator CoWaitForFindPanel()
	{
		const uint TRY_SEC = 2;

		// Looks for a parent panel on each of the first two frames and gives up silently if none
		// is found, in which case Reset never acts.
		for( int i=0; i<TRY_SEC; ++i )
		{
			yield return null;

			_parentPanel		= transform.GetComponentInParent< UIPanel >();

			if( _parentPanel != null )
			{
				Reset();
				break;
			}
		}
	}

	void OnOriginTextChanged( string text )
	{
		Reset();
	}
	
	void Reset()
	{
		if( _parentPanel == null )
			return;

		if( _lblOrigin == null )
			return;

		if( _removeNewLine == true )
		{
			string singleLineText = _lblOrigin.text.Replace( '\n', ' ' );
			// When line breaks were replaced, the label is updated and this pass stops; the
			// single-line text is handled on a later Reset call.
			if( !singleLineText.Equals( _lblOrigin.text ) )
			{
				_lblOrigin.text = singleLineText;
				return;
			}
		}

		if( CheckNeedScroll() )
		{

			if( _goScrollText == null )
			{
				// 텍스트 스크롤자식 생성
				_goScrollText		= new GameObject( "SCROLL_TEXT_PANEL" );
				_goScrollText.transform.parent			= transform;
				_goScrollText.transform.localScale		= Vector3.one;
				_goScrollText.transform.localPosition	= Vector3.zero;
				_goScrollText.layer						= gameObject.layer;
				UIPanel panel							= _goScrollText.AddComponent< UIPanel >();
				// The child panel's depth is one above the parent panel, so the scrolling copy
				// draws over it.
				panel.depth								= _parentPanel.depth + 1;
				panel.clipping							= UIDrawCall.Clipping.SoftClip;

				float baseClipX							= 0f;
				// The clip centre follows the label pivot: with a width of 200, a Left pivot puts
				// it at 100, a Right pivot at -100, and any other pivot at 0.
				if (_lblOrigin.pivot == UIWidget.Pivot.Left)
					baseClipX = _lblOrigin.localSize.x / 2f;
				else if (_lblOrigin.pivot == UIWidget.Pivot.Right)
					baseClipX = -(_lblOrigin.localSize.x / 2f);
				panel.baseClipRegion					= new Vector4( baseClipX, 0f, _lblOrigin.localSize.x, _lblOrigin.localSize.y );

				GameObject goChildText					= new GameObject( "scroll_text" );
				goChildText.transform.parent			= _goScrollText.transform;
				goChildText.transform.localPosition		= Vector3.zero;
				goChildText.transform.localScale		= Vector3.one;
				goChildText.layer						= _goScrollText.layer;

				_lblChild								= util.GetOrAddComponent< UILabel >( goChildText );
				_lblChild								= util.GetCopyOf< UILabel >( _lblChild, _lblOrigin );
				_lblChild.trueTypeFont					= _lblOrigin.trueTypeFont;
				// ResizeFreely lets the copy grow to its full text width instead of being clamped
				// like the original.
				_lblChild.overflowMethod				= UILabel.Overflow.ResizeFreely;
				_lblChild.color							= _lblOrigin.color;
				_lblChild.effectColor					= _lblOrigin.effectColor;
				_lblChild.pivot							= _lblOrigin.pivot;

				_scrollText					= _goScrollText.AddComponent< ScrollText >();
				_scrollText._changePosWhenNeedScrollFalse	= false;
				_scrollText._resetPosWhenSetText			= true;
			}

			_scrollText.SetText( _lblOrigin.text );
			originText = _lblOrigin.text;
			// 스크롤 위해 원래 나오던 곳은 텍스트 없이.
			_lblOrigin.SetText( string.Empty );
		}
		else
		{
			originText = _lblOrigin.text;
			if( _goScrollText != null )
				_scrollText.SetText( string.Empty );
		}
	}

	void Update()
	{
		if( Input.GetKeyDown( KeyCode.F12 ) )
			_lblOrigin.text = "골드 주머니 x5, 플래티넘 스킬카드 x3, 인수아이템 !";
	}

	bool CheckNeedScroll()
	{
		if( string.IsNullOrEmpty( _lblOrigin.text ) )
			return false;

		string subtext;
		// NGUI's Wrap reports false when the text does not fit within the label's height, which is
		// the case that needs scrolling.
		bool wrap = _lblOrigin.Wrap( _lblOrigin.text, out subtext, _lblOrigin.height );
		return !wrap;
	}

	public string GetText()
	{
		return originText;
	}
}
