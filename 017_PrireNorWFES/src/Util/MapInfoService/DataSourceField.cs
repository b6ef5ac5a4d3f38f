/*
 * Turns a data-source field description into an IDataSourceElementField and picks the builder by
 * XpathType. The singleton factory's Types table maps XpathType.Model to DataSourceModelField and
 * XpathType.Literal to DataSourceLiteralField. Each builder takes either a JSON token, whose
 * nested properties fill the field, or a plain string used as the xpath or literal value. Both
 * builders start the field as DataSourceElementType.Value and read the field type from JSON only
 * when the token has children.
 */
using System;
using PrireNor.WFES.Util.MapInfoService.Model;
using Newtonsoft.Json.Linq;

namespace PrireNor.WFES.Util.MapInfoService
{
    using Prirenor.Injection.Attributes;
    using Prirenor.Injection.Factories;
    using static Prirenor.Injection.Factories.Bind;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class DataSourceFieldFactoryKeyTypeMapping : FactoryBase<XpathType, IDataSourceField>, IDataSourceFieldFactory
    {
        public DataSourceFieldFactoryKeyTypeMapping(Prirenor.Injection.IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on every read, so the table holds no shared state. Any
        /// XpathType other than Model or Literal has no binding here.
        /// </summary>
        protected override System.Collections.Generic.Dictionary<XpathType, TypeBinding<IDataSourceField>> Types
        {
            get
            {
                return new System.Collections.Generic.Dictionary<XpathType, TypeBinding<IDataSourceField>>
                {
                        { XpathType.Model,   Bind.To<DataSourceModelField>()},
                        { XpathType.Literal, Bind.To<DataSourceLiteralField>()}
                };
            }
        }
    }

    class DataSourceModelField: IDataSourceField
    {
        public IDataSourceElementField CreateField(JToken jTokenField)
        {
            if (jTokenField == null)
                throw new ArgumentNullException("jTokenField");

            DataSourceElementFieldModelXpath dataSourceModelField = new DataSourceElementFieldModelXpath
            {
                FieldType = DataSourceElementType.Value
            };
            dataSourceModelField.PrirenorXpath = new PrirenorXpath();

            // A token with no children, such as an empty object, returns a Value field with an
            // empty PrirenorXpath. Otherwise every level of modelxpath.xpath.baxpath must exist,
            // contextentity must be a valid Guid string, and fieldtype must name a
            // DataSourceElementType member; any failure throws out of this method.
            if (jTokenField.HasValues)
            {
                dataSourceModelField.PrirenorXpath.Xpath = jTokenField["modelxpath"]["xpath"]["baxpath"]["xpath"].ToString();
                dataSourceModelField.PrirenorXpath.ContextEntity = Guid.Parse(jTokenField["modelxpath"]["xpath"]["baxpath"]["contextentity"].ToString());
                dataSourceModelField.FieldType = (DataSourceElementType)Enum.Parse(typeof(DataSourceElementType), jTokenField["fieldtype"].ToString());
            }

            return dataSourceModelField;       
        }

        /// <summary>
        /// Builds a Value field from a bare xpath. ContextEntity is not assigned here, and null or
        /// empty input throws ArgumentNullException.
        /// </summary>
        public IDataSourceElementField CreateField(string xpathValue)
        {
            if ( string.IsNullOrEmpty( xpathValue ) )
                throw new ArgumentNullException("xpathValue");

            // The nested initializer assigns into PrirenorXpath, so this only works if the type's
            // constructor already creates that object.
            return new DataSourceElementFieldModelXpath
            {
                FieldType = DataSourceElementType.Value,
                PrirenorXpath =
                {
                    Xpath = xpathValue
                }
            };
        }


    }

    class DataSourceLiteralField : IDataSourceField
    {
        public IDataSourceElementField CreateField(JToken jTokenField)
        {
            if(jTokenField == null)
                throw new ArgumentNullException("jTokenField");

            DataSourceElementFieldLiteralXpath dataSourceField = new DataSourceElementFieldLiteralXpath
            {
                FieldType = DataSourceElementType.Value
            };

            // Follows the same pattern as the model builder. An empty token keeps the Value type
            // and leaves Value, ValueFormat and ValueType unset. A populated token reads them from
            // the literalxpath object and parses fieldtype by enum name.
            if (jTokenField.HasValues)
            {
                dataSourceField.Value = jTokenField["literalxpath"].Value<string>("value");
                dataSourceField.ValueFormat = jTokenField["literalxpath"].Value<string>("format");
                dataSourceField.ValueType = jTokenField["literalxpath"].Value<string>("type");
                dataSourceField.FieldType = (DataSourceElementType) Enum.Parse(typeof (DataSourceElementType), jTokenField["fieldtype"].ToString());
            }

            return dataSourceField;        
        }

        /// <summary>
        /// The string becomes the literal value itself, not an xpath to resolve. Null or empty
        /// input throws ArgumentNullException.
        /// </summary>
        public IDataSourceElementField CreateField(string xpathValue)
        {
            if(string.IsNullOrEmpty(xpathValue))
                throw new ArgumentNullException("xpathValue");

            IDataSourceElementField dataSourceField = new DataSourceElementFieldLiteralXpath
            {
                FieldType = DataSourceElementType.Value,
                Value = xpathValue
            };

            return dataSourceField;
        }
    }
}
