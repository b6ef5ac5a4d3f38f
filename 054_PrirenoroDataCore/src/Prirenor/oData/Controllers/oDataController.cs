using System.Reflection;
using System.Web.Http;
using Prirenor.oData.Core.Metadata;
using System;

namespace Prirenor.oData.Controllers
{
    public abstract class oDataController : oDataBaseController
    {
        private Lazy<MetadataModel> _model;
        private Lazy<string> _oDataPrefix;

        /* Constructor */
        public oDataController() : base()
        {
            // The prefix and model are built lazily on first use and then reused for this
            // instance; the URL argument is ignored.
            _oDataPrefix = new Lazy<string>(() => (((RoutePrefixAttribute)GetType().GetCustomAttribute(typeof(RoutePrefixAttribute))).Prefix));
            _model = new Lazy<MetadataModel>(() => _metadataManager.ProcessModel(ODataPrefix, MetadataDescriptor));
        }


        /* returns the metadata description from the derived class */
        protected abstract string MetadataDescriptor { get; }

        /* calculates the prefix of the model */
        internal string ODataPrefix => _oDataPrefix.Value;

        /* calculates the metadata information of the class */
        internal MetadataModel Model => _model.Value;

        /* get the metadata model */
        internal override MetadataModel GetModel(string url = null)
        {
            return this.Model;
        }

        /* gets the odata prefix from the attribute specified at the controller */
        internal override string GetPrefix(string url = null)
        {
            return this.ODataPrefix;
        }

    }
}
