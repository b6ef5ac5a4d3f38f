/*
 * Value object for a case note's xpath dependency, holding one ICCaseNoteXpathDepItem that is
 * either a simple or a complex xpath item. The manager's Serialize reads the item's XPath, and
 * GetCurrentContext passes straight through to the item, so both need a non-null item.
 */
using System;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Commons.XPaths.Commons;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteXPathDep.ManagerVO;
using PrireNor.PL.Entities.PrireNorObjects.Entities;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteXPathDep.VOs
{
    [Serializable]
	public class CCaseNoteXPathDepXpathVO : IValueObject
	{
		ICCaseNoteXpathDepItem _caseNoteDepItem;
		
		public ICCaseNoteXpathDepItem CaseNoteDepItem
		{
			get{return _caseNoteDepItem;}
			set{_caseNoteDepItem = value;}
		}

        /// <summary>
        /// Returns the current context
        /// </summary>
        /// <returns>Entity context</returns>
        public Entity GetCurrentContext()
        {
            return _caseNoteDepItem.GetCurrentContext();
        }

		/// <summary>
		/// Constructor
		/// </summary>
        /// <param name="caseNoteDepItem">Xpath version of the dependant item</param>
        public CCaseNoteXPathDepXpathVO(ICCaseNoteXpathDepItem caseNoteDepItem)
        {
            _caseNoteDepItem = caseNoteDepItem;
        }
	}
}
