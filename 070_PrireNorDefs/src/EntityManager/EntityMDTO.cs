/*
 * Describes one entity for entity management: its id, name, surrogate key name, display attribute
 * name and EntityType. Each is a settable property over a private backing field.
 */
using Prirenor.Interfaces.Entities;

namespace PrireNor.Defs.EntityManager
{
    public class EntityMDTO 
    {
        private string _surrogateKeyName;
        public string SurrogateKeyName
        {
            get { return _surrogateKeyName; }
            set { _surrogateKeyName = value; }
        }


        /// <summary>
        /// Starts at 0 until assigned, while the string fields start null.
        /// </summary>
        private int idEntity = 0;

        public int IdEntity
        {
            get { return idEntity; }
            set { idEntity = value; }
        }

        private string _name;

        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        private string _displayAttribName;

        public string DisplayAttribName {
            get { return _displayAttribName; }
            set { _displayAttribName = value; }
        }
        private EntityType _entityType;

        public EntityType EntityType
        {
            get { return _entityType; }
            set { _entityType = value; }
        }
    }
}
