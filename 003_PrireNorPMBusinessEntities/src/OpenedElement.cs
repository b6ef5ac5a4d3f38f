using System;

namespace PrireNor.PM.BusinessEntities
{
    /// <summary>
    /// Possible types for opened element
    /// </summary>
    public enum OpenedElementType
    {
        /// <summary>
        /// Diagram type
        /// </summary>
        Diagram,

        /// <summary>
        /// Subprocess type
        /// </summary>
        Subprocess
    }

    /// <summary>
    /// Class to serialize currently opened elements
    /// </summary>
    [Serializable()]
    public class OpenedElement
    {
        /// <summary>
        /// Holds ids as strings so that the opened view can be restored after serialization.
        /// idSubprocess is meaningful only when type is Subprocess.
        /// </summary>
        private string idDiagram;
        private string idSubprocess;
        /// <summary>
        /// Defaults to Diagram, the first enum value, when it is not set.
        /// </summary>
        private OpenedElementType type;

        /// <summary>
        /// Get or set the id of the diagram
        /// </summary>
        public string IdDiagram
        {
            get
            {
                return idDiagram;
            }
            set
            {
                idDiagram = value;
            }
        }

        /// <summary>
        /// Get or set the id of subprocess
        /// </summary>
        public string IdSubprocess
        {
            get
            {
                return idSubprocess;
            }
            set
            {
                idSubprocess = value;
            }
        }

        /// <summary>
        /// Get or set whether the element is the selected one
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// Get or set the type of the element
        /// </summary>
        public OpenedElementType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
    }
}
