using System;
using System.Xml.Serialization;

namespace PrireNor.Defs.WFES
{
	/// <summary>
	/// CCategoryVO is the one that is in charge of persisting the NCategory.
	/// </summary>
	[XmlRoot("category")]
    public class CCategoryVO : IDisposable
	{
		/// <summary> Category internal identifier. </summary>
		protected int iId;
		/// <summary> Category's name. </summary>
		protected string sName;
		/// <summary> Category's display name. </summary>
		protected string sDisplayName;
		/// <summary> Category's description. </summary>
		protected string sDescription;
		/// <summary> Category's help text. </summary>
		protected string sHelpText;
		/// <summary> Order of display. </summary>
		protected int iDisplayOrder;
		/// <summary> Category's creation date. </summary>
		protected DateTime dtCreationDate;
		/// <summary> Parent's category internal identifier. </summary>
		protected int iParentCategoryId;
		/// <summary> Flag that indicates if this object has been disposed. </summary>
		protected bool disposed = false;
		/// <summary> Flag that indicates if the category is a case or other category when a category is a process could be a publishRule  </summary>
        protected bool isWFClass = false;
		/// <summary> Indicates the Id of the process when the category is a process </summary>
        protected int idWorkFlow;

		/// <summary> Holds the category guid </summary>
		protected Guid? guidCategory; 

        #region AdhocProcesses
        /// <summary>
        /// Like IsWFClass and IdWorkFlow, this has no XmlElement name, so XmlSerializer writes it
        /// under its property name.
        /// </summary>
        protected bool isAdhocProcess;
        #endregion
		/// <summary> The category internal identifier. </summary>
		[XmlElement("categoryId")]
		public virtual int Id
		{
			get { return iId; }
			set { iId = value; }
		}

		/// <summary> The category name. </summary>
		[XmlElement("categoryName")]
		public virtual string Name
		{
			get { return sName; }
			set { sName = value; }
		}

		/// <summary> The category display name. </summary>
		[XmlElement("categoryDisplayName")]
		public virtual string DisplayName
		{
			get { return sDisplayName; }
			set { sDisplayName = value; }
		}

		/// <summary> The category description. </summary>
		[XmlElement("categoryDescription")]
		public virtual string Description
		{
			get { return sDescription; }
			set { sDescription = value; }
		}

		/// <summary> The category help text. </summary>
		[XmlElement("categoryHelpText")]
		public string HelpText
		{
			get {return sHelpText;}
			set{sHelpText = value;}
		}

		/// <summary> The category display order. </summary>
		[XmlElement("categoryDisplayOrder")]
		public virtual int DisplayOrder
		{
			get { return iDisplayOrder; }
			set { iDisplayOrder = value; }
		}

		/// <summary> The category creation date. </summary>
		[XmlElement("categoryCreationDate")]
		public virtual DateTime CreationDate
		{
			get { return dtCreationDate; }
			set { dtCreationDate = value; }
		}

		/// <summary> The parent category internal identifier. </summary>
		[XmlElement("parentCategoryId")]
		public int ParentCategoryId
		{
			get { return iParentCategoryId; }
			set { iParentCategoryId = value; }
		}

		/// <summary> Flag that indicates if the category is a case or other category when a category is a process could be a publishRule  </summary>
        public bool IsWFClass
        {
            get { return isWFClass; }
			set { isWFClass = value; }
        }

        /// <summary> when a category is a process this attribute holds the ID of the process </summary>
		public int IdWorkFlow
		{
			get {return idWorkFlow;}
			set {idWorkFlow = value;}
		}

		/// <summary> Holds the category guid </summary>
		public Guid? GuidCategory
		{
			get { return guidCategory; }
			set { guidCategory = value; }
		}

        #region AdhocProcesses
        /// <summary> when a category is a process this attribute holds whether it is adhoc or not </summary>
        public bool IsAdhocProcess
        {
            get { return isAdhocProcess; }
            set { isAdhocProcess = value; }
        }
        #endregion

		/// <summary>
		/// Class contructor.
		/// </summary>
		public CCategoryVO()
		{
		}

		/// <summary>
		/// The class constructor with parameters.
		/// </summary>
		/// <param name="iId"> The category internal identifier. </param>
		/// <param name="sName"> The category's name. </param>
		/// <param name="sDisplayName"> The category's display name. </param>
		/// <param name="sDescription"> The category's description. </param>
		/// <param name="sHelpText"> The category's help text. </param>
		/// <param name="dtCreationDate"> The category's creation date. </param>
		/// <param name="iDisplayOrder"> The category's display order. </param>
		/// <param name="iParentCategoryId"> The parent category internal identifier. </param>
		public CCategoryVO(int iId, string sName, string sDisplayName, string sDescription, string sHelpText, int iDisplayOrder, DateTime dtCreationDate, int iParentCategoryId)
		{
			// isWFClass, idWorkFlow, guidCategory and isAdhocProcess are not set here. They stay
			// false, 0, null and false until assigned.
			this.iId = iId;
			this.sName = sName;
			this.sDisplayName = sDisplayName;
			this.sDescription = sDescription;
			this.sHelpText = sHelpText;
			this.iDisplayOrder = iDisplayOrder;
			this.dtCreationDate = dtCreationDate;
			this.iParentCategoryId = iParentCategoryId;
		}

		/// <summary>
		/// Disposes this object.
		/// </summary>
		public virtual void Dispose()
		{
			// Only marks the object disposed and suppresses finalization. Calling it again has no
			// effect.
			if(!disposed)
			{
				// turn of the flag
				this.disposed = true;
				System.GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Finalizer calls the same Dispose, which the flag keeps idempotent.
		/// </summary>
		~CCategoryVO()
		{
			Dispose();
		}
	}
}
