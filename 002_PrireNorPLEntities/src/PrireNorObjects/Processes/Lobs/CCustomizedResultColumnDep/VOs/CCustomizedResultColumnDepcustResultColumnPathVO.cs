/*
 * Value object for a customized result column's path, holding one ICustomizedResultColumnDepItem,
 * either a plain string or a simple xpath item. The item may be null, because the manager returns
 * an instance with a null item when no valid owner is found.
 */
using System;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCustomizedResultColumnDep.ManagerVO;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCustomizedResultColumnDep.VOs.CustomizedResultColumnDepItem;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCustomizedResultColumnDep.VOs
{
    [Serializable]
	public class CCustomizedResultColumnDepcustResultColumnPathVO : IValueObject
	{
		ICustomizedResultColumnDepItem _xpath;
		
		public ICustomizedResultColumnDepItem Xpath
		{
			get
			{
				return _xpath;
			}
			set
			{
				_xpath = value;
			}
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="valueItem">Xpath version of the dependant item</param>
        public CCustomizedResultColumnDepcustResultColumnPathVO(ICustomizedResultColumnDepItem valueItem)
        {
            _xpath = valueItem;
        }
	}
}
