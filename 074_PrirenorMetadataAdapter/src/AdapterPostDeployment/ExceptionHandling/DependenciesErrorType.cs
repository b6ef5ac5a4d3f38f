using System;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.ExceptionHandling
{
    /// <summary>
    /// Public error categories for deployment failures. Values are implicit and start at 0, from
    /// WrongIndexes = 0 up to MicroDeployment = 11. Inserting or reordering members renumbers every
    /// later value, so append new members at the end.
    /// </summary>
    public enum DependenciesErrorType
    {
        /// <summary>
        /// Wrong indexes exception
        /// </summary>
        WrongIndexes,		//	There was a problem with Indexes

        /// <summary>
        /// Exception error
        /// </summary>
        ExceptionError,

        /// <summary>
        /// Row creator exception
        /// </summary>
        RowCreator,			//	Can´t create a RowCreator.

        /// <summary>
        /// Script execution exception
        /// </summary>
        ScriptExecution,	//	It failed while executing a script.

        /// <summary>
        /// Adapters exception
        /// </summary>
        Adapters,			//	It failed while managing adapters.  

        /// <summary>
        /// Incompatible version exception
        /// </summary>
        IncompatibleVersion,//  This is an incompatible version of database schema.

        /// <summary>
        /// Package integrity exception
        /// </summary>
        PackageIntegrity,	//	Wrong package integrity 

        /// <summary>
        /// Locked process exception
        /// </summary>
        LockedProcess,  //Cannot deploy because other deployment is active

        /// <summary>
        /// Summary not found exception
        /// </summary>
        SummaryNotFound,  // No deployment changes found on Summary Table

        /// <summary>
        /// Mark state exception, this error is thrown when we try to mark staging state  different to valid to process
        /// </summary>
        MarkState,  // Invalid stating mark state to deploy

        /// <summary>
        /// Metadata validation exception, this error is thrown when exist some metadata invalid to process
        /// </summary>
        MetadataValidation,  // Invalid staging metadata to deploy

        /// <summary>
        /// Takes value 11 because it is the last member.
        /// </summary>
        MicroDeployment
    }
}
