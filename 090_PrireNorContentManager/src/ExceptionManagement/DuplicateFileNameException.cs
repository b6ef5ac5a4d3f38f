using System;
using System.Runtime.Serialization;
using PrireNor.Defs;

namespace PrireNor.ContentManager.ExceptionManagement
{
	/// <summary>
	/// This exception indicates that the file name already exists in the content manager server.
	/// </summary>
	[Serializable]
	public class DuplicateFileNameException : ContentManagerException
	{
	    /// <summary>
	    /// The name that already exists in the store. Every constructor sets it, and null is stored
	    /// as given.
	    /// </summary>
	    private string fileName;

		/// <summary>
		/// Constructor for the specific exception that indicates that the specified document name already exists
		/// in a specific folder.
		/// </summary>
		/// <param name="FileName">File name</param>
		public DuplicateFileNameException(string FileName)
		{
			// This constructor calls the parameterless base constructor implicitly, so no error id
			// or message is set. The ecm prefix is still applied by ContentManagerException.
			this.fileName = FileName;
		}

	    /// <summary>
	    /// Constructor for the specific exception that indicates that the specified document name already exists.
	    /// </summary>
	    /// <param name="idError">Error Id</param>
	    /// <param name="Message">Error message</param>
	    /// <param name="FileName">File name</param>
	    public DuplicateFileNameException(BaseApplicationException.ENumberError idError,
	        string Message, string FileName) : base(idError, Message)
	    {
	        this.fileName = FileName;
	    }
	    /// <summary>
	    /// Constructor for the specific exception that indicates that the specified document name already exists.
	    /// </summary>
	    /// <param name="idError">Error Id</param>
	    /// <param name="Message">Error message</param>
	    /// <param name="Inner">Exception iner</param>
	    /// <param name="FileName">File name</param>
	    public DuplicateFileNameException(BaseApplicationException.ENumberError idError,
	        string Message, Exception Inner, string FileName)
	        : base(idError, Message, Inner)
	    {
	        this.fileName = FileName;
	    }

	    /// <summary>
	    /// Constructor for the specific exception that indicates that the specified document name already exists.
	    /// </summary>
	    /// <param name="Info">Serialization object</param>
	    /// <param name="Context">Serialization context</param>
	    /// <param name="FileName">File name</param>
	    protected DuplicateFileNameException(SerializationInfo Info, StreamingContext Context, string FileName)
	        : base(Info, Context)
	    {
	        this.fileName = FileName;
	    }
	}
}
