/*
 * Extension methods that edit a particle system's emission module; the module and the curve are
 * structs, so SetEmissionRate must assign the changed curve back.
 */
using UnityEngine;

public static class ParticleSystemEx
{
	public static void EnableEmission( this ParticleSystem particleSystem, bool enabled )
	{
		ParticleSystem.EmissionModule emission = particleSystem.emission;
		emission.enabled = enabled;
	}
	
	public static void SetEmissionRate( this ParticleSystem particleSystem, float emissionRate )
	{
		ParticleSystem.EmissionModule emission = particleSystem.emission;
		ParticleSystem.MinMaxCurve rate = emission.rateOverTime;
		rate.constantMax = emissionRate;
		emission.rateOverTime = rate;
	}
}
