/*
 * Interpolates Euler angles directly, so a 0-to-360 range spins one full turn.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/360Rotation")]
public class TweenRotation360 : TweenRotation {

	protected override void OnUpdate(float factor, bool isFinished) {
		this.cachedTransform.localRotation = Quaternion.Euler(Vector3.Lerp(this.from, this.to, factor));
	}
}
