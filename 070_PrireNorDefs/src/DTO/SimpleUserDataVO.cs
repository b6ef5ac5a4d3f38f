/*
 * Holds three plain data carriers: a user name with its domain, an HTML response with a case
 * count, and a named setting value. Only the last two are marked Serializable.
 */
using System;

namespace PrireNor.Defs.DTO
{
    public class SimpleUserDataVO
    {
        public string UserName { get; set; }
        public string Domain { get; set; }
    }

    [Serializable]
    public class CListaDetalleDTO
    {
        private string m_responseHTML;
        private int m_caseCounter;

        public string ResponseHTML { get { return this.m_responseHTML; } set { this.m_responseHTML = value; } }

        public int CaseCounter { get { return this.m_caseCounter; } set { this.m_caseCounter = value; } }
    }

    [Serializable]
    public class CSettingsValueDTO
    {
        private string stringName;

        private string stringValue;

        public CSettingsValueDTO()
        {
        }

        public CSettingsValueDTO(string stringName, string stringValue)
        {
            this.stringName = stringName;
            this.stringValue = stringValue;
        }

        /// <summary>
        /// CSettingsValueDTO has getter methods and no setters, so values given to the two-argument
        /// constructor cannot change later. The parameterless constructor leaves both values null.
        /// </summary>
        public string getStringName()
        {
            return this.stringName;
        }

        public string getStringValue()
        {
            return this.stringValue;
        }
    }
}
