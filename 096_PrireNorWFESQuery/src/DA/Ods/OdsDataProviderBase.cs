/*
 * Abstract root of the ODS providers: subclasses supply ConnectionString and ProviderType, and the
 * public getters expose them through IOdsDataProviderBase.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.DA.Ods
{
    internal abstract class OdsDataProviderBase : IOdsDataProviderBase
    {
        internal abstract string ConnectionString { get; set; }

        internal abstract EProviderType ProviderType { get; set; }

        internal CConfiguration DefaultConfiguration { get; set; }

        /// <summary>
        /// Sets DefaultConfiguration before any subclass constructor body runs, so subclasses can
        /// rely on it.
        /// </summary>
        protected OdsDataProviderBase(CConfiguration configuration)
        {
            DefaultConfiguration = configuration;
        }

        /// <summary>
        /// Both virtual methods throw unless a subclass overrides them.
        /// </summary>
        public virtual IDataProvider GetOdsDataProvider()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public virtual CConfiguration GetCConfiguration()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public string GetConnectionString()
        {
            return this.ConnectionString;
        }

        public EProviderType GetProviderType()
        {
            return this.ProviderType;
        }
    }
}
