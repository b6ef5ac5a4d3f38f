/*
 * Describes a tag delimited by an opening and a closing string. The constructor accepts only
 * TagTypes.Default or DelimitedBracket and throws ArgumentException otherwise; OpenTag and
 * CloseTag remain settable afterward.
 */
using System;


namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    public class OpenCloseTagType : ITagType
    {
        public string OpenTag { get; set; }

        public string CloseTag { get; set; }

        public const string DEFAULT_OPEN_TAG = "[";
        public const string DEFAULT_CLOSE_TAG = "]";

        public OpenCloseTagType(TagTypes DelimitedType)
        {
            // Only Default and DelimitedBracket are accepted.
            if (DelimitedType != TagTypes.Default && DelimitedType != TagTypes.DelimitedBracket)
                throw new ArgumentException("Parameter must be a delimited tag type", "DelimitedType");

            // Both branches assign the same pair, [ and ], so the chosen type shows only in
            // TagType.
            if (DelimitedType == TagTypes.DelimitedBracket)
            {
                this.OpenTag = DEFAULT_OPEN_TAG;
                this.CloseTag = DEFAULT_CLOSE_TAG;
            }
            else
            {
                this.OpenTag = DEFAULT_OPEN_TAG;
                this.CloseTag = DEFAULT_CLOSE_TAG;
            }

            this.TagType = DelimitedType;
        }

        #region ITagType Implementation

        public TagTypes TagType { get; set; }

        #endregion
    }
}
