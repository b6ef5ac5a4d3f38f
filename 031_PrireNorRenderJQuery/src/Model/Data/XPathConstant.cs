namespace PrireNor.Render.JQuery.Model.Data
{
    /// <summary>
    /// Data-type prefixes of the collections a grid posts (IValueTO.DataType).
    /// </summary>
    public static class XPathConstant
    {
        public const string PREFIX_XPATH_GRIDRESULT = "GRIDRESULT";
        public const string PREFIX_XPATH_UPLOADGRIDRESULT = "UPLOADGRIDRESULT";
        public const string PREFIX_XPATH_MASTERDETAIL = "MASTERDETAIL";
    }
}
