using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.WorkPortal
{
	/// <summary>
	/// This is the implementation of the entity Theme (BAWPTheme, ).
	/// </summary>
    [Table("BAWPTheme", TableContentType.Metadata)]
    public abstract class Theme
    {	
		#region Calculated properties

		/// <summary>
		/// Gets or sets the idTheme of this entity.
		/// </summary>
		[Column("idTheme", CanBeNull=false)]
		[TypeColumn("Id")]
        public abstract int idTheme
		{
			// Key column. FileTheme rows refer back to it through their idTheme column, and they
			// are gathered in FileThemeList as composition parts.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the themeName of this entity.
		/// </summary>
		[Column("themeName", CanBeNull=false)]
		[TypeColumn("Name")]
        public abstract string themeName
		{
			// The column is required and tagged as the Name type.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the defaultTheme of this entity.
		/// </summary>
		[Column("defaultTheme", CanBeNull=false)]
        public abstract bool defaultTheme
		{
			// This is a plain bool on a required column, so every row holds an explicit true or
			// false. The other flags in this class are nullable.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the themeMainColor of this entity.
		/// </summary>
		[Column("themeMainColor")]
        public abstract string themeMainColor
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the assistantId of this entity.
		/// </summary>
		[Column("assistantId")]
        public abstract bool? assistantId
		{
			// The column is typed bool?, so it holds true, false or null, and null must be handled
			// apart from false.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the assistantColor of this entity.
		/// </summary>
		[Column("assistantColor")]
        public abstract string assistantColor
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the displayLabels of this entity.
		/// </summary>
		[Column("displayLabels")]
        public abstract bool? displayLabels
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the useMessageBox of this entity.
		/// </summary>
		[Column("useMessageBox")]
        public abstract bool? useMessageBox
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the errorColor of this entity.
		/// </summary>
		[Column("errorColor")]
        public abstract string errorColor
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the guidBAWPTheme of this entity.
		/// </summary>
		[Column("guidBAWPTheme", CanBeNull=false)]
		[TypeColumn("Guid")]
        public abstract Guid guidBAWPTheme
		{
			// A required Guid that is tagged as the Guid type column.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the dplyBAWPTheme of this entity.
		/// </summary>
		[Column("dplyBAWPTheme", CanBeNull=false)]
        public abstract int dplyBAWPTheme
		{
			// A required integer, so it always has a value and is never null.
			get;
			set;
		}

        /// <summary>
        /// Gets or sets the FileThemeList of this entity.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idTheme")]
        public abstract List<FileTheme> FileThemeList { get; set; }
		#endregion Calculated properties
	}
}
