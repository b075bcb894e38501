/*
 * Returns an idle clip name: the first call picks a random index, and later calls step through the
 * list and wrap to 0. A missing or empty list, or a null slot, gives an empty string.
 */
using UnityEngine;

public class CharacterIdleAnimationSelector : MonoBehaviour
{
	public AnimationClip[] IdleAnimationList;
	public int aniIndex = -1;

	public string GetRandomIdleAnimation()
	{
        if(IdleAnimationList == null)
            return string.Empty;

		if(IdleAnimationList.Length <= 0)
			return string.Empty;
		
		if(aniIndex == -1)
			aniIndex = Random.Range(0, IdleAnimationList.Length);
		else
		{
			aniIndex++;
			if(aniIndex >= IdleAnimationList.Length)
				aniIndex = 0;
		}

		if(IdleAnimationList[aniIndex] != null)
			return IdleAnimationList[aniIndex].name;
			
		return string.Empty;
	}
}
