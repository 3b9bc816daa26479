// Stand-in for Unity's UnityEngine.UI.Slider (uGUI): a value clamped to [minValue, maxValue]; nothing is drawn.
namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		private float m_MinValue;
		private float m_MaxValue = 1f;
		private float m_Value;

		public float minValue
		{
			get { return m_MinValue; }
			set { m_MinValue = value; Set(m_Value); }
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set { m_MaxValue = value; Set(m_Value); }
		}

		/** Clamped to [minValue, maxValue]. */
		public float value
		{
			get { return m_Value; }
			set { Set(value); }
		}

		/** The value mapped to [0, 1]. */
		public float normalizedValue
		{
			get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value); }
			set { Set(Mathf.Lerp(m_MinValue, m_MaxValue, value)); }
		}

		private void Set(float input)
		{
			m_Value = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
		}
	}
}
