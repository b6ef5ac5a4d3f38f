/*
 * Holds one condition operator: a numeric id, an internal name, an expression symbol, a display
 * name and the condition type it belongs to. Values are set only by the constructors; the
 * properties are read-only. The operator can be written as an XML element or as its display text,
 * which the condition classes use when rendering themselves.
 */
namespace Prirenor.BusinessEntities.Rules.Policies
{
    using System;
    using Prirenor.BusinessEntities.Rules.Policies;
    using Prirenor.UtilCommon;

    /// <summary>
    /// Operator value object to be used in a business condition
    /// </summary>
    [Serializable()]
    public class OperatorVO
    {
        private int id;
        private string name;
        private string expression;
        private string displayName;
        private EConditionType conditionType;

        /// <summary>
        /// Default constructor
        /// </summary>
        public OperatorVO()
        {
            // The default operator has id 0, which matches none of the ten operators
            // OperatorManager builds, and empty text in every field.
            this.id = 0;
            this.name = "";
            this.expression = "";
            this.displayName = "";
            this.conditionType = EConditionType.Normal;
        }

        public OperatorVO(int id, string name, string expression, string displayName, EConditionType conditionType)
        {
            this.id = id;
            this.name = name;
            this.expression = expression;
            this.displayName = displayName;
            this.conditionType = conditionType;
        }
        //-------------------------------------------------//

        /// <summary>
        /// Property Id
        /// </summary>
        public int Id
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        /// Property Name
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Property Expression
        /// </summary>
        public string Expression
        {
            get
            {
                return this.expression;
            }
        }

        /// <summary>
        /// Property DisplayName
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.displayName;
            }
        }

        /// <summary>
        /// Property ConditionType
        /// </summary>
        public EConditionType ConditionType
        {
            get
            {
                return this.conditionType;
            }
        }
        /// <summary>
        /// Get the complete XML for the operators
        /// </summary>
        public string getXML()
        {
            // Emits an empty operator element carrying id, name and expression. Only the
            // expression is HTML-encoded, so "<>" is written as "&lt;&gt;". The display name and
            // condition type are not included.
            string sXML = "<operator id=\"" + this.id + "\" name=\"" + this.name + "\" expression=\"" + System.Web.HttpUtility.HtmlEncode(this.Expression) + "\" >" +
                "</operator>";

            return sXML;
        }


        public string getStringValue()
        {
            // Returns the display name, so a condition shows "is greater than" rather than ">".
            return this.displayName;
        }
    }
}
