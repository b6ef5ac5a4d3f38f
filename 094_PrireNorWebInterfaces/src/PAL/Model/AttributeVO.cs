namespace PrireNor.Web.Interfaces.PAL.Model
{
    /// <summary>
    /// An entity attribute as IBACEntityManagerUtilServices.GetAttribByXPath returns it: its id, its
    /// data type (the EDataType number) and its related entity (the entity manager's CEntity, or null).
    /// </summary>
    public class AttributeVO
    {
        public int Id { get; set; }

        public int AttributeTypeInt { get; set; }

        public object RelatedEntity { get; set; }

        /// <summary>Id of the attribute's entity.</summary>
        public int IdEnt { get; set; }

        /// <summary>The data type's name (the EDataType member).</summary>
        public string AttributeTypeString { get; set; }
    }
}
