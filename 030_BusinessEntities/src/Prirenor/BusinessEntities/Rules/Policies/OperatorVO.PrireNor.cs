/*
 * Describes one condition operator that cannot be changed after construction: a numeric id, an
 * English name, the symbol or keyword used in expressions, a display name and the condition kind
 * it applies to. It renders itself either as a small XML element or as its display text.
 */
using System;
using System.Web;

namespace PrireNor.BusinessEntities.Rules.Policies 
{
    
    [Serializable]
    public class OperatorVO
    {
        private int id;
        private string name;
        private string expression;
        private string displayName;
        private EConditionType conditionType;
        //------------------------------------------

        public OperatorVO()
        {
            // The empty operator has id 0, which matches none of the ids 1 to 10 built by
            // OperatorManager, and it defaults to the Normal kind.
            id = 0;
            name = "";
            expression = "";
            displayName = "";
            conditionType = EConditionType.Normal;
        }

        public OperatorVO(int id, string name, string expression, string displayName, EConditionType conditionType)
        {
            this.id = id;
            this.name = name;
            this.expression = expression;
            this.displayName = displayName;
            this.conditionType = conditionType;
        }
        #region Public Properties
        public int Id
        {
            get{ return id; }
        }

        public string Name
        {
            get{ return name; }
        }

        public string Expression
        {
            get{ return expression; }
        }

        public string DisplayName
        {
            get{ return displayName; }
        }

        public EConditionType ConditionType
        {
            get{ return conditionType; }
        }
        #endregion
        //------------------------------------------                
        
        #region Public Methods
        public string getXML()
        {
            string xml = "<operator id=\"" + id + "\" name=\"" + name + "\" expression=\"";
            // The expression is HTML-encoded because symbols such as "<=" contain markup
            // characters; operator 5 renders as <operator id="5" name="is less than"
            // expression="&lt;" ></operator>.
            xml += HttpUtility.HtmlEncode(this.Expression);
            xml += "\" ></operator>";
            return xml;
        }

        public string getStringValue()
        {
            // Conditions render with this display name, not the symbol, so they read "is less
            // than" rather than "<".
            return displayName;
        }
        #endregion
    }
}
