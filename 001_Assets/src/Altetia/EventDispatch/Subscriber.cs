/*
 * Lazily created global registry that maps string keys to lists of parameterless callbacks and
 * runs every callback for a key when Issue is called with it. Callbacks run in subscription order,
 * and a key whose list becomes empty is removed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Altetia.EventDispatch
{
    public class Subscriber
    {

        private static Subscriber sz_instance;
        public static Subscriber Instance
        {
            get
            {
                if (sz_instance == null)
                {
                    sz_instance = new Subscriber();
                }

                return sz_instance;
            }
        }
        
        private Dictionary<string, List<System.Action>> m_Subscriptions;

        private Subscriber()
        {
            m_Subscriptions = new Dictionary<string, List<Action>>();
        }

        /// <summary>
        /// Duplicates are not checked, so subscribing the same callback twice makes it run twice
        /// per Issue.
        /// </summary>
        public void Subscribe(string _key, System.Action _callback)
        {
            List<System.Action> callbackList;
            if (!m_Subscriptions.ContainsKey(_key))
            {
                callbackList = new List<Action>();
                m_Subscriptions.Add(_key, callbackList);
            }
            else
            {
                callbackList = m_Subscriptions[_key];
            }
            
            callbackList.Add(_callback);
        }

        public void Unsubscribe(string _key, System.Action _callback)
        {
            if (!m_Subscriptions.ContainsKey(_key))
            {
                return;
            }

            List<System.Action> callbackList = m_Subscriptions[_key];
            // List.Remove takes out only the first matching entry, so a twice-subscribed callback
            // needs two unsubscribes.
            callbackList.Remove(_callback);

            if (callbackList.Count == 0)
            {
                m_Subscriptions.Remove(_key);
            }
        }

        public void Issue(string _key)
        {
            if (!m_Subscriptions.ContainsKey(_key))
            {
                //No Subscriptions exist for this key. This is not necessarily an error:
                //When issuing notifications to be received by the Unity game, it is likely that the Unity app
                //will never load, hence its unsubscription callback will never be invoked
                return;
            }

            // Works on a copy so callbacks that subscribe or unsubscribe during this Issue don't
            // change the current round; a callback removed mid-round still runs.
            List<System.Action> callbackList = new List<System.Action>(m_Subscriptions[_key]);
            int len = callbackList.Count;
            System.Action callback;
            for (int i = 0; i < len; i++)
            {
                callback = callbackList[i];
                // Subscribe accepts null callbacks, so they are skipped here.
                if (callback != null)
                {
                    callback();
                }
            }
        }

    }
}
