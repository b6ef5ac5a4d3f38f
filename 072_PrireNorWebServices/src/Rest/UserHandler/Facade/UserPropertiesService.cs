using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.UserProperties;
using Prirenor.Metadata.Interfaces;
using PrireNor.PAL.XPath.FileManager;
using PrireNor.EntityManager.ClassGenerator;
using PrireNor.Web.Services.Rest.UserHandler.Model;
using PrireNor.Resources;
using Aspose.Cells;

namespace PrireNor.Web.Services.Rest.UserHandler.Facade
{
    /// <summary>
    /// Defines a class that provides the excel template
    /// for user properties
    /// </summary>  
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class UserPropertiesService : IUserPropertiesService
    {
        #region Vars

        private readonly IMetadataManager _metadataManager;

        /// <summary>
        /// Properties with these ids are never written to the template.
        /// </summary>
        static readonly Guid[] HiddenFields =
        {
            Guid.Parse ("910BE93B-E171-48D3-AB6F-0C19BB4E43AF"), 
            Guid.Parse ("75DEA016-661E-415D-A4AB-1C87CE8817AF"),
            Guid.Parse ("978C3E07-EAD7-4AB8-AF67-CF90B061A3B6")
        };
        #endregion

        #region Constructors
        public UserPropertiesService(IMetadataManager metadataManager)
        {
            _metadataManager = metadataManager;
        }
        #endregion

        #region REST
        /// <summary>
        /// Gets the excel template of user properties
        /// </summary>
        /// <returns>Excel content</returns>
        public ExcelStream GetTemplate()
        {
            try
            {
                var excel = GenerateExcelTemplate();
                if (excel == null)
                {
                    throw new CResourceException(CResourceException.ENumberError.CREATE_EXCEL_TEMPLATE, "");
                }
                return new ExcelStream { Content = excel };
            }
            catch (Exception e)
            {
                // Every failure, including the null check above, comes out as the same
                // CREATE_EXCEL_TEMPLATE error; only the message and inner exception differ.
                throw new CResourceException(CResourceException.ENumberError.CREATE_EXCEL_TEMPLATE, e.Message, e.InnerException);
            }
        }

        #endregion REST

        #region Private Methods

        /// <summary>
        /// Generate an excel workbook template with all user properties available
        /// </summary>
        /// <returns>Excel workbook template as bytes that is going to be sent to the user that requests it</returns>
        private byte[] GenerateExcelTemplate()
        {
            /*
                Specification:
                    Rows:
                        First row: 
                            1) name of the structures
                                Template example:
                                        ___________________________________________________________________
                                        |   Attrib1Catalog(or entity name directly) | fieldId1 : fieldId2|
                                        |	1 | "String value to enter"		    | "[NUMBER]",
                                        |	2 | "String value to enter"		    |"[NUMBER; NUMBER]"
                                        -------------------------------------------------------------------
            */
            var userProperties =
                _metadataManager.GetAll<UserProperty>(LoadType.FieldSet)
                    .OrderByDescending(i => i.Required && i.IsSystem.GetValueOrDefault());
            // Required system properties come first, so their columns sit leftmost in the sheet;
            // the rest keep the order the metadata manager returned them in.
            return SaveExcelOutputUtil.GetExcelXLSXFileBytes(CreateExcelWorkBook(userProperties));
        }

        /// <summary>
        /// Creates the excel WorkBook
        /// </summary>
        /// <param name="userProperties">The userProperties are going to be handle on this Excel template</param>
        /// <returns>Excel Workbook</returns>
        private Workbook CreateExcelWorkBook(IEnumerable<UserProperty> userProperties)
        {
            Workbook book = SaveExcelOutputUtil.BuildExcelXLSXWorkbook();
            Worksheet sheet = book.Worksheets[0];
            sheet.Name = "UserProperties";

            var columnCounter = 0;

            foreach (var up in userProperties)
            {
                // A property without an id can never be one of the hidden ones, so it always gets
                // a column.
                if (up.Id.HasValue)
                {
                    if (HiddenFields.Contains(up.Id.Value))
                    {
                        continue;
                    }
                }

                ColumnUserProperty column = GetColumnUserProperty(up);
                // Row 0 holds the column name and row 1 the value hint; import rows are meant to
                // start below these two.
                sheet.Cells[0, columnCounter].Value = column.columnName;
                sheet.Cells[1, columnCounter].Value = column.columnDefaultValue;
                // The counter only moves for columns actually written, so skipping a hidden
                // property leaves no empty column in the sheet.
                columnCounter++;

            }
            // Columns are fitted after every cell is filled so widths match the longest header or
            // hint.
            sheet.AutoFitColumns();
            return book;
        }

        /// <summary>
        /// Get the name and the column name for the template
        /// </summary>
        /// <param name="up">User Property</param>
        /// <returns>A ColumnUserProperty object</returns>
        private ColumnUserProperty GetColumnUserProperty(UserProperty up)
        {
            string columnDefaultValue = string.Empty;
            string columnName = string.Empty;

            // A relation type with no case here leaves both strings empty, so the column still
            // takes a slot but gets an empty header and hint.
            switch (up.RelationType)
            {
                case UserPropertyRelationType.Attrib:
                    string type = GetAttributeTypeName(up);
                    columnName = up.CatalogName;
                    // The "?" is stripped so a nullable type code reads as its base type in the
                    // hint, e.g. a code of "int?" becomes "[ int ]".
                    columnDefaultValue = ("[ " + type + " ]").Replace("?", "");
                    break;
                case UserPropertyRelationType.Catalog:
                    // The cast throws if the property has no attribute id, and the catch in
                    // GetTemplate turns that into a CREATE_EXCEL_TEMPLATE error for the whole
                    // template.
                    columnName = _metadataManager.GetById<Attrib>((Guid)up.Attrib, LoadType.FieldSet).CatalogName;
                    columnDefaultValue = "[ " + columnName + " ]";
                    break;
                case UserPropertyRelationType.Fact:
                    columnName = _metadataManager.GetById<Fact>((Guid)up.Fact, LoadType.FieldSet).CatalogName;
                    // The hint shows that this column takes several ids joined by colons, e.g. a
                    // fact named Order gives "[ idOrder : idOrder ...n ]".
                    columnDefaultValue = "[ id" + columnName + " : id" + columnName + " ...n ]";
                    break;
            }

            return new ColumnUserProperty
            {
                columnName = columnName,
                columnDefaultValue = columnDefaultValue
            };
        }

        /// <summary>
        /// Gets the attribute type name
        /// </summary>
        /// <param name="up">The user property</param>
        /// <returns>The attribute type name</returns>
        private string GetAttributeTypeName(UserProperty up)
        {
            //get attribute type
            var attribute = _metadataManager.GetById<Attrib>((Guid)up.Attrib, LoadType.FieldSet);
            var typeId = (int)attribute.AttribType;

            return AttributeType.getInstance().getCodeType(typeId.ToString());
        }

        #endregion
    }
}
