/*
 * Builds an ECMFileContext from two sources: an in-memory ECMFileUploadRecord, whose parent entity
 * supplies the entity id and name, or a BAFileUpload row, where both have to be looked up in the
 * database from the attribute id through the ENTITY and ATTRIB tables.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;

namespace PrireNor.EntityManager.Entities
{
	/// <summary>
	/// Provides methods to generate an ECMFileContext instance from Entity Manager objects  
	/// </summary>
	public class ECMFileContextAssembler
	{
		public ECMFileContextAssembler() {}
		
		public static ECMFileContext getECMFileContext(ECMFileUploadRecord record)
		{
			// The record must have a parent entity, because its id, entity id and name all feed
			// the context.
			var entity = record.getParentEntity();
			return new ECMFileContext(record.getId(), entity.getIdEnt(), entity.getId(), record.getIdAttrib(), record.getIdContentType(), entity.getEntityName());
		}
		
		public static ECMFileContext getECMFileContext(DA.BAFileUpload baFileUpload) 
		{
			// Each of these lookups runs its own scalar query. The nullable ids are read with
			// .Value, so a missing attribute, file or parent id throws InvalidOperationException.
			int entId = getEntityIdFromIdAttrib(baFileUpload.getIdAttrib().Value);
			string entityName = getEntityNameFromIdAttrib(baFileUpload.getIdAttrib().Value);
			return new ECMFileContext(baFileUpload.getIdFileUpload().Value, entId, baFileUpload.getIdParent().Value, baFileUpload.getIdAttrib().Value, baFileUpload.getIdContentType(), entityName);
		}
		
		private static int getEntityIdFromIdAttrib(int idAttrib)
		{
			// A new data provider is created for each call, and the attribute id is bound to the
			// positional '?' placeholder.
			IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			string query = "SELECT ENTITY.idEnt FROM ENTITY INNER JOIN ATTRIB ON ENTITY.IDENT = ATTRIB.IDENT WHERE ATTRIB.IDATTRIB = ?";
			dataProvider.AddParameter("IDATTRIB", EDataType.Int, 4, idAttrib);
			// The scalar result is parsed through its text, so an attribute that matches no entity
			// fails here.
			return int.Parse(dataProvider.RunQueryScalar(query).ToString());
		}

		private static string getEntityNameFromIdAttrib(int idAttrib)
		{
			IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			string query = "SELECT ENTITY.entName FROM ENTITY INNER JOIN ATTRIB ON ENTITY.IDENT = ATTRIB.IDENT WHERE ATTRIB.IDATTRIB = ?";
			dataProvider.AddParameter("IDATTRIB", EDataType.Int, 4, idAttrib);
			return dataProvider.RunQueryScalar(query).ToString();
		}
	}
}
