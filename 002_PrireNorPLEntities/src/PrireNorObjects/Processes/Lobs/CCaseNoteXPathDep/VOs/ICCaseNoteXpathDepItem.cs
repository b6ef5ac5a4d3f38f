using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteXPathDep.VOs
{
    /// <summary>
    /// Object to manage the necessary data on Xpath
    /// </summary>
    public interface ICCaseNoteXpathDepItem 
    {
        /// <summary>
        /// Read and write; GetCurrentContext gives the entity the XPath applies to.
        /// </summary>
        string XPath { set; get; }
        Entity GetCurrentContext();
    } // End of ICCaseNoteXpathDepItem
} // End of namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteXPathDep.VOs
