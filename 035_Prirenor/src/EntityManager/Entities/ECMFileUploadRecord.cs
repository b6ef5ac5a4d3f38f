/*
 * Extends the file upload record with ECM-side state: the ECM document id and status, metadata
 * with its XPath context, the checkout workitem and the edition state. The status and the async
 * flag are fetched lazily from the content manager facade, found through the service locator, and
 * then kept in fields. The name-based property accessors send the ECM property names to these
 * members and pass any other name on to FileUploadRecord.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection;
using PrireNor.ContentManager;
using PrireNor.Defs;
using PrireNor.PAL;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.Entities
{
	/// <summary>
	/// A specific upload record intended to be used with objects provided by the ECM module into the core.
	/// </summary>
	public class ECMFileUploadRecord : FileUploadRecord
	{
		public int IdCase { get; set; }

		private string ecmId;
		
		/// <summary>
		/// NotInECM doubles as 'not yet resolved': getEcmStatus asks the facade while the status is
		/// still this value.
		/// </summary>
		private CECMStatus.ECMStatus ecmStatus = CECMStatus.ECMStatus.NotInECM;

		private bool metadataModified;

		private long? _idCheckoutWorkitem;

		private string metadataXPathContext;

		private Dictionary<string, ECMFileUploadMetadata> metadata;

		private CECMEditionState.ECMEditionState edited;

		/// <summary>
		/// Null means not yet asked. IsAsyncEnabled fills it on the first call and reuses it
		/// afterwards.
		/// </summary>
		private bool? isAsyncEnabled;

		public ECMFileUploadRecord() { }

		public override string getEntityName()
		{
			return "ECMFileUploadRecord";
		}

		public override string getClassName()
		{
			return "PrireNor.EntityManager.Entities.ECMFileUploadRecord";
		}

		public string getEcmId()
		{
			return ecmId;
		}
		
		public void setEcmId(string ecmId) 
		{
			this.ecmId = ecmId;
		}
		
		public CECMStatus.ECMStatus getEcmStatus()
		{
			// The facade is queried only when an ECM id exists. If it returns NotInECM again, the
			// next call queries it again.
			if(ecmStatus == CECMStatus.ECMStatus.NotInECM && getEcmId() != null) 
			{
				// A missing content type is sent as Guid.Empty through GetValueOrDefault.
				ecmStatus = ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service.GetFileStatus(getIdContentType().GetValueOrDefault(), getEcmId());
			}
			return ecmStatus;
		}
		
		public bool IsAsyncEnabled()
		{
			// The flag is looked up by content type once and then cached, even if the content type
			// changes later.
			if (isAsyncEnabled == null)
			{
				isAsyncEnabled = ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service.GetIsAsyncParamByAttribute(getIdContentType().GetValueOrDefault());
			}
			return isAsyncEnabled.Value;
		}

		public void setEcmStatus(CECMStatus.ECMStatus ecmStatus) 
		{
			this.ecmStatus = ecmStatus;
		}
		
		public bool isMetadataModified() 
		{
			return metadataModified;
		}

		public void setMetadataModified(bool metadataModified)
		{
			this.metadataModified = metadataModified;
		}
		
		public long? getIdCheckoutWorkitem()
		{
			return _idCheckoutWorkitem;
		}

		public void setIdCheckoutWorkitem(long? idCheckoutWorkitem)
		{
			this._idCheckoutWorkitem = idCheckoutWorkitem;
		}
		
		public string getMetadataXPathContext()
		{
			return metadataXPathContext;
		}

		public void setMetadataXPathContext(string metadataXPathContext)
		{
			this.metadataXPathContext = metadataXPathContext;
		}

		public Dictionary<string, ECMFileUploadMetadata> getMetadata()
		{
			return metadata;
		}

		public void setMetadata(Dictionary<string, ECMFileUploadMetadata> metadata)
		{
			this.metadata = metadata;
		}

		public CECMEditionState.ECMEditionState getEdited()
		{
			return edited;
		}

		public void setEdited(CECMEditionState.ECMEditionState edited)
		{
			this.edited = edited;
		}
		
		protected override object GetPropertyValueByName(string propertyName)
		{
			// Names are lower-cased, so matching ignores case. Unknown names go to the base
			// record's lookup.
			switch (propertyName.ToLower())
			{
				case "id":
					return getId();
				case "idattrib":
					return getIdAttrib();
				case "idcontenttype":
					return getIdContentType();
				case "data":
					return getData();
				case "filename":
					return getFileName();
				case "parententity":
					return getParentEntity();
				case "ecmstatus":
					return getEcmStatus();
				case "metadataxpathcontext":
					return getMetadataXPathContext();
				case "metadatamodified":
					return isMetadataModified();
				case "metadata":
					return getMetadata();
				case "idcheckoutworkitem":
					return getIdCheckoutWorkitem();
				case "edited":
					return getEdited();
			}
			return base.GetPropertyValueByName(propertyName);
		}
		
		public override void SetPropertyValue(string propertyName, object newValue)
		{
			bool metadataModified;
			switch (propertyName.ToLower())
			{
				case "id":
					setId(Convert.ToInt64(newValue));
					return;
				case "idattrib":
					setIdAttrib((int)newValue);
					return;
				case "idcontenttype":
					setIdContentType((Guid)newValue);
					return;
				case "data":
					setData((sbyte[])newValue);
					return;
				case "filename":
					setFileName((string)newValue);
					return;
				case "parententity":
					setParentEntity((IBaseEntity)newValue);
					return;
				case "ecmstatus":
					// Enum.Parse works on the value's text, so an enum value, its name or its
					// numeric string are all accepted.
					setEcmStatus((CECMStatus.ECMStatus)Enum.Parse(typeof(CECMStatus.ECMStatus), newValue.ToString()));
					return;
				case "metadataxpathcontext":
					setMetadataXPathContext((string)newValue);
					return;
				case "metadatamodified":
					// A null value is treated as false. Any other value must be a boxed bool.
					metadataModified = newValue != null && (bool)newValue;
					setMetadataModified(metadataModified);
					return;
				case "metadata":
					setMetadata((Dictionary<string, ECMFileUploadMetadata>)newValue);
					return;
				case "idcheckoutworkitem":
					// Needs a boxed long or null. A boxed int would fail this unboxing cast.
					setIdCheckoutWorkitem((long?)newValue);
					return;
				case "edited":
					setEdited((CECMEditionState.ECMEditionState)newValue);
                    return;
			}
			base.SetPropertyValue(propertyName, newValue);
		}
		
		public override string GetPropertyTypeString(string propertyName)
		{
			// Only the ECM-specific names are answered here. The base FileUploadRecord covers id,
			// idattrib, idcontenttype, parententity, filename and data, and throws "Invalid
			// property name" for anything else.
			switch (propertyName.ToLower())
			{
				case "ecmstatus":
					return "PrireNor.Defs.CECMStatus+ECMStatus";
				case "metadatamodified":
					return "System.Boolean";
				case "metadata":
					return "System.Collections.Generic.Dictionary`2[System.String,PrireNor.ContentManager.ECMFileUploadMetadata]";
				case "metadataxpathcontext":
					return "System.String";
				case "idcheckoutworkitem":
					return "System.Int64";
				case "edited":
					return "PrireNor.Defs.CECMEditionState+ECMEditionState";
			}
			return base.GetPropertyTypeString(propertyName);
		}
	}
}
