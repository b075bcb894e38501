/*
 * Gives the sprite its own material from the EasySprite2D/Clip_EasyS2D shader in Start and pushes
 * the four clip amounts and alpha into it every frame, in edit mode too. If it is destroyed in the
 * editor outside play mode while the active scene is not loaded, it switches that material back to
 * Sprites/Default.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
	[AddComponentMenu("Easy Sprites 2D/Clipping")]
public class EasySprite_Clip : MonoBehaviour {
	
		Material tempMaterial;
		[Range(0, 1)]
		public float _Alpha = 1.0f;
		[Range(0, 1)]
		public float _ClipLeft = 0;
		[Range(0, 1)]
		public float _ClipRight = 0;
		[Range(0, 1)]
		public float _ClipUp = 0;
		[Range(0, 1)]
		public float _ClipDown = 0;
	
		void Start () {
	
			tempMaterial = new Material(Shader.Find("EasySprite2D/Clip_EasyS2D"));
			
			GetComponent <Renderer>().sharedMaterial = tempMaterial;
	
			// Each clip value is inverted before sending, so the default 0 reaches the shader as 1
			// and a slider at 0.3 arrives as 0.7; alpha is inverted the same way.
			GetComponent <Renderer>().sharedMaterial.SetFloat ("_ClipLeft", 1.0f-_ClipLeft);
			GetComponent <Renderer>().sharedMaterial.SetFloat ("_ClipRight", 1.0f-_ClipRight);
			GetComponent <Renderer>().sharedMaterial.SetFloat ("_ClipUp", 1.0f-_ClipUp);
			GetComponent <Renderer>().sharedMaterial.SetFloat ("_ClipDown", 1.0f-_ClipDown);
			GetComponent <Renderer>().sharedMaterial.SetFloat ("_Alpha", 1.0f-_Alpha);
	
			}
	
		void Update () {

			GetComponent <Renderer>().sharedMaterial.SetFloat ("_Alpha", 1.0f-_Alpha);

			GetComponent <Renderer>().sharedMaterial.SetFloat ("_ClipLeft", 1.0f-_ClipLeft);
			GetComponent <Renderer>().sharedMaterial.SetFloat ("_ClipRight", 1.0f-_ClipRight);
			GetComponent <Renderer>().sharedMaterial.SetFloat ("_ClipUp", 1.0f-_ClipUp);
			GetComponent <Renderer>().sharedMaterial.SetFloat ("_ClipDown", 1.0f-_ClipDown);
	
			}
	
		void OnDestroy(){
			if(!Application.isPlaying && Application.isEditor){
				if(!SceneManager.GetActiveScene().isLoaded){
				GetComponent <Renderer>().sharedMaterial.shader = Shader.Find("Sprites/Default");
		}
		}
		}
		}
