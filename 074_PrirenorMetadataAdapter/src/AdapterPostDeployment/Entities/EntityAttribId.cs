/*
 * Holds an immutable pair of entity and attribute integer IDs with value equality, so two
 * instances with the same IDs match as dictionary or set keys.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities
{
    class EntityAttribId
    {
        public int EntityId { get; private set; }
        public int AttribId { get; private set; }

        public EntityAttribId(int entityId, int attribId)
        {
            this.EntityId = entityId;
            this.AttribId = attribId;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Unchecked lets the multiply wrap on overflow; EntityId 2 and AttribId 5 give 794
                // ^ 5 = 799.
                return (EntityId * 397) ^ AttribId;
            }
        }

        public override bool Equals(object obj)
        {
            var entityAttribId = obj as EntityAttribId;

            if (entityAttribId == null)
            {
                return false;
            }
            else
            {
                return entityAttribId.EntityId == EntityId && entityAttribId.AttribId == AttribId;
            }
        }
    }
}
