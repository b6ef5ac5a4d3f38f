/*
 * Pairs a remote field, its id and a source id with a mapping item, and combines header and item
 * into one string. The header is set only by the constructor; the other values have setters.
 */
using System;
using System.Linq;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml.MappingItems;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml
{
    public class MappingXPath
    {
        string _idInfo;
        string _fieldInfo;
        string _xpathHeader;
        IMappingItem _xpathItem;
        private string _fromId;

        public MappingXPath(string fromId,string remoteField, string remoteFieldId, string mappingHeader, IMappingItem mappingItem)
        {
            _fieldInfo = remoteField;
            _idInfo = remoteFieldId;
            _fromId = fromId;
            _xpathHeader = mappingHeader;
            _xpathItem = mappingItem;
        }

        public string FromId
        {
            get { return _fromId; }
            set { _fromId = value; }
        }

        public string RemoteField
        {
            get { return _fieldInfo; }
            set { _fieldInfo = value; }
        }

        public string RemoteId
        {
            get { return _idInfo; }
            set { _idInfo = value; }
        }

        public IMappingItem XPath
        {
            get { return _xpathItem; }
            set { _xpathItem = value; }
        }

        public string SerializedXPath()
        {
            // Joins with a colon, so header "H" and an item whose Value is "a/b" give "H:a/b". A
            // null header or Value becomes an empty part, but a null item throws.
            return String.Join(":", _xpathHeader, _xpathItem.Value);
        }
    }
}
