/*
 * Path item for a customized result column that keeps the value as plain text. It is used for
 * reserved column names and for results whose CustResultIsPrirenor is true. StringValue and Id
 * read and write the same field, so Serialize returns exactly the stored string.
 */
using System;
using System.IO;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCustomizedResultColumnDep.VOs.CustomizedResultColumnDepItem
{
	/// <summary>
	/// Plain string path of a customized result column.
	/// </summary>
    [Serializable]
    class CustomizedResultColumnDepString : ICustomizedResultColumnDepItem
    {
        string _stringValue;

        public string StringValue
        {
            get { return _stringValue; }
            set { _stringValue = value; }
        }

        public string Id
        {
            get { return _stringValue; }
            set { _stringValue = value; }
        }

        /// <summary>
		/// Simple constructor
		/// </summary>
		/// <param name="stringValue">Path</param>
		public CustomizedResultColumnDepString(string stringValue)
		{
			_stringValue = stringValue;			
		}
    }
}
