/*
 * Copies particlesScale into a private field at start and also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ExplosionsParticleSystemScaler : MonoBehaviour {

	private float oldScale;

	public float particlesScale = 1f;

	void Start () {
		oldScale = particlesScale;

	}

	void Update () {
	}
}
