namespace Prirenor.MD.Services.Forms.AutoGenerate.Model
{
    /// <summary>
    /// Defines the allowed object types for permissions on metadata objects
    /// </summary>
    public enum eMetadataType
    {
        /// <summary>
        /// These numbers are fixed type codes, not a running sequence. A member must keep its
        /// number when others are added.
        /// </summary>
        APPLICATION = 42,
        AREA = 43,
        ATTRIB = 44,
        FACT = 51,
        FORM = 52,
        FUNCTIONALAREA = 53,
        LOCATION = 58,
        ORGPOSITION = 61,
        ROLE = 67,
        SKILL = 69,
        /// <summary>
        /// Deliberately set far from the other codes.
        /// </summary>
        USERPROPERTY = 153
    }
}
