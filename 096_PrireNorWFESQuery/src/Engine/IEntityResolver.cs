using PrireNor.Web.Interfaces.QueryEngine.Model;
using Prirenor.DA;
using System.Collections.Generic;

namespace PrireNor.WFES.Query.Engine
{
	internal interface IEntityResolver
	{
        void Reset();
        /// <summary>
        /// Gets the entity that this resolver is currently watching
        /// </summary>
        PrireNor.EntityManager.CEntity Entity { get; }

        /// <summary>
        /// Returns an EItemType, which is None for an item that is not recognised.
        /// </summary>
        EItemType GetItemType(string xpathItem);

        /// <summary>
        /// Changes the current entity to another related by the xpath item provided. 
        /// You can only specify one item per call, so this call should be executed as many times as needed to 
        /// get to the desired entity. This method also adds this relation to the metadata.
        /// Does nothing if the xpathItem is the primary key editing xpath.
        /// </summary>
        /// <param name="xpathItem">One of the related entities relations</param>
		void MoveToEntity(string xpathItem);

        /// <summary>
        /// Returns the metadata for the specified attribute. It only works for serializable attributes.
        /// </summary>
        /// <param name="attribName">The attribute to retrieve metadata from</param>
        /// <returns>The metadata for the specified attribute or null if the attribute is not serializable</returns>
		AttributeMetadata GetAttributeMetadata(string attribName);

        EntityMetadata GetEntityMetadata();

		/// <summary>
		/// Each of these returns relation metadata for one xpath item, by relation kind.
		/// </summary>
		RelationMetadata GetRelationMetadata(string xpathItem);
		RelationMetadata GetFact1xNMetadata(string xpathItem);
		RelationMetadata GetFactNxMMetadata(string xpathItem);
        PrimaryKeyMetadata GetEntityBusinessKeyMetadata();
        BusinessKeyInfo GetEntityBusinessKey(long surrogateKey);
        List<BusinessKeyData> GetPrimaryKeyFromSurrogateKeyValues(int idEntity, object[] values);
        bool IsVirtualizatedRoot();
        IDatabaseConstants DatabaseProperties { get; }
        string GetDisabledFilter();
        IQueryRunner GetQueryRunner();
        void PostProcessResults(QueryResult results, List<QueryMDParameter> parameters);
        EEntityDestinationType GetEntityDestinationType();
    }
}
