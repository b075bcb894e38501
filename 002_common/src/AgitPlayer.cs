/*
 * Shows one guild member in the lobby, starting as a placeholder under pivotDummy/PRIVATE in the
 * DUMMY state. LoadPrefab can swap it for a character prefab chosen from item data. Create and
 * Initialize come first and LoadPrefab is optional. _dicAniName maps logical animation names to
 * clip names, which differ between 3D and 2D prefabs, and StopAni and Co_PlayAni use it. Flip and
 * the chat animation change the facing of whichever visual is current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AgitPlayer : MonoBehaviour
{
    public enum STATE
    {
        DUMMY,
        LOADING,
        LOADED
    }

    public GuildUserInfo _guildUserInfo;
    public STATE _state { get; private set; }

    private AgitMap _owner;
    private bool _initComponent;

    private GameObject _pivotDummyPrivate;
    private GameObject _pivotCharacter;
    private GameObject _goCharacter;

    private Animation _aniCharacter;
    private Animation _aniChat;
    /// <summary>
    /// Current facing, toggled on every Flip.
    /// </summary>
    private bool _flip;
    
    /// <summary>
    /// The idle entry is added only by LoadPrefab, so idle lookups are made only when the state is
    /// not DUMMY.
    /// </summary>
    private Dictionary<string, string> _dicAniName = new Dictionary<string, string>();

    //------------------------------------------------------------------------

    public static AgitPlayer Create(Transform parent)
    {
        GameObject prefab = ResourceManager.Load("Prefab/Agit/AGIT_PLAYER") as GameObject;
        GameObject agitPlayer = ResourceManager.Instantiate(prefab, parent, parent.gameObject.layer, false);
        // Starts at local x 3000 and keeps that position until the map moves it onto a block.
        agitPlayer.transform.localPosition = new Vector3(3000f, 0, 0);
        AgitPlayer comp = agitPlayer.AddComponent<AgitPlayer>();
        return comp;
    }

    /// <summary>
    /// Component lookups happen once. Every call resets the player to DUMMY, shows the placeholder
    /// and points _aniCharacter at the placeholder sprite's Animation.
    /// </summary>
    public void Initialize(AgitMap owner, GuildUserInfo info)
    {
        if (_initComponent == false)
        {
            _pivotCharacter = util.Find(gameObject, "pivotCharacter");
            _pivotDummyPrivate = util.Find(gameObject, "pivotDummy/PRIVATE");
            _aniChat = util.GetComponent<Animation>(gameObject);
            _initComponent = true;
        }

        _owner = owner;
        util.Unused(_owner);

        _guildUserInfo = info;
        _state = STATE.DUMMY;
        _pivotDummyPrivate.SetActive(true);

        _aniCharacter = util.Find(_pivotDummyPrivate, "sprite").GetComponent<Animation>();
        _dicAniName["warp_close"] = "warp_close";

        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// On a null user or an unknown character ID, it logs and returns with the state and
    /// placeholder unchanged. Otherwise it hides the placeholder and destroys any earlier
    /// character. It loads the 3D or 2D prefab by use3D and adds a fallback warp_close clip if one
    /// is missing. It then starts looping idle, picks a random colour and may randomly flip.
    /// LOADING is set only for the duration of this call.
    /// </summary>
    public void LoadPrefab()
    {
        if (_guildUserInfo == null)
        {
            GodLib.MLog.LogError("AgitPlayer:LoadPrefab Error. _guildUserInfo is null");
            return;
        }

        if (DataManager.instance._itemCharacterMap.ContainsKey(_guildUserInfo.iteminfo_char_ID) == false)
        {
            GodLib.MLog.LogError(string.Format("AgitPlayer:LoadPrefab Error. invalid charID:{0}/{1}", _guildUserInfo.account_seq, _guildUserInfo.iteminfo_char_ID));
            return;
        }

        _pivotDummyPrivate.SetActive(false);
        _pivotCharacter.SetActive(true);

        _pivotCharacter.transform.DestroyChildren();

        _state = STATE.LOADING;
        ITEM_CHARACTER item = DataManager.instance._itemCharacterMap[_guildUserInfo.iteminfo_char_ID];

        Vector3 originScale = Vector3.one;
        if (item.use3D == 1)
        {
            string path = "Prefab/3D/" + item.prefabName + "_AGIT";
            GameObject prefab = ResourceManager.Load<GameObject>(path);

            // The prefab's own scale is saved and reapplied after instantiation.
            originScale = prefab.transform.localScale;

            _goCharacter = ResourceManager.Instantiate(prefab, _pivotCharacter.transform, _pivotCharacter.layer, true);
            _aniCharacter = util.Find(_goCharacter, "main_3d").GetComponent<Animation>();
            if (_aniCharacter != null)
            {
                AnimationClip clip = _aniCharacter.GetClip("warp_close");
                if (clip == null)
                {
                    clip = ResourceManager.Load<AnimationClip>("Animation/Animation3d/ingame_character_00/warp_close");
                    if (clip != null)
                    {
                        _aniCharacter.AddClip(clip, "warp_close");
                    }
                }
            }
            _dicAniName["idle"] = "idle";
        }
        else
        {
            string path = "Prefab/" + item.prefabName + "_AGIT";
            GameObject prefab = ResourceManager.Load<GameObject>(path);

            originScale = prefab.transform.localScale;

            _goCharacter = ResourceManager.Instantiate(prefab, _pivotCharacter.transform, _pivotCharacter.layer, true);
            _aniCharacter = _goCharacter.GetComponent<Animation>();
            if (_aniCharacter != null)
            {
                AnimationClip clip = _aniCharacter.GetClip("warp_close");
                if (clip == null)
                {
                    clip = ResourceManager.Load<AnimationClip>("Animation/ingame/ingame_character/ingame_character_warp_close");
                    if (clip != null)
                    {
                        _aniCharacter.AddClip(clip, "warp_close");
                    }
                }
            }
            _dicAniName["idle"] = "ingame_character_idle";
        }
        _dicAniName["warp_close"] = "warp_close";

        _goCharacter.transform.localScale = originScale;

        // idle
        if (_aniCharacter != null)
        {
            if (_aniCharacter.GetClip(_dicAniName["idle"]) != null)
            {
                _aniCharacter[_dicAniName["idle"]].wrapMode = WrapMode.Loop;
                _aniCharacter.Play(_dicAniName["idle"]);
            }
        }

        util.SetSDCharacterColor(_goCharacter, util.GetRandomNum(0, 3));

        _pivotCharacter.transform.localScale = Vector3.one;

        if (util.GetRandomNum(0, 1) == 1)
        {
            Flip();
        }

        _state = STATE.LOADED;
    }

    public void Destory()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Only a loaded character has an idle entry to rewind.
    /// </summary>
    public void StopAni()
    {
        _aniCharacter.Stop();
        if (_state != STATE.DUMMY)
        {
            _aniCharacter[_dicAniName["idle"]].time = 0;
        }
    }

    /// <summary>
    /// Plays the clip once and waits for it. A loaded character then returns to idle, while a
    /// placeholder stays stopped.
    /// </summary>
    public System.Collections.IEnumerator Co_PlayAni(string ani)
    {
        _aniCharacter[ani].wrapMode = WrapMode.Once;
        yield return StartCoroutine(util.WaitAnimation(_aniCharacter, _dicAniName[ani]));
        if (_state != STATE.DUMMY)
        {
            _aniCharacter.Play(_dicAniName["idle"]);
        }
    }

    public void PlayChatAni()
    {
        util.StartSingleCoroutine(this, Co_PlayChatAni());
    }

    /// <summary>
    /// Each chat flips the facing, replays the root Animation until it finishes, then resets
    /// pivotCharacter's scale.
    /// </summary>
    private System.Collections.IEnumerator Co_PlayChatAni()
    {
        Flip();
        _aniChat.Stop();
        _aniChat.Play();
        while (_aniChat.isPlaying)
        {
            yield return null;
        }
        _pivotCharacter.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Mirrors the placeholder while DUMMY and the loaded character otherwise. FlipSpriteActivator,
    /// when present, receives the new facing.
    /// </summary>
    private void Flip()
    {
        _flip = !_flip;

        if (_state == STATE.DUMMY)
        {
            util.FlipMesh(_pivotDummyPrivate, true, _pivotDummyPrivate.transform.localScale);
        }
        else
        {
            util.FlipMesh(_goCharacter, true, _goCharacter.transform.localScale);

            FlipSpriteActivator flipSpriteActivator = _goCharacter.GetComponent<FlipSpriteActivator>();
            if (flipSpriteActivator != null)
            {
                flipSpriteActivator.Flip_Active = _flip;
            }
        }
    }
}
