/*
 * Extends the simple button into a list cell. In Awake it measures its own width and height from
 * two bound transforms, and it stores one data item passed through InitData. KList reads the size
 * for spacing and uses MinBounds when placing each cell.
 */
using UnityEngine;

using Altetia.Util;
using Altetia.UIControl.Button;
using Altetia.Events;
using Altetia.Interaction;

namespace Altetia.UIControl.List
{
	public class KListCell : KSimpleButton
	{
		///////////////////////////////////////////////////////////
		// EDITOR VARIABLES
		///////////////////////////////////////////////////////////
        [SerializeField]
        public Transform MinBounds;
		
		[SerializeField]
		public Transform MaxBounds;
		
        ///////////////////////////////////////////////////////////
        // PRIVATE VARIABLES
        ///////////////////////////////////////////////////////////
        private float m_LocalWidth;

        private float m_LocalHeight;

        protected object m_Data;

        ///////////////////////////////////////////////////////////
        // PROPERTIES
        ///////////////////////////////////////////////////////////
        public float LocalWidth
        {
            get { return m_LocalWidth; }
            private set { m_LocalWidth = value; }
        }

        public float LocalHeight
        {
            get { return m_LocalHeight; }
            private set { m_LocalHeight = value; }
        }

        public override void Awake()
        {
            base.Awake();
            Debug.Log("Cell Awake");
            // Size is the difference of the bounds' local positions, read once here; moving the
            // bounds later does not change LocalWidth or LocalHeight.
            m_LocalWidth = MaxBounds.localPosition.x - MinBounds.localPosition.x;
            m_LocalHeight = MaxBounds.localPosition.y - MinBounds.localPosition.y;
        }

        /// <summary>
        /// The base version only stores the item. KList calls this again whenever a reused cell
        /// gets new data, so an override should redraw fully.
        /// </summary>
        public virtual void InitData(object _data)
        {
            m_Data = _data;
        }

        protected override void DisposeSelf()
        {
            m_Data = null;
            base.DisposeSelf();
        }
	}
}
