using System.ServiceModel;

namespace PrireNor.Web.Services
{
    /// <summary>
    /// WCF contract that reads and saves entities and case data, exchanged as XML or JSON strings.
    /// </summary>
    [ServiceContract]
    public interface ISecureEntityManagerSOA
    {        
        #region Methods

        /// <summary>
        /// Lee los datos de una entidad a partir de la llave y los retorna como un String representando la entidad en un XML.
        /// </summary>
        /// <param name="entitiesInfo">Informaci&oacute;n de las entidades a retornar</param>
        /// <returns>Entidad en forma de serie en formato XML</returns>
        [OperationContract]
        string getEntitiesAsString(string entitiesInfo);

        /// <summary>
        /// Lee los datos de una entidad a partir de la llave y los retorna como un String representando la entidad en un XML que debe cumplir un schema
        /// </summary>
        /// <param name="entitiesInfo">Informaci&oacute;n de las entidades a retornar</param>
        /// <returns>Entidad en forma de serie en formato XML que cumple un schema espec&iacute;fico</returns>
        [OperationContract]
        string getEntitiesUsingSchemaAsString(string entitiesInfo, string schema);

        /// <summary>
        /// Graba una entidad
        /// </summary>
        /// <param name="entityInfo">Informaci&oacute;n de la entidad</param>
        /// <returns>Llave incremental de la entidad, instancia de la entidad en formato XML</returns>
        [OperationContract]
        string saveEntityAsString(string entityInfo);

		/// <summary>
		/// Saves an entity sent as a base64 string of gzip-compressed content.
		/// </summary>
		[OperationContract]
		string saveEntityAsBase64GZip(string base64GzippedFile);

        /// <summary>
        /// permite consultar un schema de una entidad XSD
        /// </summary>
        /// <param name="entityName"></param>
        /// <returns></returns>
        [OperationContract]
        string getEntitySchemaStr(string entityName);

        //INICIO REPORTING
        //WCF REPORTING web service

        /// <summary>
        /// LLama al metodo de getCaseDataUsing Schema con lite true
        /// </summary>
        /// <param name="idCase">case id to be exported</param>
        /// <param name="sxsd">XSD Schema for the case</param>
        /// <returns></returns>
        [OperationContract]
        string getCaseDataUsingSchemaLiteAsString(int idCase, string sxsd);

        //FIN REPORTING
		/// <summary>
		/// Obtains information about a case using a Schema
		/// </summary>
		/// <param name="idCase">Case identifier. Required</param>
		/// <param name="idWorkItem">WorkItem Identifier. This parameter could be N</param>
		/// <param name="sxsd">XML Schema</param>
		/// <returns>XML Serialized DataSet with case information</returns>
		[OperationContract]
		string getCaseDataUsingSchemaAsString(string idCase, string idWorkItem, string sxsd);

        /// <SUMMARY>
        /// Obtiene un caso  con sus atributos y atributos de workitem de la actividad especificada usando xPath
        /// </SUMMARY>
        /// <param name="sXml"> Xml pricipal para obtener que contiene idcase, xpaths a consultar y filtros de actividades ademas de otros parametros importantes</param>
        /// <returns></returns>
        [OperationContract]
        string getCaseDataUsingXPathsAsString(string sXml);

		/// <summary>
		/// Saving entity api
		/// </summary>
		/// <param name="oEntityKey">Entity key</param>
		/// <param name="entityInfo">information (json)</param>
		/// <returns>Json Serialize</returns>
        [OperationContract]
        string saveEntityWithKeyAsString(object oEntityKey, string entityInfo);

		/// <summary>
		/// Create a new user with its attributes in Entity
		/// </summary>
		/// <param name="request">Request in JSON Object</param>
		/// <returns>Return the created user information or new errors</returns>
		[OperationContract]
		string CreateUserAsString(string request);

        #endregion

    }
}
