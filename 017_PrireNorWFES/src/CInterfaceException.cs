/*
 * Interop exception that carries the ids of the transitions involved. Its constructor replaces the
 * empty default list with the caller's list and sets the prefix to Interop.
 */
using System;
using System.Collections.Generic;
using PrireNor.Defs;

namespace PrireNor.WFES
{
    public class CInterfaceException:BaseException
    {
        private CWorkItem m_workItem = null;
        private List<Int32> m_iTransitions = new List<Int32>();

        public List<Int32> TransitionIds {
            get { return m_iTransitions; }
            set { m_iTransitions = value; }
        }

        public CInterfaceException(List<Int32> iTransition,
                                    BaseApplicationException.ENumberError error,
                                    String message, Exception inner):base(error,message,inner ){
            // The caller's list is kept by reference, so a null argument leaves TransitionIds
            // null.
            this.m_iTransitions = iTransition;
            this.Prefix = BaseApplicationException.EPrefix.Interop;
        }

    }
}
