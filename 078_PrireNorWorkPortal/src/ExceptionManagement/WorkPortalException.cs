using System;
using System.Runtime.Serialization;
using PrireNor.Defs;

namespace PrireNor.WorkPortal.ExceptionManagement
{
  /// <summary>
  /// WorkPortalException
  /// </summary>
#pragma warning disable CA1032 // Implementar los constructores de excepción estándar
  [Serializable]
  public class WorkPortalException: BaseApplicationException
  {
  /// <summary>
  /// WorkPortalException
  /// </summary>
    public WorkPortalException()
    {			
      // Every constructor sets the work portal prefix after the base constructor, so it replaces
      // any prefix the base set, whether the exception is newly made or deserialized.
      this.Prefix = EPrefix.WorkPortal;
    }

  /// <summary>
  /// WorkPortalException
  /// </summary>
  /// <param name="idError"></param>
  /// <param name="message"></param>
    public WorkPortalException(ENumberError idError, string message):base(idError,message)
    {			
      this.Prefix = EPrefix.WorkPortal;
    }

  /// <summary>
  /// WorkPortalException
  /// </summary>
  /// <param name="idError"></param>
  /// <param name="message"></param>
  /// <param name="inner"></param>
    public WorkPortalException(ENumberError idError, string message, Exception inner):base(idError,message,inner)
    {			
      this.Prefix = EPrefix.WorkPortal;
    }

  /// <summary>
  /// WorkPortalException
  /// </summary>
  /// <param name="info"></param>
  /// <param name="context"></param>
    protected WorkPortalException(SerializationInfo info, StreamingContext context) : base(info,context)
    {			
      // The prefix is set again after deserialization, so the stored value does not decide it.
      this.Prefix = EPrefix.WorkPortal;
    }
  }
#pragma warning restore CA1032 // Implementar los constructores de excepción estándar
}
