/*
 * Gathers every kind of result the metadata handler can produce in one object: the metadata list,
 * a JSON action response, file content to download, failed asynchronous jobs and a file-on-ECM
 * flag. Nothing is set on construction, so any member left unassigned stays null, and IsFileOnECM
 * stays false.
 */
using System.Collections.Generic;

using PrireNor.Defs;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.MetadataHandler.Model.ValueObject;

using Prirenor.BusinessEntities.ECM;

namespace PrireNor.Web.Services.Rest.MetadataHandler.Model.Response
{
    /// <summary>
    /// This class contains all the info response from the metadata handler 
    /// </summary>
    public class MetadataResponseInfo : IResponseInfo
    {
        #region Attributes

        /// <summary>
        /// Metadata values
        /// </summary>
        private List<CECMMetadataValue> _ecmMetadata;

        /// <summary>
        /// Action Response
        /// </summary>
        private string _actionResponse;

        /// <summary>
        /// The information about the fileContent
        /// </summary>
        private ECMFileContent _ecmFileContent;

        /// <summary>
        /// The ECM error list
        /// </summary>
        private List<AsyncECMJob> _asyncECMJobs;

        /// <summary>
        /// The IsFileOnECM.
        /// </summary>
        private bool _isFileOnECM;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the ecm metadata list.
        /// </summary>
        public List<CECMMetadataValue> ECMMetadata
        {
            get
            {
                // Fits the list the facade's GetECMMetadata returns, which is empty rather than
                // null when metadata is switched off.
                return _ecmMetadata;
            }
            set
            {
                _ecmMetadata = value;
            }
        }

        /// <summary>
        /// Gets or sets the action response.
        /// </summary>
        public string ActionResponse
        {
            get
            {
                // Fits the JSON string the facade's file operations return.
                return _actionResponse;
            }
            set
            {
                _actionResponse = value;
            }
        }

        /// <summary>
        /// Gets or sets the ecm file content.
        /// </summary>
        public ECMFileContent ECMFileContent
        {
            get
            {
                // Fits what the facade's ViewFile returns: content, disposition method and file
                // name.
                return _ecmFileContent;
            }
            set
            {
                _ecmFileContent = value;
            }
        }

        /// <summary>
        /// Gets or set the ecmError list.
        /// </summary>
        public List<AsyncECMJob> AsyncECMJobs
        {
            get
            {
                // Fits the list the facade's GetFailedScheduledJobs returns.
                return _asyncECMJobs;
            }

            set
            {
                _asyncECMJobs = value;
            }
        }

        /// <summary>
        /// Gets or sets IsFileOnECM
        /// </summary>
        public bool IsFileOnECM
        {
            get
            {
                // Reads false both when never set and when the file is not on the ECM, so the two
                // cases look the same from this member alone.
                return _isFileOnECM;
            }

            set
            {
                _isFileOnECM = value;
            }
        }

        #endregion
    }
}
