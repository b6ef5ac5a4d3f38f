namespace PrireNor.Defs.Validations {

    /// <summary>
    /// Metadata property types
    /// </summary>
    public enum MetadataPropertyType {
        /// <summary>
        /// Member order sets the underlying numeric values, so add new members at the end.
        /// </summary>
        BOOLEAN,
        STRING,
        DATE,
        INT,
        DOUBLE,
        XPATH,
        XPATHVALUE,
        XPATHLIST,
        RULE,
        RULE90,
        LIST,
        JSONLIST,
        INTERFACE,
        POLICY,
        LSTRING,
        JSON,
        USERFIELDCODE,
        WORKITEM_ID,
        COLOR,
        ORIENTATION,
        XPATHMULTIPLE,
        CASE_ID,
        DISABLED,
        QUERYXPATHVALUE,
        MULTIPLEQUERYXPATHVALUE,
        INCLUDEDVALUE,
        QUERYLIST,
        BOOLEANDISABLED,
        LOCALIZEDFIXEDVALUE,
        LOCALIZEDLIST,
        LAYOUTCSS,
        FILTERTYPEVALUE,
        PIPELINE,
        SAP,
        SAPCLOUD,
        RPABOT,
        // Rich text and state properties as 017's BaseMetaValueProcessor names them; appended (implicit numbers).
        mptRichText,
        MPTState,
        // Property types the jQuery render (031) names; appended (implicit numbers).
        COMPLEX, XpathToResourceList, XpathQueryFilterTypeProperty, Validation, Valid, UserfieldRule, Time, Resource, RawResourceWithEntities, RawResource, PropertyRuleValue, PropertyRuleCondition, ProcessId, PROPERTYTYPE_BUSINESSRULE, NamespacedErrors, Menu, JsonXpathBasedProperty, Hint, Hidden, Error, Dynamic, DateTime, DateRange, ComputedProperty, Command
    }
}
