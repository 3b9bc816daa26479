using UnityEngine;
using Altetia.Events;
using Altetia.Core;
using Altetia.Util;

namespace Altetia.Net
{
    public class InternetConnectionManager : KAbstractDisposable
    {
        #region Fields

        /// <summary>
        /// Created lazily by Instance and cleared in DisposeSelf, so the next access after disposal
        /// makes a fresh instance.
        /// </summary>
        private static InternetConnectionManager sz_instance;
        public event System.EventHandler OnConnectionLost;
        public event System.EventHandler OnConnectionRestored;

        #endregion

        #region Constructors

        /// <summary>
        /// Private so the only way to get one is through Instance.
        /// </summary>
        private InternetConnectionManager()
        {
        }

        #endregion

        #region Properties

        public static InternetConnectionManager Instance
        {
            get
            {
                if (sz_instance == null)
                {
                    sz_instance = new InternetConnectionManager();
                }
                return sz_instance;
            }
        }

        private bool m_IsConnectedToInternet;
        /// <summary>
        /// Re-reads reachability on every access, so the value is current even when monitoring is
        /// off.
        /// </summary>
        public bool IsConnectedToInternet
        {
            get
            {
                //Check current internet status in case we aren't monitoring at an update level so we have a good accurate
                //status
                SetConnectionStatus();

                //Return the cached value
                return m_IsConnectedToInternet;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only carrier data and local area reachability count as connected; any other value reads
        /// as disconnected.
        /// </summary>
        private void SetConnectionStatus()
        {
            //Determines if the application is reachable
            //NOTE: This is not 100 percent accurate (i.e. app will not be reachable when a hotspot is in login mode)
            m_IsConnectedToInternet = Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork
                        || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ? true : false;
        }

        #endregion

        #region Public API

        /**
        * Starts monitoring the internet connection. This will send events when the connection status
        * changes between connected and not connected.
        */
        public void StartMonitoringConnection()
        {
            //Set our status to true initially
            m_IsConnectedToInternet = true;

            //Hook up our on update value
            UpdateUtil.OnUpdate += HandleOnUpdate;
        }

        public void StopMonitoringConnection()
        {
            //Remove our on update
            UpdateUtil.OnUpdate -= HandleOnUpdate;
        }

        #endregion

        #region Event Handle Methods

        /// <summary>
        /// Fires only on a transition; repeated frames with the same status raise nothing.
        /// </summary>
        private void HandleOnUpdate(object _sender, UpdateEventArgs _args)
        {
            // Read the cached value first, because the IsConnectedToInternet getter overwrites it.
            bool _lastConnectionStatus = m_IsConnectedToInternet;
            bool _connectionStatus = IsConnectedToInternet;

            if (!_lastConnectionStatus && _connectionStatus)
            {
                // StartMonitoringConnection seeds the cache with true, so being offline at start
                // raises OnConnectionLost on the first update.
                EventUtil.NotifyEvent(OnConnectionRestored, this);
            }
            else if (_lastConnectionStatus && !_connectionStatus)
            {
                EventUtil.NotifyEvent(OnConnectionLost, this);
            }
        }

        #endregion

        #region Memory Leak Prevention

        protected override void DisposeSelf()
        {
            // Unhook from updates first so no handler runs after the events are cleared.
            StopMonitoringConnection();

            OnConnectionLost = null;
            OnConnectionRestored = null;

            // Lets Instance build a new manager on next access.
            sz_instance = null;
            base.DisposeSelf();
        }

        #endregion
    }
}
