/*
 * Declares the workflow engine's exception types for plans, cases, assignments, authorization,
 * mail, processes, scopes and general workflow failures. Most classes forward an error number,
 * message and optional inner exception to BaseApplicationException and set Prefix to WFES in the
 * constructor body. PlanException is the base of InvalidPlanStateException and
 * WaitForCompletionPlanException, which supply a fixed error number and default message so they
 * can be thrown without arguments; a catch for PlanException handles all three. WorkflowException
 * alone adds state, the name of the process involved.
 */
using System;
using System.Runtime.Serialization;

using PrireNor.Defs;

namespace PrireNor.WFES.ExceptionManagement.WFE
{
    /// <summary>
    /// Only the type conveys that a case number is too long; no length is checked here, so the
    /// limit is up to the code that throws it.
    /// </summary>
    [Serializable]
    public class CaseNumberTooLongException : BaseApplicationException
    {
        // Constructors
        public CaseNumberTooLongException()
        {
            Prefix = EPrefix.WFES;
        }

        public CaseNumberTooLongException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        public CaseNumberTooLongException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected CaseNumberTooLongException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }

    /// <summary>
    /// Has only message-based constructors; the one-argument form fills in
    /// ENumberError.CustomMessage, so a caller holding just a text need not pick an error number.
    /// </summary>
    [Serializable]
    public class CustomMessageException : BaseApplicationException
    {
        // Constructors

        public CustomMessageException(string message)
            : base(ENumberError.CustomMessage, message)
        {
            Prefix = EPrefix.WFES;
        }
        
        public CustomMessageException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }
    }

    /// <summary>
    /// The parameterless and message constructors fix the error number to WFE_InvalidPlanState,
    /// while the inner-exception constructor accepts any number.
    /// </summary>
    public class InvalidPlanStateException : PlanException
    {
        /// <summary>
        /// Supplies a fixed message text, so a bare new InvalidPlanStateException() is enough to
        /// throw.
        /// </summary>
        public InvalidPlanStateException() : base(ENumberError.WFE_InvalidPlanState,  
            "workportal-project-plan-message-invalid-next-action-because-is-pending")
        {
            Prefix = EPrefix.WFES;
        }

        public InvalidPlanStateException(string message)
            : base(ENumberError.WFE_InvalidPlanState, message)
        {
            Prefix = EPrefix.WFES;
        }

        public InvalidPlanStateException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected InvalidPlanStateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }

    [Serializable]
    public class PlanException : BaseApplicationException
    {
        // Constructors
        public PlanException()
        {
            Prefix = EPrefix.WFES;
        }

        public PlanException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        public PlanException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected PlanException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }

    /// <summary>
    /// Its short constructors use ENumberError.CustomMessage rather than a plan-specific number, so
    /// the error number alone does not identify this case; check the type instead.
    /// </summary>
    public class WaitForCompletionPlanException : PlanException
    {
        public WaitForCompletionPlanException() : base(ENumberError.CustomMessage,
            "workportal-project-plan-message-wait-for-completion")
        {
            Prefix = EPrefix.WFES;
        }

        public WaitForCompletionPlanException(string message)
            : base(ENumberError.CustomMessage, message)
        {
            Prefix = EPrefix.WFES;
        }

        public WaitForCompletionPlanException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected WaitForCompletionPlanException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }


    [Serializable]
    public class AssignationException : BaseApplicationException
    {
        // Constructors
        public AssignationException()
        {
            Prefix = EPrefix.WFES;
        }

        public AssignationException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        public AssignationException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected AssignationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class AsynchWorkitemException : BaseApplicationException
    {
        // Constructors
        public AsynchWorkitemException()
        {
        }

        public AsynchWorkitemException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        public AsynchWorkitemException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected AsynchWorkitemException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }

    [Serializable]
    public class AuthorizationException : BaseApplicationException
    {
        // Constructors
        public AuthorizationException()
        {
        }

        public AuthorizationException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        public AuthorizationException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected AuthorizationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }

    [Serializable]
    public class CaseAccessException : BaseApplicationException
    {
        // Constructors
        public CaseAccessException()
        {
            Prefix = EPrefix.WFES;
        }

        public CaseAccessException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        /// <summary>
        /// Use this form to wrap a lower-level failure so it stays reachable through
        /// InnerException.
        /// </summary>
        public CaseAccessException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected CaseAccessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }

    [Serializable]
    public class MailerException : BaseApplicationException
    {
        public MailerException()
        {
            Prefix = EPrefix.WFES;
        }

        public MailerException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        /// <summary>
        /// When a send fails, pass the transport error as inner so it is kept alongside the
        /// mail-specific message.
        /// </summary>
        public MailerException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected MailerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }

    [Serializable]
    public class ProcessException : BaseApplicationException
    {
        // Constructors
        public ProcessException()
        {
            Prefix = EPrefix.WFES;
        }

        public ProcessException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        public ProcessException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected ProcessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }

    [Serializable]
    public class ScopeNotFoundException : BaseApplicationException
    {
        public ScopeNotFoundException()
        {
            Prefix = EPrefix.WFES;
        }

        public ScopeNotFoundException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        public ScopeNotFoundException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected ScopeNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }

    /// <summary>
    /// Adds nothing to the base beyond the WFES prefix, so only its type distinguishes it.
    /// </summary>
    [Serializable]
    public class WFESException : BaseApplicationException
    {
        // Constructors
        public WFESException()
        {
            Prefix = EPrefix.WFES;
        }

        public WFESException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        public WFESException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected WFESException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }

    [Serializable]
    public class WorkflowException : BaseApplicationException
    {
        // Atributes

        private string m_sProcess = string.Empty;
        /// <summary>
        /// Process name carried with the error; it starts as an empty string, and only the
        /// four-argument constructor or this setter changes it.
        /// </summary>
        public string SProcess
        {
            get { return m_sProcess; }
            set { m_sProcess = value; }
        }

        // Constructors
        public WorkflowException()
        {
            Prefix = EPrefix.WFES;
        }

        public WorkflowException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        public WorkflowException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected WorkflowException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }

        /// <summary>
        /// Stores sProcess as given, so SProcess becomes null if a null is passed here.
        /// </summary>
        public WorkflowException(ENumberError idError, string message, Exception inner, string sProcess)
            : base(idError, message, inner)
        {
            m_sProcess = sProcess;
            Prefix = EPrefix.WFES;
        }
    }
}
