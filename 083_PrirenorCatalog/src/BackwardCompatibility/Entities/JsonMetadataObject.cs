/*
 * Abstract serializable base for metadata objects whose content travels as a JSON string,
 * alongside id, name, optional parent and override settings. Both constructors set DeployOnParent
 * to true, so derived objects start with it on.
 */
using System;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.Catalog.BackwardCompatibility.Entities;

[Serializable]
public abstract class JsonMetadataObject : IMetadataObject
{
	public JsonMetadataObject()
	{
		DeployOnParent = true;
	}

	public JsonMetadataObject(Guid id, string name)
	{
		Id = id;
		Name = name;
		DeployOnParent = true;
	}

	public Guid? ParentId { get; set; }

	public string Name { get; set; }

	public Guid Id { get; set; }

	public string Json { get; set; }

	public Objects ObjectType { get; set; }

	/// <summary>
	/// Type is virtual and kept apart from ObjectType; nothing in this class links the two values.
	/// </summary>
	public virtual Objects Type { get; set; }

	public bool DeployOnParent { get; set; }

	public OverrideStyle OverrideStyle { get; set; }

	public bool HasOverride { get; set; }
}
