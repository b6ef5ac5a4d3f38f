using PrireNor.OAuth2.Model;
using System;
using System.Collections.Generic;

namespace PrireNor.OAuth2.DA
{
    /// <summary>
    /// Represets the base class for oauth2 server application data access
    /// </summary>
    public interface IOAuth2ServerAppDataAccess
    {
        /// <summary>
        /// Find all applications that are not in the configuration file
        /// </summary>
        /// <returns>list of Oauth2 server apps not registered in configuration</returns>
        List<OAuth2ServerApp> FindAllNotNative();

        /// <summary>
        /// Find an application by a given id
        /// </summary>
        /// <param name="id">The applcation id that will be requested</param>
        /// <returns>The applcation requested</returns>
        OAuth2ServerApp FindById(Guid id);

        /// <summary>
        /// Find an application by a given name
        /// </summary>
        /// <param name="name">The applcation name that will be requested</param>
        /// <returns>The applcation requested</returns>
        OAuth2ServerApp FindByName(string name);

        /// <summary>
        /// Find an application by a given client id
        /// </summary>
        /// <param name="clientId">The applcation client id that will be requested</param>
        /// <returns>The applcation requested</returns>
        OAuth2ServerApp FindByClientId(string clientId);

        /// <summary>
        /// Create a instance od oauth2 application into data base
        /// </summary>
        /// <param name="application">the instance to be saved</param>
        /// <returns>0 No a valid application 1 if insert a new application 2 if update a application</returns>
        int Create(OAuth2ServerApp application);

        /// <summary>
        /// Remove an oauth2 application base on its id
        /// </summary>
        /// <param name="id">The oauth2 server application id to remove it</param>
        /// <returns>0 No a valid application or id 1 if it removed the application</returns>
        int Remove(Guid id);

        /// <summary>
        /// Update an existent oauth2 server application
        /// </summary>
        /// <param name="application">The application that must be updated</param>
        /// <returns>0 No a valid application 1 if the oauth2 application was updated</returns>
        int Update(OAuth2ServerApp application);

        /// <summary>
        /// Update a server application cliend id and client secret base on its id
        /// </summary>
        /// <param name="id">The oauth2 server application id</param>
        /// <param name="clientId">The client id to update the application</param>
        /// <param name="clientSecret">The client secret to update the application</param>
        /// <returns>1 if it success update,0 otherwise</returns>
        int UpdateClientSecretKeys(Guid id, string clientId, string clientSecret);
    }
}
