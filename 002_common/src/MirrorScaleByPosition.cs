using UnityEngine;

/// <summary>
/// Flips an effect left-right by the side of the screen it plays on: drawn as made on the right
/// (x at or above pivotX), mirrored on the left.
/// </summary>
public class MirrorScaleByPosition : MonoBehaviour
{
	public float pivotX = 0f;

	public void MirrorScale(float positionX)
	{
		Vector3 scale = transform.localScale;
		float sizeX = Mathf.Abs(scale.x);
		scale.x = positionX < pivotX ? -sizeX : sizeX;
		transform.localScale = scale;
	}
}
