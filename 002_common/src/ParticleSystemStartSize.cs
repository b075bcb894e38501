using UnityEngine;

/// <summary>
/// Scales the start size of every particle system under this object, relative to the sizes they
/// had when first scaled, so an effect can follow the scale of the UI it sits on.
/// </summary>
public class ParticleSystemStartSize : MonoBehaviour
{
	private ParticleSystem[] _particleSystems = null;
	private float[] _baseStartSizes = null;

	public void SetScale(float scale)
	{
		if (_particleSystems == null)
		{
			_particleSystems = GetComponentsInChildren<ParticleSystem>(true);
			_baseStartSizes = new float[_particleSystems.Length];
			for (int i = 0; i < _particleSystems.Length; ++i)
				_baseStartSizes[i] = _particleSystems[i].main.startSizeMultiplier;
		}

		for (int i = 0; i < _particleSystems.Length; ++i)
		{
			if (_particleSystems[i] == null)
				continue;

			var main = _particleSystems[i].main;
			main.startSizeMultiplier = _baseStartSizes[i] * scale;
		}
	}
}
