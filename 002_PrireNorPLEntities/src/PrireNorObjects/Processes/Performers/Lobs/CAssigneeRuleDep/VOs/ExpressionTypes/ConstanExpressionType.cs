/*
 * Holds a constant assignee rule expression as plain text. Deserialize creates it for input that
 * parses as an integer, and Value hands that text back unchanged, spaces included, for
 * serialization.
 */
using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs.ExpressionTypes
{
    public class ConstanExpressionType : IExpressionType
    {
        #region Variables
        private String _systemEntity;

        #endregion

        #region Properties

        public String Value
        {
            get
            {
                return _systemEntity;
            }
            set
            {
                _systemEntity = value;
            }
        }

        public ConstanExpressionType(String systemEntity)
        {            
            _systemEntity = systemEntity;
        }

        #endregion
    }
}
