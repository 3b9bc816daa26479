/*
 * Switches candle flames on or off by setting particle emission on every ParticleSystem under the
 * candle container, including inactive children.
 */
using Altetia.Core;
using UnityEngine;

public class CakeCandleBehaviour : KMonoBehaviour
{
	[SerializeField] GameObject m_CandleContainer;
	
	public void HideCandles()
	{
		setCandlesEnabled(false);
	}

	public void ShowCandles()
	{
		setCandlesEnabled(true);
	}

	void setCandlesEnabled(bool enabled)
	{
		ParticleSystem[] particleSystems = m_CandleContainer.GetComponentsInChildren<ParticleSystem>(true);
		foreach (ParticleSystem particleSystem in particleSystems)
		{
			particleSystem.enableEmission = enabled;
		}
	}
}
