/*
 * Contract shared by metadata objects: id, nullable parent, name, deploy and override flags. Type
 * and OverrideStyle are get-only here, so implementers decide whether to add setters.
 */
using System;
using Prirenor.Catalog.BackwardCompatibility.Entities;

namespace Prirenor.Catalog.BackwardCompatibility.Interfaces
{
    public interface IMetadataObject
    {
        Guid Id { get; set; }

        Guid? ParentId { get; set; }

        string Name { get; set; }

        Objects Type { get; }

        bool DeployOnParent { get; set; }

        OverrideStyle OverrideStyle { get; }

        bool HasOverride { get; set; }
    }
}
