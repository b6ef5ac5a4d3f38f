/*
 * One row of detail in a case's user log: entity and attribute display names, the new value
 * written, the task display name, the entry date and a header string. Every accessor is a direct
 * pass-through.
 */
using System;

namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    public class UserLogDetailInfo
    {
        private string _entDisplayName;
        private string _attribDisplayName;
        private string _alNewValue;
        private string _tskDisplayName;
        /// <summary>
        /// EntryDate returns this value as stored, with no time zone conversion, unlike the
        /// estimated date in WorkItemInfo.
        /// </summary>
        private DateTime _blEntryDate;
        private string _headers;

        public string EntDisplayName
        {
            get
            {
                return _entDisplayName;
            }
            set
            {
                _entDisplayName = value;
            }
        }
        public string AttribDisplayName
        {
            get
            {
                return _attribDisplayName;
            }
            set
            {
                _attribDisplayName = value;
            }
        }
        public string AlNewValue
        {
            get
            {
                return _alNewValue;
            }
            set
            {
                _alNewValue = value;
            }
        }
        public string TskDisplayName
        {
            get
            {
                return _tskDisplayName;
            }
            set
            {
                _tskDisplayName = value;
            }
        }
        /// <summary>
        /// An unassigned EntryDate reads as DateTime.MinValue, because DateTime is a value type.
        /// </summary>
        public DateTime EntryDate
        {
            get
            {
                return _blEntryDate;
            }
            set
            {
                _blEntryDate = value;
            }
        }
        /// <summary>
        /// The property is named Header but its backing field is _headers; it holds one string, not
        /// a collection.
        /// </summary>
        public string Header
        {
            get
            {
                return _headers;
            }
            set
            {
                _headers = value;
            }
        }
    }
}
