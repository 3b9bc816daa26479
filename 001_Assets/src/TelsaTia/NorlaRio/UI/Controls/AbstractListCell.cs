/*
 * Base classes for list cells: the generic one stores a data item and calls updateDisplay whenever
 * a different value is assigned.
 */
using System;
using Altetia.Core;
using Altetia.UI;

namespace TelsaTia.NorlaRio.UI.Controls
{
	public abstract class AbstractListCell : KMonoBehaviour
	{
		protected AbstractListCell()
		{
		}
	}

	public abstract class AbstractListCell<T> : AbstractListCell
	{
		public T Data
		{
			get
			{
				return m_Data;
			}
			set
			{
				// With a null current value this check always fails, so assigning null twice calls
				// updateDisplay both times.
				if (m_Data != null && m_Data.Equals(value))
					return;

				m_Data = value;
				updateDisplay();
			}
		}

		private T m_Data = default(T);

		protected abstract void updateDisplay();
	}
}
