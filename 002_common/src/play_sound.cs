/*
 * Plays a non-BGM sound by name from Sound/ or ExcludeAssetBundle/Sound/, and does nothing when
 * the name is empty.
 */
using UnityEngine;

public class play_sound : MonoBehaviour {

	void Play (string name) {

		if ( name.Length > 0 )
			SoundManager.instance.Play ( new SoundInfo(){soundName = string.Format ("Sound/{0}", name), isBGM=false} );
	}
	
	void PlayInExclude (string name) {
		if ( name.Length > 0 )
			SoundManager.instance.Play ( new SoundInfo(){soundName = string.Format ("ExcludeAssetBundle/Sound/{0}", name), isBGM=false} );
	}
}
