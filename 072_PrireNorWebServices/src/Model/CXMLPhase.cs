using System;

namespace PrireNor.Web.Services.Model
{
    /// <summary>
    /// Information about a Phase
    /// </summary>
    public class CXMLPhase
    {
        /// <summary>
        /// Id
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public int Id;
        /// <summary>
        /// Phase Name
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string Name;
        /// <summary>
        /// Phase Display Name
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string DisplayName;
        /// <summary>
        /// Phase Description
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string Description;
        /// <summary>
        /// Phase Help text
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string HelpText;
        /// <summary>
        /// Phase Type
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public int Type;
        /// <summary>
        /// Worflow Id
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public int WorkflowId;
        /// <summary>
        /// X diagram coordinate
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public int XPos;

        /// <summary>
        /// Constructor
        /// </summary>
        public CXMLPhase()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Id">Id</param>
        /// <param name="Name">Name</param>
        /// <param name="DisplayName">Display name</param>
        /// <param name="Description">Description</param>
        /// <param name="HelpText">Help text</param>
        /// <param name="Type">Type</param>
        /// <param name="WorkflowId">Workflow Id</param>
        /// <param name="XPos">X Diagram coordinate</param>
        public CXMLPhase(int Id, string Name, string DisplayName, string Description, string HelpText, int Type, int WorkflowId, int XPos)
        {
            // The parameters share the field names, so this. is needed on each assignment or the
            // parameter would be assigned to itself.
            this.Id = Id;
            this.Name = Name;
            this.DisplayName = DisplayName;
            this.Description = Description;
            this.HelpText = HelpText;
            this.Type = Type;
            this.WorkflowId = WorkflowId;
            this.XPos = XPos;
        }
    }
}
