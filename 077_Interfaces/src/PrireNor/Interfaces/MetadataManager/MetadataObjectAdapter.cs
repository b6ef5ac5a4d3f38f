/*
 * Base class for catalog objects whose properties carry Metadata attributes marking their id,
 * catalog name, parent and deployment flags. The nullable types let each value stay unset.
 */
using Prirenor.Catalog;
using System;

namespace Prirenor.Interfaces.MetadataManager
{

public class MetadataObjectAdapter
  {

    [Metadata(PropertyType = PropertyType.Id, Required = true)]
    public Guid? Id { get; set; }

    [Metadata(PropertyType = PropertyType.CatalogName)]
    public String CatalogName { get; set; }

    [Metadata(PropertyType = PropertyType.ParentId)]
    public Guid? ParentId { get; set; }

    [Metadata(PropertyType = PropertyType.DeployOnParent)]
    public bool? DeployOnParent { get; set; }

    [Metadata(PropertyType = PropertyType.HasOverride)]
    public bool? HasOverride { get; set; }

    /// <summary>
    /// Subclasses must override Type, because reading it on this base class throws
    /// NotSupportedException.
    /// </summary>
    [Metadata(PropertyType = PropertyType.Type)]
    public virtual Objects Type
    {
      get { throw new NotSupportedException(); }
    }
  }

}
