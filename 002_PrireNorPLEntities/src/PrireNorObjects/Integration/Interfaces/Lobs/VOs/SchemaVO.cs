/*
 * Top of a schema element tree. Root stays null until SchemaManagerVO reads the first xs:element,
 * and Serialize writes empty bytes for a null SchemaVO.
 */
using PrireNor.PL.Entities.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.VOs
{
    #region SchemaVO

    public class SchemaVO : IValueObject
    {
        #region Constructors
        public SchemaVO()
        {
        }
        #endregion

        #region Atributes

        private SchemaElementVO _root;
        #endregion

        #region Properties

        public SchemaElementVO Root
        {
            get { return _root; }
            set { _root = value; }
        }
        #endregion
    }
    #endregion
}
