/*
 * Contract that converts a change set action, together with its metadata object adapter, into a
 * deployment catalog object.
 */
using Prirenor.MD.Deployment;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.AdapterAction;
using Prirenor.Catalog.Entities;
using Prirenor.Interfaces.MetadataManager;
using System;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.AdapterAction
{
    interface IDeployObjectConverter
    {
        MD.Deployment.Catalog Convert(ChangeSetAction action, MetadataObjectAdapter oAdapter);
    }
}
