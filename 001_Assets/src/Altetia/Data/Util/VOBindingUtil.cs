using Altetia.Core;

namespace Altetia.Data.Util
{
	/**
	 * The binding helper a KAbstractDataVO opts into; it holds the VO it binds.
	 **/
	public class VOBindingUtil : KAbstractDisposable
	{
		private KAbstractDataVO m_DataVO;

		/// <summary>
		/// Holds the VO only by reference. Disposing clears that reference without disposing the
		/// VO.
		/// </summary>
		public VOBindingUtil(KAbstractDataVO _vo)
		{
			m_DataVO = _vo;
		}

		protected override void DisposeSelf()
		{
			m_DataVO = null;
			base.DisposeSelf();
		}
	}
}
