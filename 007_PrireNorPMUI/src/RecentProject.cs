/*
 * Holds one entry of a recent-project list: an Id, display Text and a Location, all settable
 * strings. The parameterless constructor lets an instance be created empty and filled afterwards.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.Persistence;

namespace PrireNor.PM.UI
{
    public class RecentProject
    {
        public RecentProject()
		{

		}

        public RecentProject(string id, string text)
        {
            this.Id = id;
            this.Text = text;
        }

        public String Id { get; set; }

        public String Text { get; set; }


        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        public string Location { get; set; }
    }
}
