/*
 * Sets a fixed render queue on a material, taking the mesh renderer's first material when a
 * renderer is assigned. Once Time.timeSinceLevelLoad is above zero, the script removes itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LV0_RQChanger : MonoBehaviour {

	public Material _mat;
	public int _renderQueue;
	public MeshRenderer _meshRender;

	void Awake()
	{
		if( _meshRender != null )
			_mat = _meshRender.materials[0];

		if( _mat != null )
			_mat.renderQueue = _renderQueue;
	}

	// Update is called once per frame
	void Update () {
		if( _meshRender != null )
			_mat = _meshRender.materials[0];

		if (_mat != null) {
			if(Time.timeSinceLevelLoad >0)
			{
				Destroy(this);
			}
			else
			{
				_mat.renderQueue = _renderQueue;
			}
		}
	}
}
