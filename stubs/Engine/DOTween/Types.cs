// Stand-in for DOTween's enums and delegates (DG.Tweening, DG.Tweening.Core): only the values the app uses.
namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/** Tweeners default to OutQuad, as in DOTween. */
	public enum Ease
	{
		Linear,
		InQuad,
		OutQuad,
		InOutQuad,
		InBack,
		OutBack,
		OutElastic,
	}

	public enum LoopType
	{
		Restart,
		Yoyo,
	}

	public enum LogBehaviour
	{
		Default,
		Verbose,
		ErrorsOnly,
	}

	/** The ease curves: time 0..1 to progress (0 at the start, 1 at the end; Back and Elastic overshoot). */
	internal static class Easing
	{
		private const float BackOvershoot = 1.70158f;
		private const float ElasticPeriod = 0.3f;

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.InQuad:
					return t * t;
				case Ease.OutQuad:
					return t * (2f - t);
				case Ease.InOutQuad:
					return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				case Ease.InBack:
					return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
				case Ease.OutBack:
					t -= 1f;
					return t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f;
				case Ease.OutElastic:
					if (t <= 0f || t >= 1f)
					{
						return t <= 0f ? 0f : 1f;
					}
					return UnityEngine.Mathf.Pow(2f, -10f * t) * UnityEngine.Mathf.Sin((t - ElasticPeriod / 4f) * (2f * UnityEngine.Mathf.PI) / ElasticPeriod) + 1f;
				default:
					return t;
			}
		}
	}
}
