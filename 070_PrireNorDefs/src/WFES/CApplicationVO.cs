using System;
using System.Xml.Serialization;

namespace PrireNor.Defs.WFES
{
	/// <summary>
	/// Application Collection Class : Used by the IWorkflowEngineSOAP interface.
	/// </summary>
	[XmlRoot("application")]
	public class CApplicationVO : IDisposable
	{
		/// <summary> Application internal identifier. </summary>
		protected int iId;
		/// <summary>
		/// Guid, CreationDate and the enum are value types. A default-constructed instance
		/// serializes Guid.Empty and DateTime.MinValue rather than omitting them.
		/// </summary>
		protected System.Guid guid;
		/// <summary> Application name. </summary>
		protected string sName;
		/// <summary> Application display name. </summary>
		protected string sDisplayName;
		/// <summary> Creation date. </summary>
		protected DateTime dtCreationDate;
		/// <summary> Case's principle of aplication allocation, for example assing to organization </summary>
		protected PrireNor.Defs.EAllocationPrinciple allocationPrinciple;
		/// <summary> Organization identifier </summary>
		protected int iOrganizationId;
		/// <summary> Flag that indicates if this object has been disposed. </summary>
		protected bool disposed = false;

		/// <summary> The application internal identifier. </summary>
		[XmlElement("applicationId")]
		public virtual int Id
		{
			get { return iId; }
			set { iId = value; }
		}

		/// <summary> The application internal identifier. </summary>
		[XmlElement("guidApplication")]
		public virtual System.Guid Guid
		{
			get { return guid; }
			set { guid = value; }
		}

		/// <summary> The application name. </summary>
		[XmlElement("applicationName")]
		public virtual string Name
		{
			get { return sName; }
			set { sName = value; }
		}

		/// <summary> The application display name. </summary>
		[XmlElement("applicationDisplayName")]
		public virtual string DisplayName
		{
			get { return sDisplayName; }
			set { sDisplayName = value; }
		}

		/// <summary> The application creation date. </summary>
		[XmlElement("applicationCreationDate")]
		public virtual DateTime CreationDate
		{
			get { return dtCreationDate; }
			set { dtCreationDate = value; }
		}

		/// <summary> Aplication allocation principle </summary>
		[XmlElement("applicationAllocationPrinciple")]
		public virtual global::PrireNor.Defs.EAllocationPrinciple AllocationPrinciple
		{
			get { return allocationPrinciple; }
			set { allocationPrinciple = value; }
		}

		/// <summary> Organization that owns the application, in case that the allocation method is by organization. </summary>
		[XmlElement("applicationOrganizationId")]
		public virtual int OrganizationId
		{
			get { return iOrganizationId; }
			set { iOrganizationId = value; }
		}

		/// <summary> Class contructor. </summary>
		public CApplicationVO()
		{
		}

		/// <summary> The class constructor with parameters. </summary>
		/// <param name="iId"> The application internal identifier. </param>
		/// <param name="sName"> The application name. </param>
		/// <param name="dtCreationDate"> The application creation date. </param>
		/// <param name="sDisplayName"> The application display name </param>
		/// <param name="allocationPrinciple">Case's principle of aplication allocation, for example assing to organization </param>
		/// <param name="iOrganizationId">Organization identifier </param>
		public CApplicationVO(int iId, string sName, string sDisplayName, DateTime dtCreationDate, int iOrganizationId, EAllocationPrinciple allocationPrinciple, System.Guid guid)
		{
			// Parameter order differs from field order: organization id comes before allocation
			// principle, and the guid is last. Passing arguments by position in another order
			// swaps values silently when the types match.
			this.iId = iId;
			this.guid = guid;
			this.sName = sName;
			this.sDisplayName = sDisplayName;
			this.dtCreationDate = dtCreationDate;
			this.iOrganizationId = iOrganizationId;
			this.allocationPrinciple = allocationPrinciple;
		}

		/// <summary> Disposes this object. </summary>
		public virtual void Dispose()
		{
			// Holds no unmanaged resources. Dispose only sets the flag and stops the finalizer,
			// and repeated calls do nothing.
			if (!disposed)
			{
				// turn of the flag
				this.disposed = true;
				System.GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Finalizer routes to the same Dispose. The disposed flag keeps it from running twice.
		/// </summary>
		~CApplicationVO()
		{
			Dispose();
		}
	}
}
