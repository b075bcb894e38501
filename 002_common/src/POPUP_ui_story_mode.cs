/*
 * Plays a story sequence one animation at a time and moves on when the player taps. OnInitialized
 * loads a prefab named after the popup arg's text, collects each AnimationState of its Animation,
 * and starts the first one. CoWaitAnimation blocks taps and hides the next marker until the clip
 * ends. NextAnimation then plays the next state, or closes the popup after the last.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using GodLib;

public class POPUP_ui_story_mode : POPUP_Base
{
    GameObject _goPart;
    GameObject _goStoryPrefab;
    GameObject _goNextObj;
    List<AnimationState> _playAniList;
    BoxCollider _touchCollider;
    int _animationIndex;
    Animation _animation;

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        _playAniList = new List<AnimationState>( );

        var resourceName = _PopupInfo.arg.ToString( );

        var resource = $"Story_Mode/Prefab/story_part/{resourceName}";

        MLog.Log( $"resource : {resource}" );

        _goStoryPrefab = ResourceManager.Instantiate( ResourceManager.Load( resource ) as GameObject , _goPart.transform );

        _animation = util.GetComponent<Animation>( _goStoryPrefab );

        // States play in the order in which the Animation enumerates them.
        foreach ( AnimationState state in _animation )
        {
            _playAniList.Add( state );
        }

        // The collider stays off until the first clip ends, so a tap cannot skip ahead.
        _touchCollider.enabled = false;

        _animationIndex = 0;

        StartCoroutine ( "CoWaitAnimation", _playAniList[_animationIndex] );
    }

    void InitComponent()
    {
        _goPart = util.Find( gameObject , "panel/part" );

        UIEventListener.Get( _goPart ).onClick = NextAnimation;

        _touchCollider = util.GetComponent<BoxCollider>( _goPart );

        _goNextObj = util.Find( gameObject , "panel_ui/nextObj" );
    }

    IEnumerator CoWaitAnimation( AnimationState aniState )
    {
        _touchCollider.enabled = false;

        _goNextObj.SetActive( false );

        yield return StartCoroutine( util.WaitAnimation( _animation , aniState.name , null ) );

        _touchCollider.enabled = true;

        _goNextObj.SetActive( true );
    }

    void NextAnimation(GameObject go)
    {
        // With three clips, taps raise the index to 1 and 2 to play them. The tap that makes it 3
        // closes the popup.
        _animationIndex ++;

        if ( _animationIndex >= _playAniList.Count )
        {
            PopupManager.ClosePopupEx(_PopupInfo, gameObject);
            return;
        }

        StartCoroutine ( "CoWaitAnimation", _playAniList[_animationIndex] );
    }
}
