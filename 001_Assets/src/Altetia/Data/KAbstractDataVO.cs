using Altetia.Core;
using Altetia.Data.Util;
using UnityEngine;

namespace Altetia.Data
{
	/**
     * Defines the logical state (minus UI) of an application
     * You optionally can give it the ability to be observable (for example)
     **/
	public abstract class KAbstractDataVO : KAbstractDisposable
	{
		/// <summary>
		/// Stays null until a subclass calls OptInBinding, so callers must check Bindings for null
		/// before use.
		/// </summary>
		private VOBindingUtil m_Bindings;

		public VOBindingUtil Bindings { get { return m_Bindings; } }

        /// <summary>
        /// Stays null until a subclass calls OptInSerialization.
        /// </summary>
        private VOSerializationUtil m_Serialization;

        public VOSerializationUtil Serialization { get { return m_Serialization; } }

		protected KAbstractDataVO() : base ()
		{
		}


		/// <summary>
		/// Opt-in call made by subclasses that want binding support; until then Bindings returns
		/// null.
		/// </summary>
		protected void OptInBinding() 
		{
			m_Bindings = new VOBindingUtil(this);
		}

        protected void OptInSerialization()
        {
            m_Serialization = new VOSerializationUtil(this);
        }

		#region Binding methods

		//Should override if adding support for binding and related interfaces...
		public virtual void SerializeProperties() {}
        public virtual void DeserializeProperties() { }

		#endregion

    
        /// <summary>
        /// Both helpers are optional and may never have been created, hence the null checks before
        /// disposing.
        /// </summary>
        protected override void DisposeSelf()
        {

            if (m_Bindings != null)
            {
                m_Bindings.Dispose();
            }

            if (m_Serialization != null)
            {
                m_Serialization.Dispose();
            }

            base.DisposeSelf();
        }

	}


}
