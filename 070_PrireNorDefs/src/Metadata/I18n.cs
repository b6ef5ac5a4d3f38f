/*
 * Wraps the localized strings that a container carries in its <i18n> element; they are written as
 * <lstring> children without a wrapper.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrireNor.Defs.Metadata
{
    [Serializable()]
    [XmlRoot("i18n")]
    public class I18n
    {
        private List<LString> _lstrings = new List<LString>();

        public I18n()
        {
        }

        /// <summary>
        /// Keeps the given list reference as it is, so a null argument leaves LStrings null.
        /// </summary>
        public I18n(List<LString> lstrings)
        {
            LStrings = lstrings;
        }

        [XmlElement("lstring")]
        public List<LString> LStrings
        {
            get { return _lstrings; }
            set { _lstrings = value; }
        }
    }
}
