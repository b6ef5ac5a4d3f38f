/*
 * Holds one localized string: its language values plus the identity of what it belongs to. The
 * object guid, the guid and the property name are marked XmlIgnore and travel only inside the key
 * attribute. The Key getter rebuilds that attribute on every read, and the setter parses it back
 * into the three fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrireNor.Defs.Metadata
{
    [Serializable()]
    [XmlRoot("lstring")]
    public class LString
    {
        #region Fields

        private Guid _guid;
        private Guid _guidObject;

        private String _propertyName;
        private String _key;
        private List<StringLanguageValue> _values = new List<StringLanguageValue>();

        #endregion Fields

        #region Properties

        [XmlIgnore]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [XmlIgnore]
        public Guid GuidObject
        {
            get { return _guidObject; }
            set { _guidObject = value; }
        }

        [XmlIgnore]
        public String PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }

        /// <summary>
        /// Getter example: object guid A, guid B and property Title give "A:B:Title", with each
        /// guid in its default hyphenated form. The result is also stored in _key.
        /// </summary>
        [XmlAttribute("key")]
        public string Key
        {
            get
            {
                _key = String.Format("{0}:{1}:{2}", GuidObject, Guid, PropertyName);
                return _key;
            }
            set
            {
                _key = value;
                // The first segment is either "guidObject,guid" or, as the getter writes it, the
                // guidObject alone; with malformed guids, the setter throws.
                string[] arrayStr = _key.Split(':');

                string firstPart = arrayStr[0];

                if (firstPart.IndexOf(',') < 0)
                {
                    // Limiting the split to three pieces keeps any colons inside the property
                    // name, so "A:B:x:y" gives the property name "x:y".
                    string[] parts = _key.Split(new[] { ':' }, 3);
                    _guidObject = new Guid(parts[0]);
                    _guid = new Guid(parts[1]);
                    _propertyName = parts[2];
                    return;
                }

                _guidObject = new Guid(firstPart.Split(',')[0]);
                _guid = new Guid(firstPart.Split(',')[1]);

                // For "A,B:propName:Title" the split has three pieces and the name is Title. For
                // "A,B:Title" there are two pieces, and the else branch strips "A," and "B:" from
                // the full text to leave Title.
                if (arrayStr.Length == 3)
                {
                    _propertyName = arrayStr[2];
                }
                else
                {
                    _propertyName = value
                    .Replace(_guidObject.ToString() + ",", "")
                    .Replace(_guid.ToString() + ":", "")
                    .Replace("propName:", "");
                }
            }
        }

        [XmlElement("value")]
        public List<StringLanguageValue> Values
        {
            get { return _values; }
            set { _values = value; }
        }

        #endregion Properties

        #region Contructors

        public LString()
        {
        }

        /// <summary>
        /// Leaves GuidObject unset; Key reads whatever it holds.
        /// </summary>
        public LString(Guid guid, string propertyName)
        {
            _guid = guid;
            _propertyName = propertyName;
        }

        #endregion Contructors
    }
}
