/*
 * Gives the sprite its own material from the EasySprite2D/Additive_EasyS2D shader in Start and
 * pushes 1 minus _Alpha into it at start and every frame, in edit mode too. Editor teardown while
 * the active scene is unloaded restores Sprites/Default.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
	[AddComponentMenu("Easy Sprites 2D/Additive")]
public class EasySprite_Additive : MonoBehaviour {
	
		Material tempMaterial;
		[Range(0, 1)]
		public float _Alpha = 1.0f;
	
		void Start () {
	
			tempMaterial = new Material(Shader.Find("EasySprite2D/Additive_EasyS2D"));
				
			GetComponent <Renderer>().sharedMaterial = tempMaterial;
	
			GetComponent <Renderer>().sharedMaterial.SetFloat ("_Alpha", 1.0f-_Alpha);
		}
	
		void Update () {
	
			GetComponent <Renderer>().sharedMaterial.SetFloat ("_Alpha", 1.0f-_Alpha);
	
		}
	
		void OnDestroy(){
			if(!Application.isPlaying && Application.isEditor){
				if(!SceneManager.GetActiveScene().isLoaded){
			GetComponent <Renderer>().sharedMaterial.shader = Shader.Find("Sprites/Default");
		}
		}
		}
		}
