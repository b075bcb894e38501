/*
 * Sets the start color of each particle system on this object or its children, inactive ones
 * included, that carries a CharmModifyColor, taking the color at the team index from its team or
 * regular array.
 */
using UnityEngine;

public class ChangeParticleStartColor : MonoBehaviour
{
	private ParticleSystem[] _particleSystem;

    void Awake()
	{
		if (_particleSystem == null)
		{
			_particleSystem = GetComponentsInChildren<ParticleSystem>(true);
		}
	}

	public void ApplyTeamColor(int teamIndex, bool isTeam = false)
	{
		// Repeats the lookup so a call arriving before Awake still finds the systems.
		if (_particleSystem == null)
		{
			_particleSystem = GetComponentsInChildren<ParticleSystem>(true);
		}

		if (_particleSystem != null)
		{
			for (int i = 0; i < _particleSystem.Length; ++i)
			{
				CharmModifyColor charmModifyColor = _particleSystem[i].GetComponent<CharmModifyColor>();

				if (charmModifyColor != null)
				{
					var colors = isTeam ? charmModifyColor._colors_Team : charmModifyColor._colors;
					Color color = colors[teamIndex];
					var main = _particleSystem[i].main;
					main.startColor = color;
				}
			}
		}
	}
}
