/*
 * Plain data holders that describe an Excel template: the entity it targets with its name, type
 * and row count, plus one RowConfiguration per column linking a column to attribute identifiers, a
 * type and a validations string.
 */
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.EntityUpdateExcel.Model.Excel
{
    public class ExcelConfiguration
    {
        public string GuidEntity { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public int NumRows { get; set; }
        public List<RowConfiguration> Configurations { get; set; }
    }

    public class RowConfiguration
    {
        public string Title { get; set; }
        public string Name { get; set; }
        public string Column { get; set; }
        public string GuidAttribute { get; set; }
        public string GuidRelatedAttribute { get; set; }
        public string Type { get; set; }
        public string Validations { get; set; }
    }
}
