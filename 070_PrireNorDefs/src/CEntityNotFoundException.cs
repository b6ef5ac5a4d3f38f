/*
 * Exception carrying the entity id and surrogate key of a lookup that found nothing.
 */
using System;

namespace PrireNor.Defs
{
    [Serializable]
    public class CEntityNotFoundException : CEntityManagerException
    {
        private int _idEntity;
        private object _surrogateKey;

        /// <summary>
        /// No message or error number is passed; the implicit base call only sets the EntityManager
        /// prefix.
        /// </summary>
        public CEntityNotFoundException(int idEntity, object surrogateKeyValue)
        {
            this._idEntity = idEntity;
            this._surrogateKey = surrogateKeyValue;
        }

        public int IdEntity
        {
            get
            {
                return _idEntity;
            }
        }

        public object SurrogateKeyValue
        {
            get
            {
                return _surrogateKey;
            }
        }
    }
}
