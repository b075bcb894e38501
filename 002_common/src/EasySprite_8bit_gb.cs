/*
 * Builds its own material from the EasySprite2D/8BitGB_EasyS2D shader in Start, sets it as the
 * Renderer's shared material, and copies the inspector values into it every frame, in edit mode
 * too. If it is destroyed in the editor outside play mode while the active scene is not loaded, it
 * puts Sprites/Default back on that material.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
[AddComponentMenu("Easy Sprites 2D/8 Bits - GB")]
	public class EasySprite_8bit_gb : MonoBehaviour {
	
		Material tempMaterial;
		[Range(0, 1)]
		public float _Alpha = 1.0f;
		[Range(0, 10)]
		public float _Size = 1.0f;
		[Range(0, 10)]
		public float _Offset = 1.0f;
	
		void Start () {
	
			tempMaterial = new Material(Shader.Find("EasySprite2D/8BitGB_EasyS2D"));
			
			GetComponent <Renderer>().sharedMaterial = tempMaterial;
	
			// _Alpha is sent inverted, so 1 becomes 0 and 0.25 becomes 0.75; _Offset goes to the
			// _Offset2 property.
			GetComponent <Renderer>().sharedMaterial.SetFloat ("_Alpha", 1.0f-_Alpha);
			GetComponent <Renderer>().sharedMaterial.SetFloat ("_Size", _Size);
			GetComponent <Renderer>().sharedMaterial.SetFloat ("_Offset2", _Offset);
	
			}
	
		void Update () {

			GetComponent <Renderer>().sharedMaterial.SetFloat ("_Alpha", 1.0f-_Alpha);
			GetComponent <Renderer>().sharedMaterial.SetFloat ("_Size", _Size);
			GetComponent <Renderer>().sharedMaterial.SetFloat ("_Offset2", _Offset);
	
			}
	
		void OnDestroy(){
			if(!Application.isPlaying && Application.isEditor){
				if(!SceneManager.GetActiveScene().isLoaded){
				GetComponent <Renderer>().sharedMaterial.shader = Shader.Find("Sprites/Default");
		}
		}
		}
		}
