/*
 * Every frame that has a texture assigned, forces the local scale and the texture widget's width
 * and height back to the set values.
 */
using UnityEngine;

public class FixTextureSize : MonoBehaviour
{
	public Vector3 _localSize;
	public int _textureWidth;
	public int _textureHeight;
	
	public UITexture _texture;
	
	Transform _transform;
	
	void Start()
	{
		_transform = this.transform;
	}
	
	void Update()
	{
		if(_texture == null)
			return;

		_transform.localScale = _localSize;
		
		_texture.width = _textureWidth;
		_texture.height = _textureHeight;
	}
}
