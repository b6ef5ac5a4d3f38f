/*
 * Carries the column metadata of one attribute (its size, whether it has a default, and the
 * default text) from EntityDA.getEntityMD to createAttributesTO, which copies the values into an
 * AttribTO.
 */
using System;

namespace PrireNor.EntityManager.ClassGenerator.DA
{
    public class AttribMDTO
    {
        /// <summary>
        /// Size as text, or an empty string when attribSize is null; EntityDA then turns an empty
        /// size into "0".
        /// </summary>
        private String characterMaxLength;
        private Boolean columnHasDefault;
        /// <summary>
        /// Raw default text, used only when columnHasDefault is true.
        /// </summary>
        private String columnDefault;

        public AttribMDTO()
        {
        }

        public AttribMDTO(String characterMaxLength, Boolean columnHasDefault, String columnDefault)
        {
            this.characterMaxLength = characterMaxLength;
            this.columnHasDefault = columnHasDefault;
            this.columnDefault = columnDefault;
        }

        public String getCharacterMaxLength()
        {
            return this.characterMaxLength;
        }

        public void setCharacterMaxLength(String characterMaxLength)
        {
            this.characterMaxLength = characterMaxLength;
        }

        public Boolean isColumnHasDefault()
        {
            return this.columnHasDefault;
        }

        public void setColumnHasDefault(Boolean columnHasDefault)
        {
            this.columnHasDefault = columnHasDefault;
        }

        public String getColumnDefault()
        {
            return this.columnDefault;
        }

        public void setColumnDefault(String columnDefault)
        {
            this.columnDefault = columnDefault;
        }
    }
}
