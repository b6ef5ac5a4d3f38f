using System;
using PrireNor.Defs;
using Prirenor.Metadata.Forms;

namespace PrireNor.Web.Interfaces.Facts.Model
{
    /// <summary>
    /// Class that configures the params used to list entities.
    /// </summary>
    public class ParameterDataCollectionsVO
    {
        /// <summary>
        /// Gets or sets the entity unique id.
        /// </summary>
        /// <value>The entity unique id.</value>
        public Guid EntityGuid { get; set; }

        /// <summary>
        /// Gets or sets the type of the device.
        /// </summary>
        /// <value>The type of the device.</value>
        public string DeviceType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is process data.
        /// </summary>
        /// <value><c>true</c> if this instance is process data; otherwise, <c>false</c>.</value>
        public bool IsProcessData { get; set; }

        /// <summary>
        /// Gets or sets the credential.
        /// </summary>
        /// <value>The credential.</value>
        public ICredential Credential { get; set; }

        /// <summary>
        /// Gets or sets the type of the template.
        /// </summary>
        /// <value>The type of the template.</value>
        public TemplateType TemplateType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to calculate filters.
        /// </summary>
        /// <value><c>true</c> if calculate filers; otherwise, <c>false</c>.</value>
        public bool CalculateFilters { get; set; }

        /// <summary>
        /// Gets or sets the surrogate key.
        /// </summary>
        public int SurrogateKey { get; set; }

        /// <summary>
        /// Gets or sets the xpath.
        /// </summary>
        public string Xpath { get; set; }

        /// <summary>
        /// Gets or sets the filters.
        /// </summary>
        public string Filters { get; set; }

        /// <summary>
        /// Gets or sets the actual page.
        /// </summary>
        public int ActualPage { get; set; }

        /// <summary>
        /// Gets or sets the page size.
        /// </summary>
        public int PageSize { get; set; }
        
        /// <summary>
        /// These four properties are not set by either constructor; they keep their defaults unless
        /// the caller assigns them.
        /// </summary>
        public Guid FinalEnt { get; set; }

        public Guid CollectionId { get; set; }

        public bool DefaultFilterApplied { get; set; }

        public bool IsOData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterDataCollectionsVO"/> class.
        /// </summary>
        public ParameterDataCollectionsVO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterDataCollectionsVO"/> class.
        /// </summary>
        /// <param name="entityGuid">The entity guid.</param>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="isProcessData">if set to <c>true</c> [is process data].</param>
        /// <param name="credential">The credential.</param>
        /// <param name="templateType">Type of the template.</param>
        /// <param name="calculateFilters">if set to <c>true</c> to calculate filers.</param>
        public ParameterDataCollectionsVO(Guid entityGuid, string deviceType, bool isProcessData, ICredential credential, TemplateType templateType, bool calculateFilters)
        {
            // This constructor sets only the first six settings; paging, filters, xpath and
            // surrogate key stay at zero or null, so a page size of zero remains unless set later.
            EntityGuid = entityGuid;
            DeviceType = deviceType;
            IsProcessData = isProcessData;
            Credential = credential;
            TemplateType = templateType;
            CalculateFilters = calculateFilters;
        }
    }
}
