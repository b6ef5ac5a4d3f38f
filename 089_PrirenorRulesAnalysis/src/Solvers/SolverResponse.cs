/*
 * Carries the outcome of one solver lookup. It is either a success with a GUID reference,
 * optionally with a context and context type, a failure with a message and Guid.Empty, or an
 * omitted response that counts as success. SolverResponseOmit only selects the omit constructor
 * through the shared Omit instance.
 */
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;
using System;

namespace Prirenor.RulesAnalysis.Solvers
{
    public class SolverResponseOmit
    {
    }

    public class SolverResponse
    {
        public Guid Reference { get; private set; }

        public bool Sucess { get; private set; }

        public string ErrorMessage { get; private set; }

        public RuleContextType ContextType { get; private set; }

        /// <summary>
        /// Context stays null unless the three-argument constructor is used, so callers that read
        /// Context.Value depend on it.
        /// </summary>
        public Guid? Context { get; private set; }

        public bool OmitResponse { get; private set; } = false;

        public static SolverResponseOmit Omit { get; } = new SolverResponseOmit();

        public SolverResponse(Guid reference)
        {
            Reference = reference;
            Sucess = true;
            ErrorMessage = null;
        }

        public SolverResponse(Guid context, Guid reference, RuleContextType contextType)
        {
            Context = context;
            Reference = reference;
            ContextType = contextType;
            Sucess = true;
            ErrorMessage = null;
        }

        public SolverResponse(string errorMessage)
        {
            Reference = Guid.Empty;
            Sucess = false;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// An omitted response leaves Reference at Guid.Empty, so a caller that only tests Sucess
        /// treats it as a success with an empty reference.
        /// </summary>
        public SolverResponse(SolverResponseOmit omit)
        {
            OmitResponse = true;
            Sucess = true;
            ErrorMessage = null;
        }
    }
}
