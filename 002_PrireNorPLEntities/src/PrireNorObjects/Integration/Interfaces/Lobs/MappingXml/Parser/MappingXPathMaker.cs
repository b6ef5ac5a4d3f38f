/*
 * Collects parsed mapping paths one at a time: the Set methods fill a pending InfoXPath, and
 * AddCurrentPath appends it to the list and starts a fresh one. All values of one path must be set
 * before AddCurrentPath, because values set afterwards go to the next entry. The pending entry is
 * not in XPathList until it is added.
 */
using System.Collections.Generic;
using PrireNor.PL.Entities.Commons.XPaths;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml.Parser {
    public class MappingXPathMaker {
        private PrireNorMapDirection _direction;

        public PrireNorMapDirection MapDirection { get { return _direction; } set { _direction = value; } }

        List<InfoXPath> _paths = new List<InfoXPath>();
        InfoXPath _current = new InfoXPath();

        public List<InfoXPath> XPathList { get { return _paths; } set { _paths = value; } }

        public class InfoXPath {
            public string _remoteFieldId;
            public string _remoteField;
            public string _fromId;
            public string _xPath;
            /// <summary>
            /// Defaults to true; only SetNotParseableXPath clears it, and only for the pending
            /// entry.
            /// </summary>
            public bool _isPrireNorXPath = true;
        }

        public void SetCurrentXPath(string value) {
            _current._xPath = value;
        }

        public void SetCurrentRemoteField(string value) {
            _current._remoteField = value;
        }

        public void SetCurrentRemoteId(string value) {
            _current._remoteFieldId = value;
        }

        public void SetNotParseableXPath() {
            _current._isPrireNorXPath = false;
        }

        public void SetCurrentFromId(string value) {
            _current._fromId = value;
        }

        public void AddCurrentPath() {
            // Adds the instance itself, then replaces _current so later setters cannot alter the
            // stored entry; fields never set stay null.
            _paths.Add(_current);
            _current = new InfoXPath();
        }

    }
}
