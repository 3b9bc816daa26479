/*
 * Stores localized text by key along with the device's language and region codes, read from
 * LocalePlugin during construction. The property setters normalize the codes, so "EN" and "us"
 * read back as "en" and "US".
 */
using Altetia.Core;
using Altetia.Plugins.Locale;
using System.Collections.Generic;

namespace Altetia.Locale
{
    public class LocaleManager : KAbstractDisposable
    {

        public const string DEFAULT_LANGUAGE_CODE = "en";
        public const string DEFAULT_REGION_CODE = "US";
        private const string ERROR_NO_VALUE_FOUND = "ERROR: NO VALUE FOUND FOR ";
        private const string DEFAULT_COPY = "";

        public string LanguageCode 
        { 
            get
            {
                return m_LanguageCode;
            }
            set
            {
                // A null value throws here, so a null plugin result fails construction.
                m_LanguageCode = value.ToLower();
            }
        }

        public string RegionCode 
        { 
            get
            {
                return m_RegionCode;
            }
            set
            {
                m_RegionCode = value.ToUpper();
            }
        }

        private string m_LanguageCode;
        private string m_RegionCode;

        private Dictionary<string, string> m_CopyLookup;

        public LocaleManager()
        {
            m_CopyLookup = new Dictionary<string, string>();
            Init();
        }

        /// <summary>
        /// Missing keys return an empty string, so callers can't tell an absent key from blank
        /// text.
        /// </summary>
        public string GetCopy(string _copyKey)
        {
            if (m_CopyLookup.ContainsKey(_copyKey))
            {
                return m_CopyLookup[_copyKey];
            }
            return string.Empty;        
        }

        public void SetCopy(string _copyKey, string _copy)
        {
            // Indexer assignment adds or overwrites, so the last copy set for a key wins.
            m_CopyLookup[_copyKey] = _copy;
        }

        private void Init()
        {
            LanguageCode = LocalePlugin.GetLanguageCode();
            RegionCode = LocalePlugin.GetRegionCode();
        }

        protected override void DisposeSelf()
        {            
            m_CopyLookup = null;
            base.DisposeSelf();
        }
    }
}
