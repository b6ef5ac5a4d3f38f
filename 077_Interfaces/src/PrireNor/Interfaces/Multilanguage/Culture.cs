/*
 * Holds a language's regional settings: a Culture with number, date and time formats plus the
 * date-picker texts, and a Language entry that owns one Culture and reports its catalog type as
 * Language. Culture does not derive from MetadataObjectAdapter, so it has no Id or parent of its
 * own. Its Type is declared directly rather than overridden, and it always returns Culture.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System.Collections.Generic;

namespace Prirenor.Interfaces.Multilanguage
{

    public class Culture
    {
        /// <summary>
        /// LanguageName is the only Culture property tagged Ignore.
        /// </summary>
        [Metadata(PropertyType = PropertyType.Ignore)]
        public  string LanguageName { get; set; }

        public  NumericFormat NumericFormat { get; set; }

        public  string DateFormat { get; set; }

        public  string TimeFormat { get; set; }

        public  DatePickerRegional DatePickerRegional { get; set; }


        [Metadata(PropertyType = PropertyType.Type)]
        public Objects Type
        {
            get { return Objects.Culture; }
        }
        
    }

    public class DatePickerRegional
    {
        public string CloseText { get; set; }

        public string PrevText { get; set; }

        public string NextText { get; set; }

        public string CurrentText { get; set; }

        public string WeekHeader { get; set; }

        public string FirstDay { get; set; }

        public string DateFormat { get; set; }

        public bool IsRTL { get; set; }

        public bool ShowMonthAfterYear { get; set; }

        public string YearSuffix { get; set; }

        /// <summary>
        /// No constructor creates these lists, so each stays null until a caller assigns it.
        /// </summary>
        public List<string> MonthNames { get; set; }
        public List<string> MonthNamesShort { get; set; }

        public List<string> DayNames { get; set; }
        public List<string> DayNamesShort { get; set; }
        public List<string> DayNamesMin { get; set; }
    }

    public class Language : MetadataObjectAdapter
    {
        public string Name { get; set; }

        public string Code { get; set; }

        public bool Active { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// The culture is held inside the Language, so loading a language can carry its regional
        /// settings along.
        /// </summary>
        public Culture Culture { get; set; }

        public string Country { get; set; }

        /// <summary>
        /// This override replaces the base getter, which throws, so reading Type on a Language
        /// returns Language.
        /// </summary>
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get
            {
                return Objects.Language;
            }
        }

    }
}
