/*
 * Holds three parallel lists of customized field names, values and data type names. Nothing here
 * keeps their lengths or order aligned. Each list stays null until it is set.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    public class CustomizedSubProcessInfoVO
    {
        private List<string> _customizedFields;

        private List<Object> _customizedData;

        private List<string> _customizedDataTypes;

        public List<string> CustomizedFields
        {
            get { return _customizedFields; }
            set { _customizedFields = value; }
        }

        public List<Object> CustomizedData
        {
            get { return _customizedData; }
            set { _customizedData = value; }
        }

        public List<string> CustomizedDataTypes
        {
            get { return _customizedDataTypes; }
            set { _customizedDataTypes = value; }
        }
    }
}
