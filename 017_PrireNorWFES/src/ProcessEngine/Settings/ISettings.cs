/*
 * Exposes environment settings: test and default assignation targets, environment type, data
 * provider and mail switch.
 */
using Prirenor.DA;
using PrireNor.Defs;
using System;

namespace PrireNor.WFES.ProcessEngine.Settings
{
    public interface ISettings
    {
        int GetTestAssignationUserId();

        Guid GetGuidDefaultAssignationUserGroup();

        EnvironmentType GetCurrentEnvironmentType();

        IDataProvider GetDataProvider();
        bool HasEnableMail();
    }
}
