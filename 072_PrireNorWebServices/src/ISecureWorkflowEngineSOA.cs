using System.ServiceModel;

namespace PrireNor.Web.Services
{
   /// <summary>
   /// Wcf Reference for Secure SOA services
   /// </summary>
    [ServiceContract]
    public interface ISecureWorkflowEngineSOA
    {
        #region Methods

        /// <summary>
        /// Esta funci&oacute;n recibe una serie en formato XML con las instrucciones necesarias para crear las instancias de los procesos en le motor de bpm
        /// </summary>
        /// <param name="xml">Serie en formato XML con las instrucciones necesarias para crear las instancias de los procesos en le motor de bpm</param>
        /// <returns>Serie en formato XML resultado de la ejecuci&oacute;n de la colecci&oacute;n de casos creados</returns>
        [OperationContract]
        string createCasesAsString(string xml);

        /// <summary>
        /// Permite realizar una actividad determinada, avanzando el flujo y cambiando su estado de esta actividad y del proceso de acuerdo a su co-regla o su 
        /// ruta determinada
        /// </summary>
        /// <param name="activityInfo">XML String en formato serie con los datos necesarios para realizar la actividad</param>
        /// <returns>XmlString con el resultado de la operaci&oacute;n</returns>
        [OperationContract]
        string performActivityAsString(string activityInfo);

        /// <summary>
        /// Este metodo permite realizar un evento especifico en proceso, actividad o subproceso
        /// </summary>
        /// <param name="eventInfo">Serie en formato XML con los par&aacute;metros necesarios para lanzar el evento</param>
        /// <returns>Serie en formato XML con la respuesta de la ejecuci&oacute;n del evento</returns>
        [OperationContract]
        string setEventAsString(string eventInfo);

        /// <summary>
        /// Retorna en formato serie una coleccion de casos de acuerdo a los filtros que se le pasen
        /// </summary>
        /// <param name="caseFilters">Informacion sobre los filtros de busqueda de los casos</param>
        /// <returns>XmlString con la lista de los casos buscados</returns>
        [OperationContract]
        string getCasesAsString(string caseFilters);

        /// <summary>
        /// Retorna le serie en formato XML con la actividad a guardar
        /// </summary>
        /// <param name="activityInfo">Serie en formato XML con la actividad a guardar</param>
        /// <returns>Serie en formato XML resultado de la ejecuci&oacute;n.<br></br>
        /// El resultado de la ejecuci&oacute;n incluye informaci&oacute;n como la grilla de la actividad de acuerdo al idCase y el objeto Json de dados actualizados</returns>
        [OperationContract]
        string saveActivityAsString(string activityInfo);

        /// <summary>
        /// Retorna en formato serie un conjunto de actividades extraidas de la base de datos de acuerdo a los parametros enviados en le msg activityFilters
        /// </summary>
        /// <param name="activityFilters">Informacion sobre los filtros de busqueda de la actividad en formato serie</param>
        /// <returns>XmlString con la lista de las actividades buscadas</returns>
        [OperationContract]
        string getActivitiesAsString(string activityFilters);

        /// <summary>
        /// Suspende los casos especificados en el parametro msg "cases" en formato xml
        /// </summary>
        /// <param name="cases">Serie XML en formato string con la informacion de los casos a suspender</param>
        /// <returns>El resultado de la operacion</returns>
        [OperationContract]
        string suspendCasesAsString(string cases);

        /// <summary>
        ///Reanuda los casos especificados en el parametro msg "cases" en formato xml
        /// </summary>
        /// <param name="cases">S serie XML en formato string con la infformaci&oacute;n delos casos a ser reanudados</param>
        /// <returns>El resultado de la operacion</returns>
        [OperationContract]
        string resumeCasesAsString(string cases);

        /// <summary>
        /// Permite obtener las actividades cerradas de un caso en particular
        /// </summary>
        /// <param name="caseInfo">Serie en formato XML que incluye la informaci&oacute;n de la actividad a consultar</param>
        /// <returns>Serie en formato XML que incluye las actividades realizadas del caso</returns>
        [OperationContract]
        string getClosedActivitiesAsString(string caseInfo);

        /// <summary>
        /// Permite obtenter la lista de los eventos que se pueden realizar a una actividad en particular
        /// </summary>
        /// <param name="actFilters">Serie en formato XML con la informacion de la actividad a la cual se le quiere extraer los eventos</param>
        /// <returns>Serie en formato XML de retorno de la ejecuci&oacute;n</returns>
        [OperationContract]
        string getEventsAsString(string actFilters);

        /// <summary>
        /// This method gets the BpmWorkflowClasses (BpmWorkflowClasses) and its properties by category (BPM Category).
        /// </summary>
        /// <returns>An XML serialized dataset with the relevant process (Workflow Classes) information</returns>
        [OperationContract]
        string getWorkflowClassesAsString(string category);

        /// <summary>
        /// This method gets the BpmCategoriesE (BPM Categories) and its properties by application.
        /// </summary>
        /// <returns>An XML serialized dataset with the relevant process (Both Categories and processes) information</returns>
        [OperationContract]
        string getCategoriesAsString(string appName);

        /// <summary>
        /// Gets every step in the activiy you're looking for
        /// </summary>
        /// <param name="info">Search criteria, in an xml tree</param>
        /// <returns></returns>
        [OperationContract]
        string getAssignationLogAsString(string info);

        /// <summary>
        /// Gives access rights to an activity.
        /// </summary>
        /// <param name="caseAccessXML">XML containing the users / permissions to add.</param>
        /// <returns>xml ok or error</returns>
        [OperationContract]
        string grantCaseAccess(string caseAccessXML);

        /// <summary>
        /// Revokes access rights to an activity.
        /// </summary>
        /// <param name="caseAccessXML">XML containing the users / permissions to remove.</param>
        /// <returns>xml ok or error</returns>
        [OperationContract]
        string revokeCaseAccess(string caseAccessXML);

        /// <summary>
        /// This method allows cancelling cases
        /// </summary>
        /// <param name="info">Xml string with the information of the list of cases that will be cancelled.</param>
        /// <returns>Returns an xml string with the result of execution of the service method.</returns>
        [OperationContract]
        string abortCasesAsString(string info);

        /// <summary>
        /// Metodo para asignar una actividad a un usuario en especifico
        /// </summary>
        /// <param name="info">Información de la asignación de la actividad</param>
        /// <returns>Información respuesta de la asignación</returns>
        [OperationContract]
        string assignActivityAsString(string info);


        #endregion
    }
}
