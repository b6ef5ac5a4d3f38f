/*
 * Collects the possible results of a metadata-file operation in one object: metadata values, a
 * text action response, file content for download, scheduled ECM jobs and a flag for whether a
 * file is on ECM. Nothing ties the fields together; a caller sets only the one its action produces
 * and reads that one back.
 */
using System.Collections.Generic;
using Prirenor.BusinessEntities.ECM;
using PrireNor.Defs;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.MetadataHandler.Model.ValueObject;


namespace PrireNor.Web.Services.Rest.MetadataFileHandler.Ashx.Model.Response
{
	public class MetadataFileResponseInfo : IResponseInfo
	{
		private List<CECMMetadataValue> _ecmMetadata;

		public List<CECMMetadataValue> ECMMetadata
		{
			get { return _ecmMetadata; }
			set { _ecmMetadata = value; }
		}

		private string _actionResponse;

		public string ActionResponse
		{
			get { return _actionResponse; }
			set { _actionResponse = value; }
		}

		private ECMFileContent _ecmFileContent;

		public ECMFileContent ECMFileContent
		{
			get { return _ecmFileContent; }
			set { _ecmFileContent = value; }
		}

		private List<AsyncECMJob> _asyncECMJobs;

		public List<AsyncECMJob> AsyncECMJobs
		{
			get { return _asyncECMJobs; }
			set { _asyncECMJobs = value; }
		}

		private bool _isFileOnECM;

		public bool IsFileOnECM
		{
			get { return _isFileOnECM; }
			set { _isFileOnECM = value; }
		}
	}
}
