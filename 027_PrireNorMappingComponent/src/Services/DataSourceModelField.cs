namespace PrireNor.MappingComponent.Services
{
    using System;
    using PrireNor.MappingComponent.Model;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Builds fields for model xpaths, reading the nested modelxpath.xpath.baxpath path of a link
    /// field.
    /// </summary>
    internal class DataSourceModelField : IDataSourceField
    {
        /// <summary>
        /// Creates the instance of <see cref="IDataSourceElementField"/>.
        /// </summary>
        /// <param name="jTokenField">The j token field.</param>
        /// <param name="sourceIsPrirenor">if set to <c>true</c> [source is prirenor].</param>
        /// <returns>The instance of <see cref="IDataSourceElementField"/></returns>
        /// <exception cref="System.ArgumentNullException">jTokenField</exception>
        public IDataSourceElementField CreateField(JToken jTokenField, bool sourceIsPrirenor)
        {
            if (jTokenField == null)
            {
                throw new ArgumentNullException("jTokenField");
            }

            DataSourceElementFieldModelXpath result = new DataSourceElementFieldModelXpath { FieldType = DataSourceElementType.Value };

#pragma warning disable S1121 // Assignments should not be made from within sub-expressions
            // The assignment always yields a new object, so this block always runs; it only
            // ensures PrirenorXpath is set before its members are written.
            if ((result.PrirenorXpath = new PrirenorXpath()) != null)
#pragma warning restore S1121 // Assignments should not be made from within sub-expressions
            {
                // An empty token keeps the default Value field type and an empty xpath. Otherwise
                // every nested key must exist, and the GUID and field type text must parse, or
                // this throws.
                if (jTokenField.HasValues)
                {
                    result.PrirenorXpath.Xpath = jTokenField["modelxpath"]["xpath"]["baxpath"]["xpath"].ToString();
                    result.PrirenorXpath.ContextEntity = Guid.Parse(jTokenField["modelxpath"]["xpath"]["baxpath"]["contextentity"].ToString());
                    result.FieldType = (DataSourceElementType)Enum.Parse(typeof(DataSourceElementType), jTokenField["fieldtype"].ToString());
                }
            }

            return result;
        }

        /// <summary>
        /// Creates the field.
        /// </summary>
        /// <param name="xpathValue">The xpath value.</param>
        /// <returns>Instance of <see cref="IDataSourceElementField"/></returns>
        /// <exception cref="System.ArgumentNullException">(xpathValue)</exception>
        public IDataSourceElementField CreateField(string xpathValue)
        {
            // Empty strings are rejected as well as null, so the argument exception also covers
            // "".
            if (string.IsNullOrEmpty(xpathValue))
            {
                throw new ArgumentNullException("xpathValue");
            }

            // This object initializer sets members on the PrirenorXpath instance the field already
            // holds, so that instance must exist after construction.
            return new DataSourceElementFieldModelXpath
                       {
                           PrirenorXpath =
                           {
                               Xpath = xpathValue
                           },
                           FieldType = DataSourceElementType.Value
                       };
        }
    }
}
