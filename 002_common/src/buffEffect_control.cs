/*
 * Shows effect prefabs in four numbered slots, instantiating each effect name once, caching the
 * object by name and reactivating it when that name starts again. The StartBuffEffect coroutines
 * clear the slot and then activate or create the effect. One overload also recolours it for a
 * colour index and team mode, and another starts a sub-effect with it. When auto-clear is set,
 * they wait for the particles to finish and then clear the slot. Sub-effects live in per-slot
 * lists and are deactivated whenever their parent slot is cleared. The name cache, slot array and
 * sub-effect lists are shared by all methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class buffEffect_control : MonoBehaviour 
{
	/// <summary>
	/// Created effect objects keyed by buffName; entries are added here and not removed, so
	/// clearing only deactivates them for later reuse.
	/// </summary>
	Dictionary<string, GameObject> _buffEffectMap = new Dictionary<string, GameObject>();
	
    /// <summary>
    /// One active effect per slot; every method indexes this array directly, so a slot outside 0 to
    /// 3 throws IndexOutOfRangeException.
    /// </summary>
    GameObject[] _curBuffEffect = new GameObject[4];
    /// <summary>
    /// Hands out the array itself, so callers see slot changes as they happen.
    /// </summary>
    public GameObject[] CurBuffEffect { get { return _curBuffEffect; } }

    // Slots of _curBuffEffect: the charm and grave special effects run in slot 2 (ingame_main.NetworkLoop.cs).
    public enum EFFECT_TYPE
    {
        ACTIVE_ANIMATION = 2,
    }

    /// <summary>
    /// Sub-effect objects per parent slot; they stay in the list after being deactivated so
    /// StartSubBuffEffect can reuse them by name.
    /// </summary>
    Dictionary<int, List<GameObject>> _subBuffEffect = new Dictionary<int, List<GameObject>>(); 

	public IEnumerator StartBuffEffect(int colorIndex, bool isDark, string buffName, 
		                               int index = 0, bool bAutoClear = true, bool bAttachParent = false, float delayTime = 0.0f, bool useFullPath = false)
	{
        // A zero delay skips the wait, so the effect starts in the same frame as the call.
        if (delayTime != 0.0f)
        {
            yield return new WaitForSeconds(delayTime);
        }

		// The previous effect in this slot and its sub-effects are stopped before the slot is
		// reassigned.
		ClearBuffEffect(index);
		
		if(_buffEffectMap.ContainsKey(buffName))
		{
			_curBuffEffect[index] = _buffEffectMap[buffName];
			_curBuffEffect[index].SetActive(true);
		}
		else
		{
			// With useFullPath, buffName is the whole resource path; otherwise it is a prefab name
			// under the skill folder. Either way the cache key is buffName alone.
			string path = useFullPath ? buffName : "Effect/Prefab/skill/" + buffName;

			if(bAttachParent)
			{
                // Parenting to this object's parent places the effect beside it rather than under
                // it, and needs a parent transform to exist.
                _curBuffEffect[index] = NGUITools.AddChild(this.gameObject.transform.parent.gameObject, ResourceManager.Load<GameObject>(path));
			}
			else
			{
				_curBuffEffect[index] = NGUITools.AddChild(this.gameObject, ResourceManager.Load<GameObject>(path));
			}
			
			_curBuffEffect[index].name = buffName;
			// The ContainsKey branch above keeps names unique here, so Dictionary.Add does not
			// meet a duplicate key.
			_buffEffectMap.Add(buffName, _curBuffEffect[index]);
		}

		// Unity's GameObject bool test is false for null or destroyed objects, so recolouring and
		// auto-clear are skipped then.
		if (_curBuffEffect[index])
		{
			bool isTeam = PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);

			ChangeParticleStartColor changeParticleStartColorComp = _curBuffEffect[index].GetComponent<ChangeParticleStartColor>();
			if (changeParticleStartColorComp != null)
			{
				changeParticleStartColorComp.ApplyTeamColor( colorIndex, isTeam );
			}

			// effect에 컬러가 변경되는 오브젝트 색상을 따로 변경하도록. 
			CharmModifyColor[] modifyColorArr = _curBuffEffect[index].GetComponentsInChildren<CharmModifyColor>(true);
			if ( modifyColorArr != null )
			{
				for ( int i = 0; i < modifyColorArr.Length; i++ )
				{
					CharmModifyColor modifyColor = modifyColorArr[i];
					SpriteRenderer sprRenderer = modifyColor.gameObject.GetComponent<SpriteRenderer>();
					if ( sprRenderer == null ) { continue; }

					// colorIndex indexes both colour arrays, and team mode picks the _colors_Team
					// entry. Example: dark multiplies all four channels by 0.5, alpha included, so
					// (1, 0.8, 0.4, 1) becomes (0.5, 0.4, 0.2, 0.5).
					Color teamColor = (Color)modifyColor._colors[ colorIndex ];
					if ( isTeam ) { teamColor = (Color)modifyColor._colors_Team[ colorIndex ]; }

					if ( isDark ) { teamColor *= 0.5f; }
					sprRenderer.color = teamColor;
				}
			}

			var buildingColorSelectors = _curBuffEffect[index].GetComponentsInChildren<BuildingColorSelector>(true);
			if (buildingColorSelectors != null)
			{
                for (int i = 0; i < buildingColorSelectors.Length; i++)
                {
					buildingColorSelectors[i].ApplyTeamColor( PlayTypeHelper.Instance().IsPlayTypeTeam( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ), colorIndex );
				}
			}

			if (bAutoClear)
			{
				// The coroutine holds here until util.WaitParticleEffectAlive finishes for this
				// object, then clears the slot and its sub-effects.
				yield return StartCoroutine(util.WaitParticleEffectAlive(_curBuffEffect[index]));
				ClearBuffEffect(index);	
			}
			
		}	
	}

    /// <summary>
    /// Same loading and caching as the coloured overload, without any recolouring.
    /// </summary>
    public IEnumerator StartBuffEffect(string buffName, int index = 0, bool bAutoClear = true, bool bAttachParent = false, float delayTime = 0.0f, bool useFullPath = false)
    {
        if (delayTime != 0.0f)
        {
            yield return new WaitForSeconds(delayTime);
        }

        ClearBuffEffect(index);

        if (_buffEffectMap.ContainsKey(buffName))
        {
            _curBuffEffect[index] = _buffEffectMap[buffName];
            _curBuffEffect[index].SetActive(true);
        }
        else
        {
            string path = useFullPath ? buffName : "Effect/Prefab/skill/" + buffName;

            if (bAttachParent)
            {
                _curBuffEffect[index] = NGUITools.AddChild(this.gameObject.transform.parent.gameObject, ResourceManager.Load<GameObject>(path));
            }
            else
            {
                _curBuffEffect[index] = NGUITools.AddChild(this.gameObject, ResourceManager.Load<GameObject>(path));
            }

            _curBuffEffect[index].name = buffName;
            _buffEffectMap.Add(buffName, _curBuffEffect[index]);
        }

        if (_curBuffEffect[index])
        {
            if (bAutoClear)
            {
                yield return StartCoroutine(util.WaitParticleEffectAlive(_curBuffEffect[index]));
                ClearBuffEffect(index);	
            }
        }
    }
	
	/// <summary>
	/// After the delay, the effect starts only if the player's current buff still matches the
	/// effect name. The two matching pairs are the fundage collection buff with its money effect
	/// and the ban-pass-by buff with its stop effect. Any other pairing does nothing, so a buff
	/// that changed during the wait shows no effect. The player comes from the ingame_main on the
	/// object named MainMessage.
	/// </summary>
	public IEnumerator DelayCharStartBuffEffect(float delayTime, long playerID, string buffName, 
        int index = 0, bool bAutoClear = true, bool bAttachParent = false)
	{
        yield return new WaitForSeconds(delayTime);

        ingame_main inGame = GameObject.Find("MainMessage").GetComponent<ingame_main>();

        ingame_main.Player pl = inGame.GetPlayers()[playerID];
        BUFF_INFO plBuffInfo = pl.GetBuffInfo();

        if ((plBuffInfo.buffType == BUFF_TYPE.BFT_FUNDAGE_COLLECTION && buffName == "eff_skill_XmarsMoney_1") ||
            (plBuffInfo.buffType == BUFF_TYPE.BFT_BAN_PASS_BY && buffName == "eff_skill_YourStop_1"))
        {
            // Started without being awaited and with no delay or full path, so this coroutine ends
            // right away.
            StartCoroutine(StartBuffEffect(buffName, index, bAutoClear, bAttachParent));
        }
	}
	
	/// <summary>
	/// Particles are cleared before deactivation so that a cached object starts empty when
	/// reactivated; the object stays in the cache. The slot's sub-effects are cleared even when the
	/// slot was already empty.
	/// </summary>
	public void ClearBuffEffect(int index = 0)
	{
        if (_curBuffEffect[index] != null)
        {
            ParticleSystem[] arr = _curBuffEffect[index].GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem v in arr)
            {
                v.Clear();
            }
            _curBuffEffect[index].SetActive(false);
            _curBuffEffect[index] = null;
        }

        ClearSubBuffEffect(index);
	}
	
	/// <summary>
	/// Only clears the slot when its effect has this name, but the slot's sub-effects are cleared
	/// in every case.
	/// </summary>
	public void ClearBuffEffect(int index, string effName)
	{
        if (_curBuffEffect[index] != null && string.Equals(_curBuffEffect[index].name, effName))
        {
            ParticleSystem[] arr = _curBuffEffect[index].GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem v in arr)
            {
                v.Clear();
            }
            _curBuffEffect[index].SetActive(false);
            _curBuffEffect[index] = null;
        }

        ClearSubBuffEffect(index);
	}

    /// <summary>
    /// The sub-effect starts with the main one; when auto-clearing, both are cleared once the main
    /// one ends.
    /// </summary>
    public IEnumerator StartBuffEffect(int index, string buffName, string subBuffName, bool bAutoClear = true, bool bAttachParent = false, float delayTime = 0.0f, bool useFullPath = false)
    {
        if (delayTime != 0.0f)
        {
            yield return new WaitForSeconds(delayTime);
        }

        ClearBuffEffect(index);

        if(_buffEffectMap.ContainsKey(buffName))
        {
            _curBuffEffect[index] = _buffEffectMap[buffName];
            _curBuffEffect[index].SetActive(true);
        }
        else
        {
            string path = useFullPath ? buffName : "Effect/Prefab/skill/" + buffName;

            if (bAttachParent)
            {
                _curBuffEffect[index] = NGUITools.AddChild(this.gameObject.transform.parent.gameObject, ResourceManager.Load<GameObject>(path));
            }
            else
            {
                _curBuffEffect[index] = NGUITools.AddChild(this.gameObject, ResourceManager.Load<GameObject>(path));
            }

            _curBuffEffect[index].name = buffName;
            _buffEffectMap.Add(buffName, _curBuffEffect[index]);
        }

        // The sub-effect runs as its own coroutine, which waits one frame before using the slot.
        // subBuffName is loaded as a full resource path, unlike buffName.
        StartCoroutine(StartSubBuffEffect(index, subBuffName));

        if( _curBuffEffect[ index ] && bAutoClear )
        {
            yield return StartCoroutine(util.WaitParticleEffectAlive(_curBuffEffect[index]));
            ClearBuffEffect(index);
        }
    }

    /// <summary>
    /// Clears particles and deactivates each sub-effect of the slot, but keeps them listed for
    /// reuse; a slot with no list is ignored.
    /// </summary>
    void ClearSubBuffEffect(int parentIndex)
    {
        if (!_subBuffEffect.ContainsKey(parentIndex))
        {
            return;
        }

        for (int i = 0; i < _subBuffEffect[parentIndex].Count; i++)
        {
            ParticleSystem[] arr = _subBuffEffect[parentIndex][i].GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem v in arr)
            {
                v.Clear();
            }
            _subBuffEffect[parentIndex][i].SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing unless the parent slot holds an effect. It creates the slot's list on first use
    /// and, after one frame, reactivates an inactive sub-effect named effectPath or creates a new
    /// child of this object.
    /// </summary>
    public IEnumerator StartSubBuffEffect(int parentIndex, string effectPath, bool isAutoClear = true)
    {
        if (_curBuffEffect[parentIndex] != null)
        {
            List<GameObject> subEffecList = null;
            if (_subBuffEffect.ContainsKey(parentIndex))
            {
                subEffecList = _subBuffEffect[parentIndex];
            }
            else
            {
                subEffecList = new List<GameObject>();
                _subBuffEffect.Add(parentIndex, subEffecList);
            }

            yield return null;

            GameObject goSubEffect = subEffecList.Find(x => x.name == effectPath);
            // Find returns the first object with this name; if that one is active, a new copy with
            // the same name is added, so a list can hold several objects per path.
            if (goSubEffect != null && !goSubEffect.activeSelf)
            {
                goSubEffect.SetActive(true);
            }
            else
            {
                goSubEffect = NGUITools.AddChild(this.gameObject, ResourceManager.Load<GameObject>(effectPath));
                goSubEffect.name = effectPath;
                subEffecList.Add(goSubEffect);
            }

            if( isAutoClear )
            {
                // Auto-clear deactivates only this sub-effect once its particles end; it stays in
                // the list.
                yield return StartCoroutine(util.WaitParticleEffectAlive(goSubEffect));
                goSubEffect.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Deactivates the first active sub-effect named effectPath. Nothing happens when the slot is
    /// empty or has no list.
    /// </summary>
    public IEnumerator StopSubBuffEffect(int parentIndex, string effectPath)
    {
        if (_curBuffEffect[parentIndex] != null)
        {
            List<GameObject> subEffecList = null;
            if (_subBuffEffect.ContainsKey(parentIndex))
            {
                subEffecList = _subBuffEffect[parentIndex];
            }
            
            if (subEffecList == null)
            {
                yield break;
            }
            
            GameObject goSubEffect = subEffecList.Find(x => x.name == effectPath);
            if (goSubEffect != null && goSubEffect.activeSelf)
            {
                goSubEffect.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Looks up effectName under the slot's effect, then activeEffectName under that, and sets the
    /// second one's active state. Any lookup that finds nothing is skipped, and the single yield
    /// lets callers run this as a coroutine.
    /// </summary>
    public IEnumerator ActiveChildBuffEffect(int slot, string effectName, string activeEffectName, bool active)
    {
        if (_curBuffEffect[slot] != null)
        {
            Transform tm = util.FindChildRecursive(_curBuffEffect[slot].transform, effectName, false);
            if (tm != null)
            {
                Transform tm2 = util.FindChildRecursive(tm, activeEffectName, false);
                if (tm2 != null)
                {
                    tm2.gameObject.SetActive(active);
                }
            }
        }

        yield return null;
    }
}
