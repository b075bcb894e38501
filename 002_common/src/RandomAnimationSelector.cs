/*
 * Plays one listed clip on this object's Animation component, chosen at random or by index, after
 * dropping any listed clips the component lacks.
 */
using UnityEngine;
using System.Collections.Generic;
using GodLib;


public class RandomAnimationSelector : MonoBehaviour {

	public AnimationClip[] _randomAnimationList;
	
	private Animation _animationComp = null;
	
	/// <summary>
	/// With -1, a clip is picked at random. Any other index counts positions in the filtered list,
	/// so skipped clips shift later indexes down, and an index out of range plays nothing.
	/// </summary>
	public void PlayRandomAnimation(int elementIndex = -1)
	{
		if (_randomAnimationList == null)
		{
			MLog.Log("randomAnimationList null");
			return;
		}
		
		if (_animationComp == null)
		{
			_animationComp = gameObject.GetComponent<Animation>();
		}
		
		if (_animationComp != null)
		{
			List<string> tempRandomAnimation = new List<string>();
			for (int i = 0; i < _randomAnimationList.Length; i++)
			{
				if (_animationComp.GetClip(_randomAnimationList[i].name) == null)
				{
					MLog.Log(_randomAnimationList[i].name + "not exist");
					continue;
				}
				
				tempRandomAnimation.Add( _randomAnimationList[i].name);
			}
			
			int tempRandomAnimationElementCount = tempRandomAnimation.Count;
			if (tempRandomAnimationElementCount > 0)
			{
				if (elementIndex == -1)
				{
					// The int overload of Random.Range excludes its upper bound, so every kept
					// clip can be picked.
					_animationComp.PlayQueued(tempRandomAnimation[UnityEngine.Random.Range(0,tempRandomAnimationElementCount)], QueueMode.PlayNow);
				}
				else
				{
					if (elementIndex < tempRandomAnimationElementCount)
					{
						_animationComp.PlayQueued(tempRandomAnimation[elementIndex], QueueMode.PlayNow);
					}
				}
			}
		}
	}
}
