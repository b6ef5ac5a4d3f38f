/*
 * Holds the inputs for one metadata-file request: the action given to the constructor, plus the
 * ECM target description, the metadata values keyed by id and the uploaded file bytes, which are
 * filled in after construction. Each is a plain settable property, so any of them keeps its
 * default until a caller assigns it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using PrireNor.Authentication;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.MetadataFileHandler.Ashx.Controller;
using PrireNor.Web.Services.Rest.MetadataHandler.Model.ValueObject;

namespace PrireNor.Web.Services.Rest.MetadataFileHandler.Ashx.Model.Request
{
	public class MetadataFileHandlerRequestInfo : BaseRequestInfo
	{
		private MetadataFileHandlerActions _action;

		public MetadataFileHandlerActions Action
		{
			get { return _action; }
			set { _action = value; }
		}

		private ECMMetadataRequestInfo _ecmMetadataInfo;

		public ECMMetadataRequestInfo ECMMetadataInfo
		{
			get { return _ecmMetadataInfo; }
			set { _ecmMetadataInfo = value; }
		}

		private Dictionary<string, object> _ecmMetadataValue;

		public Dictionary<string, object> ECMMetadataValue
		{
			get { return _ecmMetadataValue; }
			set { _ecmMetadataValue = value; }
		}

		private byte[] _fileBytes;

		public byte[] FileBytes
		{
			get { return _fileBytes; }
			set { _fileBytes = value; }
		}

		public MetadataFileHandlerRequestInfo(HttpContext context,
											   CCredential credential, CultureInfo i18nLocale, MetadataFileHandlerActions action)
			: base(context, credential, i18nLocale)
		{
			_action = action;
		}
	}
}
