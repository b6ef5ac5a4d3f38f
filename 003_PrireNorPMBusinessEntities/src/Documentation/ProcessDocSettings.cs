/*
 * Records which process and which of its elements these documentation settings cover, in two
 * forms: live IGraphicalElement references that XML serialization ignores, and serializable ids.
 * ProcessId prefers the live process's Id over the stored string. ElementIds is built lazily from
 * Elements on first read unless a list was assigned. CopyFrom shares the source's process
 * reference and keeps only those source elements that BPMN20ModelUtil.ExistGraphicalElement
 * reports for that process.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.Documentation {
    /// <summary>
    /// Process documentation settings
    /// </summary>
    [Serializable]
    public class ProcessDocSettings : ICopiable, ICloneable {
        private IGraphicalElement _process;

        private List<Guid> _elementIds;

        private string _processId;

        public ProcessDocSettings() {
            Elements = new List<IGraphicalElement>();
        }

        /// <summary>
        /// Gets the process identifier.
        /// </summary>
        [XmlAttribute(AttributeName = "ProcessId")]
        public string ProcessId {
            get {
                // A set process overrides the stored id, so a value assigned through the setter is
                // returned only while Process is null.
                if (_process != null) {
                    return _process.Id.ToString();
                }
                return _processId;
            }
            set { _processId = value; }
        }

        /// <summary>
        /// Gets the element ids.
        /// </summary>
        [XmlArray(ElementName = "Elements")]
        [XmlArrayItem(ElementName = "Id")]
        public List<Guid> ElementIds {
            get {
                // Built once from Elements on the first read and then cached, so elements added
                // afterwards do not appear; assigning null makes the next read rebuild the list.
                if (_elementIds == null) {
                    _elementIds = new List<Guid>();
                    for (int i = 0; i < Elements.Count; i++) {
                        _elementIds.Add(Elements[i].Id);
                    }
                }
                return _elementIds;
            }
            set { _elementIds = value; }
        }

        /// <summary>
        /// Gets or sets the process.
        /// </summary>
        [XmlIgnore]
        public IGraphicalElement Process
        {
            get { return _process; }
            set { _process = value; } 
        }

        /// <summary>
        /// Gets the elemnts.
        /// </summary>
        [XmlIgnore]
        public List<IGraphicalElement> Elements { get; private set; }

        /// <summary>
        /// Elements is appended to, not cleared, so calling this on settings that already hold
        /// elements keeps them.
        /// </summary>
        public void CopyFrom(object obj) {
            var settings = obj as ProcessDocSettings;
            if (settings != null) {
                // The process is shared by reference, not cloned.
                _process = settings._process;
                _processId = settings._processId;
                // Each source element is checked against the copied process, and those it rejects
                // are dropped from the copy.
                foreach (IGraphicalElement element in settings.Elements) {
                    var existsElement =
                        BPMN20ModelUtil.ExistGraphicalElement(_process, element);
                    if (existsElement) {
                        Elements.Add(element);
                    }
                }
            }
        }

        /// <summary>
        /// The clone gets the process, the stored process id and the surviving elements; the stored
        /// element ids are not carried over.
        /// </summary>
        public object Clone() {
            var result = new ProcessDocSettings();
            result.CopyFrom(this);
            return result;
        }
    }
}
