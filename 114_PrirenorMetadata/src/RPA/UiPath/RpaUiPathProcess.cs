/*
 * Stores the settings of one process of a connection: ReleaseId, QueueId and Strategy, a robot
 * count in NoOfRobots, a RobotNames list beside the IsRobotByName flag, and the fire-and-forget
 * and mapping-required flags. Nothing here ties NoOfRobots to the length of RobotNames, and
 * RobotNames is null until assigned.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System.Collections.Generic;
using System;

namespace Prirenor.Metadata.RPA.UiPath
{
    /// <summary>
    /// A UiPath process (release) of a connection.
    /// </summary>
    public class RpaUiPathProcess : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.InterfaceRpaUiPathProcess; }
        }

        public Guid? ReleaseId { get; set; }

        public string QueueId { get; set; }

        public string Strategy { get; set; }

        public int NoOfRobots { get; set; }

        public bool IsRobotByName { get; set; }

        public List<string> RobotNames { get; set; }

        public bool IsFireAndForget { get; set; }

        public bool IsMappingInputRequired { get; set; }

        public bool IsMappingOutputRequired { get; set; }
    }
}
