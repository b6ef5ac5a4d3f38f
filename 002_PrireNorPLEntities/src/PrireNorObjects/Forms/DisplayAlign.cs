using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{
    /// <summary>
    /// Possible values to align form elements 
    /// </summary>
	public enum DisplayAlign
	{
		/// <summary>
		/// Default is 1, not 0, so default(DisplayAlign) is not Default.
		/// </summary>
		Default = 1, // Default align
        Left = 2,
        Center = 3,
        Right = 4,
        Justify = 5
	} // End DisplayAlign Enum Class
} // End namespace PrireNor.PL.Entities.PrireNorObjects.Forms
