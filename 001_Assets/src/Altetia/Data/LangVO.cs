/*
 * Holds one localized text entry: its lookup key, text value, font key and font scale.
 */
using UnityEngine;
using Altetia.Core;

namespace Altetia.Data
{
    public class LangVO : KAbstractDataVO
    {
        public const string DEFAULT_FONT_KEY = "Default";

        public string Key;
        public string Value;
        public string FontKey;
        public float FontScale;
    }
}
