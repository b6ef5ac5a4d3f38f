/*
 * Contract for one upgrade step: its database build and service pack numbers, the object types it
 * covers, and the routine that writes messages.
 */
using System.Collections.Generic;
using Prirenor.DA;

namespace Prirenor.MD.Upgrade
{
    /// <summary>
    /// Defines an upgrader contract
    /// </summary>
    public interface IUpgrader
    {
        int DbBuildVersion { get; }
        int ServicePackNumber { get; }
        IEnumerable<ObjectInfo> Type { get; }
        void Upgrade(CConfiguration dbConfig, IOutputMessagesManager messagesManager);
    }
}
