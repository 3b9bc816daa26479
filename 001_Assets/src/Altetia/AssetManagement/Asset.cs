/*
 * Holds an asset's value object together with the package it belongs to; disposing clears both
 * references and then runs the base disposal.
 */
using UnityEngine;

using Altetia.Core;

namespace Altetia.AssetManagement
{
    public class Asset : KAbstractDisposable
    {
        #region Public Properties

        public AssetPackage Package;
        public AssetVO AssetVO;

        #endregion

        #region Constructor

        /// <summary>
        /// Only code in the same assembly can create instances.
        /// </summary>
        internal Asset() { }

        #endregion

        #region Disposing

        protected override void DisposeSelf()
        {
            Package = null;
            AssetVO = null;

            base.DisposeSelf();
        }

        #endregion
    }
}
