/*
 * Application exception carrying an error number and a message, both handed unchanged to
 * BaseApplicationException.
 */
using PrireNor.Defs;

namespace PrireNor.EntityManager.Entities
{
    public class FileUploadRecordMaxSizeException : BaseApplicationException
    {

			public FileUploadRecordMaxSizeException(ENumberError idError, string message) : base( idError, message) 
		{
		}
	}
}
