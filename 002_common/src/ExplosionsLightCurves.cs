/*
 * Drives a light's intensity from an animation curve for a set time after each enable, stretching
 * the curve's time axis by GraphTimeMultiplier and scaling its values by GraphIntensityMultiplier.
 */
using UnityEngine;

public class ExplosionsLightCurves : MonoBehaviour {

	private bool canUpdate;
	private float startTime;
	private Light lightSource;
	public AnimationCurve LightCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	public float GraphTimeMultiplier = 1f;
	public float GraphIntensityMultiplier = 1f;

	void Awake ()
	{
		lightSource = GetComponent<Light>();
		lightSource.intensity = LightCurve.Evaluate(0f);
	}
		
	void OnEnable () {
		startTime = Time.time;
		canUpdate = true;
	}

	void Update () {
		float live = Time.time - startTime;
		if (canUpdate) {
			// With GraphTimeMultiplier 2, one second after enabling evaluates the curve at 0.5.
			float curveValue = LightCurve.Evaluate(live / GraphTimeMultiplier) * GraphIntensityMultiplier;
			lightSource.intensity = curveValue;
		}
		if (live >= GraphTimeMultiplier)
			canUpdate = false;
	}
}
