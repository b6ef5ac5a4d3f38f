/*
 * Two visitors that turn an advise chain into one string by appending each advise's Name and then
 * visiting its InnerAdvise, outermost first and with no separator. The extended visitor first
 * rewrites each Name in place, through an ExpressionFactory formatter for every tag it finds.
 */
using System;
using System.Text.RegularExpressions;
using System.Text;

namespace PrireNor.PL.Entities.Validations.Advise.VisitorFormatter
{
    class VisitorNormalFormatter : IVistor
    {
        #region Fields
        private StringBuilder _result = new StringBuilder();
        #endregion

        #region IVistor Members
        public void Visit(IAdvise advise)
        {
            _result.Append(advise.Name);
            if (advise.InnerAdvise != null)
            {
                advise.InnerAdvise.Accept(this);
            }
        }
        #endregion

        public override string ToString()
        {
            return _result.ToString();
        }
    }

    class VisitorExtendedFormatter : IVistor
    {
        private StringBuilder _result = new StringBuilder();

        #region IVistor Members
        public void Visit(IAdvise advise)
        {
            // Only opening tags match, since a slash is not a word character. Tags are parsed
            // ignoring case, and an empty or unknown tag makes Enum.Parse throw.
            MatchCollection collectoin = Regex.Matches(advise.Name, @"<(?<tag>\w*)>", RegexOptions.Multiline);
            foreach (Match item in collectoin)
            {
                string tagContent = item.Groups["tag"].Value;
                EExpressionType expressionType = ParseEnum<EExpressionType>(tagContent);
                IExpressionFormatter format = ExpressionFactory.GetExpression(expressionType);
                advise.Name = format.Formartter(advise.Name);
            }

            _result.Append(advise.Name);
            if (advise.InnerAdvise != null)
            {
                advise.InnerAdvise.Accept(this);
            }
        }
        #endregion

        public override string ToString()
        {
            // Reading the result resets the buffer, so a second call returns an empty string
            // unless more advises were visited in between.
            StringBuilder tem = _result;
            this._result = new StringBuilder();
            return tem.ToString();
        }

        private TEnum ParseEnum<TEnum>(String sText)
        {
            return ParseEnum<TEnum>(sText, true);
        }

        private TEnum ParseEnum<TEnum>(String sText, Boolean bIgnoreCase)
        {
            return (TEnum)Enum.Parse(typeof(TEnum), sText, bIgnoreCase);
        }
    }
}
