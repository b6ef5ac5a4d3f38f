/*
 * Holds a named, typed data source with its element sections and elements. The constructor creates
 * both lists empty, so callers can append to them without a null check.
 */
using System.Collections.Generic;

namespace PrireNor.WFES.Util.MapInfoService.Model
{
    public class DataSource
    {
        public string Name { get; set; }

        public string Title { get; set; }

        public DataSourceTypes Type { get; set; }

        public List<DataSourceElementSection> Sections { get; set; }

        public List<DataSourceElement> Elements { get; set; }

        public DataSource()
        {
            this.Sections = new List<DataSourceElementSection>();
            this.Elements = new List<DataSourceElement>();
        }
    }
}
