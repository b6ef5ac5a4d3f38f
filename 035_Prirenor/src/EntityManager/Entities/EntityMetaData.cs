namespace PrireNor.EntityManager.Entities;

using System.Collections;

/// <summary>
/// The metadata of an entity, stores its id and its attributes metadata
/// </summary>
public class EntityMetaData
{
    /// <summary>
    /// attributesNames and attributesIds store indexes into this list, so the list must only grow
    /// by appending and must never be reordered.
    /// </summary>
    private ArrayList attributesMetaData;
    private string entName;
    private Hashtable attributesNames = new Hashtable(); //attrib names to attribsID
    private Hashtable attributesIds = new Hashtable(); // attrib ID to position in array

    /// <summary>
    /// Both lookup tables are created with the instance; the list-taking constructor fills them
    /// from the given attributes metadata.
    /// </summary>
    public EntityMetaData()
    {
        attributesMetaData = new ArrayList(); //Collection of AttributeMetaData
    }

    public EntityMetaData(string entName, ArrayList attributesMetaData)
    {
        this.attributesMetaData = attributesMetaData;
        this.entName = entName;
        if (attributesMetaData != null)
        {
            for (int i = 0; i < attributesMetaData.Count; i++)
            {
                var amd = (AttributeMetaData)attributesMetaData[i];
                attributesNames[amd.getAttribName()] = i;
                attributesIds[amd.getIdAttrib()] = i;
            }
        }
    }

    public ArrayList getAttributesMetaData() 
    {
        return attributesMetaData;
    }

    public string getEntName()
    {
        return entName;
    }

    public AttributeMetaData getAttributeMetaData(int idAttrib)
    {
        // Hashtable returns null for a missing key, so an unknown id falls through to the
        // exception.
        var iter = (int?)attributesIds[idAttrib];
        if (iter != null)
        {
            return (AttributeMetaData)attributesMetaData[iter.Value];
        }

        throw new AttributeMetaDataException("Attrib id " + idAttrib + " not found in attributes MetaData of Entity " + entName);
    }
    public AttributeMetaData getAttributeMetaData(string attribName)
    {
        var iter = (int?)attributesNames[attribName];
        if (iter != null)
        {
            return (AttributeMetaData)attributesMetaData[iter.Value];
        }

        throw new AttributeMetaDataException("Attrib " + attribName + " not found in attributes MetaData of Entity " + entName);
    }

    private void addAttributeMetaData(AttributeMetaData amd)
    {
        attributesMetaData.Add(amd);
        // Both lookup tables point at the index of the entry just appended. Adding a duplicate
        // name or id makes that key point at the newest entry.
        attributesNames[amd.getAttribName()] = attributesMetaData.Count - 1;
        attributesIds[amd.getIdAttrib()] = attributesMetaData.Count - 1;
    }

    private void setEntName(string entName)
    {
        this.entName = entName;
    }
}
