/*
 * Converts a data object to and from nested string-keyed dictionaries, and to JSON through
 * MiniJSON, by calling back into the object's own SerializeProperties or DeserializeProperties.
 * Every SerializeXxx and DeserializeXxx helper reads or writes the shared m_SerializeHelper
 * dictionary, so they only work while SerializeToDictionary or DeserializeFromDictionary is
 * running that callback. Nested data objects go through their own Serialization helper, which is
 * only set when their class calls OptInSerialization. Reads of a missing key log a warning and
 * return null or the type's default.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Altetia.MiniJSON;
using Altetia.Core;

namespace Altetia.Data.Util
{
    public class VOSerializationUtil : KAbstractDisposable
    {   
        /// <summary>
        /// Filled during serialization and read during deserialization; replaced at the start of
        /// each pass.
        /// </summary>
        private Dictionary<string, object> m_SerializeHelper;
        private KAbstractDataVO m_DataVO;

        public VOSerializationUtil(KAbstractDataVO _vo)
        {
            m_DataVO = _vo;
        }

        public string SerializeToJSONString()
        {
            return Json.Serialize(SerializeToDictionary());
        }

        public Dictionary<string, object> SerializeToDictionary()
        {
            // A fresh dictionary per call, so repeated serialization of the same object never
            // meets keys from an earlier pass.
            m_SerializeHelper = new Dictionary<string, object>();

            m_DataVO.SerializeProperties();

            return m_SerializeHelper;
        }

        public void SerializeElement(string _key, object _data)
        {
            // Dictionary.Add throws on a repeated key, so each key may be written only once per
            // pass.
            m_SerializeHelper.Add(_key, _data);
        }

        public void SerializeList<T>(string _key, List<T> _list)
        {
            m_SerializeHelper.Add(_key, _list);
        }

        public void SerializeDictionary<T>(string _key, Dictionary<string, T> _dict)
        {
            m_SerializeHelper.Add(_key, _dict);
        }

        public void SerializeElementVO(string _key, KAbstractDataVO _vo)
        {
            // A null nested object writes no key at all, so reading it back through
            // DeserializeElementVO logs a missing-key warning and returns null.
            if (_vo == null)
            {
                return;
            }

            // The nested object's own helper builds its dictionary, leaving this helper's
            // dictionary untouched, since each helper keeps its own.
            m_SerializeHelper.Add(_key, _vo.Serialization.SerializeToDictionary());
        }

        public void SerializeListVO<T>(string _key, List<T> _list) where T : KAbstractDataVO
        {
            m_SerializeHelper.Add(_key, SerializeListVO(_list));
        }

        /// <summary>
        /// A null list yields an empty list; each element becomes its own dictionary in list order.
        /// </summary>
        public static List<Dictionary<string, object>> SerializeListVO<T>(List<T> _list) where T : KAbstractDataVO
        {
            List<Dictionary<string, object>> retVal = new List<Dictionary<string, object>>();

            int len = _list != null ? _list.Count : 0;
            for (int i = 0; i < len; i++)
            {
                retVal.Add(_list[i].Serialization.SerializeToDictionary());
            }
            return retVal;
        }

        public void SerializeDictionaryVO<T>(string _key, Dictionary<string, T> _dict) where T : KAbstractDataVO
        {
            // A null dictionary still writes an empty object under the key, so the key is present
            // on read.
            Dictionary<string, object> saveData = new Dictionary<string, object>();
            if (_dict != null)
            {
                foreach (KeyValuePair<string, T> pair in _dict)
                {
                    saveData.Add(pair.Key, pair.Value.Serialization.SerializeToDictionary());
                }
            }
            m_SerializeHelper.Add(_key, saveData);
        }

        public void DeserializeFromJSONString(string _data)
        {
            // The cast assumes the JSON root is an object; a null parse result is logged and then
            // still passed on.
            Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize(_data);
            if (dict == null)
            {
                Debug.LogError("JSON PARSE ERROR");
            }
            DeserializeFromDictionary(dict);
        }

        public void DeserializeFromDictionary(Dictionary<string, object> _dict)
        {
            // Stored so the DeserializeXxx calls made from the object's DeserializeProperties read
            // from this dictionary.
            m_SerializeHelper = _dict;
            m_DataVO.DeserializeProperties();
        }

        public List<T> DeserializeListVO<T>(string _key) where T : KAbstractDataVO, new()
        {
            if (m_SerializeHelper.ContainsKey(_key))
            {
                // The stored value is expected to be a List<object> of dictionaries, the shape a
                // JSON array takes after parsing.
                List<object> gList = (List<object>)m_SerializeHelper[_key];
                return DeserializeListVO<T>(gList);
            }
            Debug.LogWarning("[SERIALIZATION] - Tried to deserialize element with key " + _key + " but it does not exist in the dictionary.");
            return null;
        }

        public static List<T> DeserializeListVO<T>(List<object> gList) where T : KAbstractDataVO, new()
        {
            // A null list yields an empty list; otherwise each dictionary builds one new T in the
            // same order, so two entries give two objects.
            int len = gList != null ? gList.Count : 0;
            List<T> retVal = new List<T>(len);
            for (int i = 0; i < len; i++)
            {
                // T's parameterless constructor must call OptInSerialization, or Serialization is
                // null on the next line.
                T vo = new T();
                vo.Serialization.DeserializeFromDictionary((Dictionary<string, object>)gList[i]);
                retVal.Add(vo);
            }
            return retVal;
        }

        public Dictionary<string, T> DeserializeDictionaryVO<T>(string _key) where T : KAbstractDataVO, new()
        {
            if (m_SerializeHelper.ContainsKey(_key))
            {
                Dictionary<string, T> retVal = new Dictionary<string, T>();
                // The value is expected to be a dictionary of dictionaries, one per key, each
                // rebuilt into a new T under the same key.
                Dictionary<string, object> bucket = (Dictionary<string, object>)m_SerializeHelper[_key];
                foreach (KeyValuePair<string, object> pair in bucket)
                {
                    T vo = new T();
                    vo.Serialization.DeserializeFromDictionary((Dictionary<string, object>)pair.Value);
                    retVal.Add(pair.Key, vo);
                }
                return retVal;
            }
            Debug.LogWarning("[SERIALIZATION] - Tried to deserialize element with key " + _key + " but it does not exist in the dictionary.");
            return null;
        }

        //These deserialize Types that need to be converted if they don't match the type
        public List<T> DeserializeList<T>(string _key)
        {
            if (m_SerializeHelper.ContainsKey(_key))
            {
                List<object> gList = (List<object>)m_SerializeHelper[_key];
                int len = gList != null ? gList.Count : 0;
                List<T> retVal = new List<T>(len);
                for (int i = 0; i < len; i++)
                {
                    // Convert.ChangeType coerces parsed values to T, for example a parsed long 5
                    // becomes int 5 when T is int; values that are not IConvertible or do not fit
                    // T throw.
                    retVal.Add((T)Convert.ChangeType(gList[i], typeof(T)));
                }
                return retVal;
            }
            Debug.LogWarning("[SERIALIZATION] - Tried to deserialize element with key " + _key + " but it does not exist in the dictionary.");
            return null;
        }

        public Dictionary<string, T> DeserializeDictionary<T>(string _key)
        {
            if (m_SerializeHelper.ContainsKey(_key))
            {
                Dictionary<string, T> retVal = new Dictionary<string, T>();
                Dictionary<string, object> bucket = (Dictionary<string, object>)m_SerializeHelper[_key];
                foreach (KeyValuePair<string, object> pair in bucket)
                {
                    // Same conversion per value as DeserializeList, keeping each key.
                    retVal.Add(pair.Key, (T)Convert.ChangeType(pair.Value, typeof(T)));
                }
                return retVal;
            }
            Debug.LogWarning("[SERIALIZATION] - Tried to deserialize element with key " + _key + " but it does not exist in the dictionary.");
            return null;
        }

        public T DeserializeElementVO<T>(string _key) where T : KAbstractDataVO, new()
        {
            if (m_SerializeHelper.ContainsKey(_key))
            {
                T vo = new T();
                vo.Serialization.DeserializeFromDictionary((Dictionary<string, object>)m_SerializeHelper[_key]);
                return vo;                
            }
            Debug.LogWarning("[SERIALIZATION] - Tried to deserialize element with key " + _key + " but it does not exist in the dictionary.");
            return null;
        }

        public T DeserializeElement<T>(string _key)
        {
            if (m_SerializeHelper.ContainsKey(_key))
            {
                // A missing key returns default(T), so 0 for numbers and null for strings, which
                // callers can't tell apart from a stored default.
                return (T)Convert.ChangeType(m_SerializeHelper[_key], typeof(T));
            }
            Debug.LogWarning("[SERIALIZATION] - Tried to deserialize element with key " + _key + " but it does not exist in the dictionary.");
            return default(T);
        }

        public bool ContainsKeyOfType<T>(string _key)
        {
            // T is not consulted: this only checks that the key exists with a non-null
            // IConvertible value.
            return m_SerializeHelper.ContainsKey(_key)
                && m_SerializeHelper[_key] != null
                && m_SerializeHelper[_key] is IConvertible;
        }

        protected override void DisposeSelf()
        {
            // Cleared so the dictionary and the data object are no longer referenced after
            // disposal.
            if (m_SerializeHelper != null)
            {
                m_SerializeHelper.Clear();
                m_SerializeHelper = null;
            }

            m_DataVO = null;

            base.DisposeSelf();
        }
    }
}
