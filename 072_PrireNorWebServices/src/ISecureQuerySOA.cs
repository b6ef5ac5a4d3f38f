using System.ServiceModel;
using System.Xml;

namespace PrireNor.Web.Services
{
    /// <summary>
    /// WCF contract for case and entity queries. Each query has an XmlDocument form and a string
    /// form.
    /// </summary>
    [ServiceContract]
    public interface ISecureQuerySOA
    {
        #region Methods

        /// <summary>
        /// Ejecuta una consulta de casos y retorna un XML con el resultado del query
        /// </summary>
        /// <param name="xml">XML que incluye la informaci&oacute;n necesaria para ejecutar el query de casos</param>
        /// <returns>XML Con el resultado del query de casos</returns>
        [OperationContract]
        XmlDocument QueryCases(XmlDocument xml);

         /// <summary>
        /// Este metodo recibe un xml con los parametros necesarios para obtener la informacion 
        /// de un proceso segun los oara al que se ha sido asignada 
        /// </summary>
        /// <param name="xml">informacion del proceso a consultar</param>
        /// <returns></returns>
		[OperationContract]
        XmlDocument QueryEntities(XmlDocument xml);

        /// <summary>
        ///  Ejecuta una consulta de casos y retorna un XML con serie con el resultado del query
        /// </summary>
        /// <param name="sxml">XML que incluye la informaci&oacute;n necesaria para ejecutar el query de casos en formato de serie XML</param>
        /// <returns>XML en forma de serie con el resultado del query de casos</returns>
        [OperationContract]
        string QueryCasesAsString(string sxml);

         /// <summary>
        /// Permite consultar la informacion de un  proceso xpara un usuario espeficio bas√°ndose en los criterios 
        /// enviados en le xml
        /// </summary>
        /// <param name="sxml">Parametros necesarios para consultar la informacion del proceso</param>
        /// <returns>Un xmlstring con la informacion de la consulta</returns>
		[OperationContract]
        string QueryEntitiesAsString(string sxml);

        #endregion
    }

   
}
