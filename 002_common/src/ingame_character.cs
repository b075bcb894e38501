/*
 * Moves an in-game character toward a target at constant speed and drives its animations, on
 * either a 2D sprite rig or a 3D model chosen by Use3D. SetDestination turns the render object to
 * face the target, stores a unit direction and derives a speed from distance and time. Update then
 * steps the position each frame and snaps to the target once it is passed. Idle clips loop in
 * UpdateIdleAni, which ActiveIdleAni starts and stops by name. PlayAni suspends idle, plays one
 * clip and can resume idle. The class also holds block ids, slide state and a color index for
 * other code to read and set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ingame_character : MonoBehaviour
{
    public enum SlideState
    {
        NONE,       
        START,      
        FINISH,
    };

    private Vector3 _destination;
    private Vector3 _dir;
    /// <summary>
    /// Zero means the character is not moving; Update does nothing until SetDestination sets a
    /// non-zero speed.
    /// </summary>
    private float _moveSpeed;
    
    private bool    _activeIdleAni      = false;
    private bool    _activePlayAni      = true;

    private Animation           _charAnimation      = null;
    private FlipSprite[]        _flip_sprite_list   = null;
    /// <summary>
    /// Block ids kept without duplicates by the add and remove methods below.
    /// </summary>
    private List<int>           _removeCharBuffByPassBlockIdList = new List<int>

    ();

    public  SlideState          _slideState = SlideState.NONE;
 
    /// <summary>
    /// Block indices and color index are -1 until set.
    /// </summary>
    private int _curBlock = -1;
    private int _nextBlock = -1;
    private int _colorIdx = -1; 

    public ingame_character()
    {
    }
    
    public bool Use3D
    {
        get;
        set;
    }

    public Vector3 SrcScale
    {
        get;
        set;
    }

    public string LandMarkPrefab
    {
        get;
        set;
    }

    /// <summary>
    /// Caches the Animation and FlipSprite components of render_object, which the 2D animation and
    /// facing paths rely on.
    /// </summary>
    private void Awake()
    {
        GameObject objField = util.Find(gameObject, "render_object");
        _charAnimation = objField.GetComponent<Animation>();
        _flip_sprite_list = objField.GetComponentsInChildren<FlipSprite>();

        _removeCharBuffByPassBlockIdList.Clear();
    }

    private void Update()
    {
        if (_moveSpeed != 0f)
        {
            gameObject.transform.position += (_dir * _moveSpeed * Time.deltaTime);

            Vector3 toVector = _destination - gameObject.transform.position;

            // The target has been passed once the remaining vector points against the direction on
            // x or y. Example: moving right toward x=5, a step to x=5.2 gives toVector.x=-0.2;
            // multiplied by a positive dir.x that is negative, so the position snaps to 5 and
            // stops. z is not checked.
            if (((toVector.x * _dir.x) < 0.0f) || ((toVector.y * _dir.y) < 0.0f))
            {
                gameObject.transform.position = _destination;
                _moveSpeed = 0f;
            }
        }
    }

    public void SetDestination( Vector3 dst, float time )
    {
        GameObject objField = util.Find(gameObject, "render_object");

        // In 2D, a target to the right mirrors the render object with x scale -1 and flips the
        // sprites; in 3D, util.FlipMesh receives the same test and SrcScale.
        if(!Use3D)
        {
            if (dst.x > gameObject.transform.position.x)
            {
                objField.transform.localScale = new Vector3(-1f, 1f, 1f);
                FlipSprite(true);
            }
            else
            {
                objField.transform.localScale = new Vector3(1f, 1f, 1f);
                FlipSprite(false);
            }
        }
        else
        {
            util.FlipMesh(objField, dst.x > gameObject.transform.position.x, SrcScale);
        }

        _destination    = dst;
        _dir            = _destination - gameObject.transform.position;

        _dir.Normalize();

        // Time is cut down to hundredths: 0.257 becomes 25 and then 0.25.
        time = (int)(time * 100f) * 0.01f;
        float distance  = Vector3.Distance( dst, gameObject.transform.position );
        // Speed is distance over time: 3 units in 0.5 s gives 6 units per second. Zero distance
        // leaves speed at 0, so Update does not move.
        _moveSpeed      = (distance > 0f) ? distance / time : 0f;
    }

    public void FlipSprite(bool flip)
    {
        // The null check covers calls made before Awake has filled the list.
        if (_flip_sprite_list != null)
        {
            for (int i = 0; i < _flip_sprite_list.Length; ++i)
            {
                _flip_sprite_list[i].Flip(flip);
            }
        }
    }

    public int CurrentBlock
    {
        get { return _curBlock; }
        set { _curBlock = value; }
    }

    public int NextBlock
    {
        get { return _nextBlock; }
        set { _nextBlock = value; }
    }

    public int ColorIndex
    {
        get { return _colorIdx; }
        set { _colorIdx = value; }
    }

    public IEnumerator UpdateIdleAni()
    {
        while ( true )
        {
            // The flag is checked only between clips, so turning idle off lets the current clip
            // finish unless the coroutine is stopped.
            if ( !_activeIdleAni )
                yield break;

            if (Use3D)
            {
                GameObject goMain3D = util.Find(gameObject, "render_object/main_3d");
                Animation char3dAnimation = goMain3D.GetComponent<Animation>();

                string idleAnimationName = "idle";

                // Random.Range with ints returns 0 to 9, so values below 2 give a 2 in 10 chance
                // of the random idle.
                if (Random.Range(0, 10) < 2)
                {
                    idleAnimationName = "idle_random";
                }

                CharacterIdleAnimationSelector characterIdleAnimationSelector = goMain3D.GetComponent<CharacterIdleAnimationSelector>();
                // A non-empty name from the selector overrides both the plain and the random idle.
                if (characterIdleAnimationSelector != null)
                {
                    string idleRandomAnimationName = characterIdleAnimationSelector.GetRandomIdleAnimation();
                    if(idleRandomAnimationName != string.Empty)
                    {
                        idleAnimationName = idleRandomAnimationName;
                    }
                }

                yield return StartCoroutine(util.WaitAnimation(char3dAnimation, idleAnimationName));
            }
            else
            {
                if ( Random.Range(0, 10) < 2 )
                {
                    yield return StartCoroutine( util.WaitAnimation( _charAnimation, "ingame_character_idle_random"));
                }
                else
                {
                    yield return StartCoroutine( util.WaitAnimation( _charAnimation, "ingame_character_idle") );
                }        
            }    
        } // while
    }

    /// <summary>
    /// Idle is switched off first. If warp_open is playing, the method returns without playing the
    /// clip and without restoring idle. 2D clip names get the ingame_character_ prefix.
    /// </summary>
    public IEnumerator PlayAni( string aniName, bool reserveIdle )
    {
        if ( !_activePlayAni )
            yield break;

        ActiveIdleAni( false );

        if (Use3D)
        {
            Animation char3dAnimation = util.Find(gameObject, "render_object/main_3d").GetComponent<Animation>();
            if (char3dAnimation.IsPlaying("warp_open"))
            {
                yield break;
            }
            yield return StartCoroutine(util.WaitAnimation(char3dAnimation, aniName));
        }
        else
        {
            if(_charAnimation.IsPlaying("warp_open"))
            {
                yield break;
            }

            yield return StartCoroutine(util.WaitAnimation(_charAnimation, string.Format("ingame_character_{0}", aniName)));
        }

        // Idle resumes only if it was requested and play is still enabled, since ActivePlayAni may
        // have turned play off during the clip.
        if ( !reserveIdle || !_activePlayAni )
            yield break;

        ActiveIdleAni( true );
    }

    public void ActiveIdleAni( bool bActive )
    {
        // Acts only on a change. The name-based stop before restarting keeps a single idle loop
        // running, and Unity's StopCoroutine with a name works only on coroutines started by name,
        // as done here.
        if ( _activeIdleAni != bActive )
        {
            _activeIdleAni = bActive;

            StopCoroutine( "UpdateIdleAni" );

            if ( _activeIdleAni )
            {
                StartCoroutine( "UpdateIdleAni" );
            }
            else
            {
                StopCoroutine( "UpdateIdleAni" );
            }
        }
    }

    /// <summary>
    /// Turning play off also stops idle; turning it on also starts idle.
    /// </summary>
    public void ActivePlayAni( bool bActive )
    {
        _activePlayAni = bActive;
        ActiveIdleAni( bActive );
    }

    public void AddRemoveCharBuffByPassBlockId( int blockID )
    {
        if ( _removeCharBuffByPassBlockIdList.Exists( x => x == blockID ) == false )
        {
            _removeCharBuffByPassBlockIdList.Add( blockID );
        }
    }

    /// <summary>
    /// Returns the id if it was present and removed, and -1 otherwise.
    /// </summary>
    public int RemoveCharBuffByPassBlockId( int blockID )
    {
        if ( _removeCharBuffByPassBlockIdList.Exists( x => x == blockID ) == true )
        {
            _removeCharBuffByPassBlockIdList.Remove( blockID );
            return blockID;
        }

        return -1;
    }

    /// <summary>
    /// Unlike PlayAni, it skips the play flag and the warp_open check and leaves idle untouched.
    /// </summary>
    public IEnumerator ForcePlayAni( string aniName )
    {
        if (Use3D)
        {
            Animation char3dAnimation = util.Find(gameObject, "render_object/main_3d").GetComponent<Animation>();
            yield return StartCoroutine(util.WaitAnimation(char3dAnimation, aniName));
        }
        else
        {
            yield return StartCoroutine(util.WaitAnimation(_charAnimation, string.Format("ingame_character_{0}", aniName)));
        }
    } 
}
