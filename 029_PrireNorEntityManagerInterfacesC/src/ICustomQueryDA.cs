/*
 * Adds parameter handling to the provider lifecycle, plus a RunQuery call that returns a DataSet
 * for query text and a table name. It also exposes the database's quoting and case traits.
 */
using System.Data;


namespace PrireNor.EntityManager.Interfaces.CustomSource
{
    public interface ICustomQueryDA : ICustomProviderDA
    {
        void AddParameter(string parameterName, PrirenorDataType dataType,int size, byte precision, byte scale, object value, ParameterDirection parameterDirection);
        void ClearParameters();

        DataSet RunQuery(string query, string tableName);

        IDatabaseProperties Properties
        {
            get;
        }

    }

    /// <summary>
    /// Read-only traits of the database, exposed through ICustomQueryDA.Properties.
    /// </summary>
    public interface IDatabaseProperties
    {
        string QuotedNameOpenChar
        {
            get;
        }

        string QuotedNameCloseChar
        {
            get;
        }

        bool CaseSensitive
        {
            get;
        }                

    }
}
