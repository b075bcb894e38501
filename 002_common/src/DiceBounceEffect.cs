/*
 * Plays a random bounce sound, then for bounce index "1" or "2" spawns the matching effect prefab
 * under the particle root. The effect is named by player and dice index, placed at the dice and
 * mirrored by its x position.
 */
using UnityEngine;

public class DiceBounceEffect : MonoBehaviour {

	public int Player_Index;
	public int Dice_Index;
	
	public Transform _Dice_Root;
	public Transform _Particle_Root;
	public GameObject[] _Bounce_Effect;
	public string[] _Bounce_Sound;


	public void PlayBounceEffect(string bounce_index)
	{
		SoundInfo info = new SoundInfo();
		info.soundName = _Bounce_Sound[Random.Range(0,_Bounce_Sound.Length)];
		info.isBGM = false;
		SoundManager.instance.Play(info);

		// The sound is played before these checks, so it sounds even when no effect can be
		// spawned.
		if(null == _Particle_Root)
			return;
		
		if(null == _Bounce_Effect)
			return;
		
		GameObject tmp_Bounce_Effect = null;
		
		// int.Parse throws on a non-numeric index; any other number spawns nothing.
		if(1 == int.Parse(bounce_index) && null != _Bounce_Effect[0])
		{
			tmp_Bounce_Effect = NGUITools.AddChild(_Particle_Root.gameObject,_Bounce_Effect[0]);
		}
		else if(2 == int.Parse(bounce_index) && null != _Bounce_Effect[1])
		{
			tmp_Bounce_Effect = NGUITools.AddChild(_Particle_Root.gameObject,_Bounce_Effect[1]);
		}
		
		//"BounceEF_PlayerIndex_DiceIndex"
		if(null != tmp_Bounce_Effect)
		{
			tmp_Bounce_Effect.name = "BounceEF_" + Player_Index.ToString() + "_" + Dice_Index.ToString();
			
			// Placed 0.1 toward negative z from the dice root.
			tmp_Bounce_Effect.transform.position = new Vector3(_Dice_Root.position.x, _Dice_Root.position.y, _Dice_Root.position.z - 0.1f);
			
			MirrorScaleByPosition[] mirror_ef_Array = tmp_Bounce_Effect.GetComponentsInChildren<MirrorScaleByPosition>();
			
			if(null != mirror_ef_Array)
			{
				for(int ii = 0; ii < mirror_ef_Array.Length; ++ii)
				{
					mirror_ef_Array[ii].MirrorScale(_Dice_Root.position.x);
				}
			}
		}
	}
}
