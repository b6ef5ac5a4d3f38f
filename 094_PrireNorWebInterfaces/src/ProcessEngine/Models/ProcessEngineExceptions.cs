/*
 * Declares two BaseException subclasses for process transitions; DoTransitionException carries the
 * affected transition guids and marks itself with the BAD_REQUEST prefix.
 */
using PrireNor.Defs;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.ProcessEngine.Models
{
    public class TransitionAlreadyMadeException : BaseException
    {
        public TransitionAlreadyMadeException()
            : base()
        {

        }
    }
    public class DoTransitionException : BaseException
    {
        List<Guid> m_iTransitions = new List<Guid>();

        public List<Guid> TransitionIds { get { return m_iTransitions; } set { m_iTransitions = value; } }
        public DoTransitionException(List<Guid> iTransition)
        {
            // Replaces the field's initial empty list, so passing null leaves TransitionIds null.
            this.m_iTransitions = iTransition;
            this.Prefix = BaseApplicationException.EPrefix.BAD_REQUEST;
        }
    }
}
