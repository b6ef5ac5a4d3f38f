/*
 * Holds the values of one metadata handler request: the base request data built from the HTTP
 * context, credential and locale, plus the action to run, the ECM file details, the client's
 * metadata values and the uploaded bytes. Only the action is set at construction, so the other
 * three stay null until assigned and a reader must only rely on the ones its action needs.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Web;

using PrireNor.Authentication;

using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.MetadataHandler.Controller;
using PrireNor.Web.Services.Rest.MetadataHandler.Model.ValueObject;

namespace PrireNor.Web.Services.Rest.MetadataHandler.Ashx.Model.Request
{
    /// <summary>
    /// This class handle the values needed in the request
    /// </summary>
    public class MetadataMultiactionHandlerRequestInfo : BaseRequestInfo
    {
        #region Attributes

        /// <summary>
        /// The action
        /// </summary>
        private MetadataHandlerActions _action;

        /// <summary>
        /// ECM Metadata Information
        /// </summary>
        private ECMMetadataRequestInfo _ecmMetadataInfo;

        /// <summary>
        /// ECM Metadata values.
        /// </summary>
        private Dictionary<string, object> _ecmMetadataValue;

        /// <summary>
        /// File bytes.
        /// </summary>
        private byte[] _fileBytes;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        /// <remarks>Do not delete the documentation tags, like Remarks, Params, etc., these are used to create a technical documentation.</remarks>
        public MetadataHandlerActions Action
        {
            get { return _action; }
            // The setter lets the action be changed after construction, so the constructor value
            // is not final.
            set { _action = value; }
        }

        /// <summary>
        /// Gets or sets the ecm metadata information.
        /// </summary>
        public ECMMetadataRequestInfo ECMMetadataInfo
        {
            get { return _ecmMetadataInfo; }
            // Carries the file, scope and xpath identifiers that the facade's operations read and
            // also write back into.
            set { _ecmMetadataInfo = value; }
        }

        /// <summary>
        /// Gets or sets the ECM metadata value.
        /// </summary>
        /// <value>The ECM metadata value.</value>
        public Dictionary<string, object> ECMMetadataValue
        {
            get { return _ecmMetadataValue; }
            // Keys are metadata ids; the facade matches them against metadata definitions ignoring
            // case, and keys with no matching definition are dropped.
            set { _ecmMetadataValue = value; }
        }

        /// <summary>
        /// Gets or sets the file bytes.
        /// </summary>
        public byte[] FileBytes
        {
            get { return _fileBytes; }
            // Stored by reference, so later changes to the array passed in are seen here.
            set { _fileBytes = value; }
        }
        #endregion

        #region Lifecycle

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataMultiactionHandlerRequestInfo"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="i18nLocale">The i18n locale.</param>
        /// <param name="action">The action.</param>
        public MetadataMultiactionHandlerRequestInfo(HttpContext context, CCredential credential, CultureInfo i18nLocale, MetadataHandlerActions action)
            : base(context, credential, i18nLocale)
        {
            // Only the action is kept here; context, credential and locale go to the base class,
            // whose constructor runs first.
            this._action = action;
        }
        #endregion

    }
}
