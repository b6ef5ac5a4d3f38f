namespace PrireNor.EntityManager
{
    public abstract partial class CEntity
    {
        /// <summary>
        /// Turns a copy of the entity metadata into a stored instance with the given key; its
        /// values are read on first use (CEntityManager builds instances this way).
        /// </summary>
        internal void SetInstanceKey(object surrogateKeyValue)
        {
            m_oSurrogateKeyValue = surrogateKeyValue;
            m_bNewEntity = false;
        }
    }
}
