using System;
using System.Collections;
using System.Data;

namespace PrireNor.Defs
{
    /// <summary>
    /// Disposable; callers should release each instance when they are done with it.
    /// </summary>
    public interface IBLLog : IDisposable
    {
        ///<summary>
        ///Busca en la tabla de contadores de usuario todos los meses
        /// en los que existen datos y retorna un datatable con las 
        /// posibles opciones
        /// </summary>
        ArrayList GetUserCounterPeriods();
        
        ///<summary>
        ///Busca en la tabla de contadores de usuario parámetros de uso por mes
        /// </summary>
        /// <param name="sPeriod">Encripted String</param>
        /// <returns>A datatable that contains the result of the query performed</returns>
        DataTable GetUserCounterPeriodUsersList(string sPeriod);
        
        ///<summary>
        ///Retorna el string cifrado con cada hex de 2 chars al revés
        ///</summary>
        ///<param name="sCryptKey">String. Crypt key to encript the value</param>
        ///<param name="sValue">String. The string to encrypt</param>
        ///<returns>String. Encrypted string</returns>
        string EncryptString(string sCryptKey, string sValue);

        ///<summary>
        ///Busca en la tabla de contadores de usuario parámetros de uso entre dos fechas
        ///</summary>
        ///<param name="dtStart">Fecha de inicio del rango</param>
        ///<param name="dtEnd">Fecha de fin del rango</param>
        ///<returns>ArrayList. Arreglo de usuarios con el consumo de tiempo</returns>
        ArrayList GetUserCounterPeriodUsersList(DateTime dtStart, DateTime dtEnd);

        ///<summary>
        ///Busca en la tabla de contadores de usuario parámetros de uso entre dos fechas
        ///</summary>
        ///<param name="dtStart">Fecha de inicio del rango</param>
        ///<param name="dtEnd">Fecha de fin del rango</param>
        ///<returns>ArrayList. Arreglo de usuarios con el consumo de tiempo</returns>
        ArrayList GetUserCounterPeriodDaysList(DateTime dtStart, DateTime dtEnd);
    }
}
