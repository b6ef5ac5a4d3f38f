/*
 * Maps each user source table value to its reader and returns the DataTable that reader produces.
 */
using System.Data;
using Prirenor.DA;

namespace Prirenor.Archiving.UserDataSource
{
    internal class UserDataSourceFactory : IUserDataSourceFactory
    {
        private readonly CConfiguration _configuration;

        public UserDataSourceFactory(CConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Nothing is cached here, so each call builds a new reader and queries the database again.
        /// </summary>
        public DataTable GetData(EUserSourceTable sourceTable)
        {
            return GetDataSource(sourceTable).GetData();
        }

        protected IUserDataProcessor GetDataSource(EUserSourceTable sourceTable)
        {
            switch (sourceTable)
            {
                case EUserSourceTable.User:
                    return new WFUserDataProcessor(_configuration);
                case EUserSourceTable.Area:
                    return new AreaDataProcessor(_configuration);
                case EUserSourceTable.Location:
                    return new LocationDataProcessor(_configuration);
                case EUserSourceTable.Position:
                    return new PositionDataProcessor(_configuration);
                // Any other value throws InvalidDataSourceTableException, and the message names
                // the value.
                default:
                    throw new InvalidDataSourceTableException($"Data source type {sourceTable} not supported");
            }
        }
    }
}
