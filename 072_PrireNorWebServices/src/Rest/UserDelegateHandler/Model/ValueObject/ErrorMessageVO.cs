using System;

namespace PrireNor.Web.Services.Rest.UserDelegateHandler.Model.ValueObject
{
  /// <summary>
  /// Error payload sent to the client; Exception and Data are typed as object, so any value,
  /// including null, is allowed.
  /// </summary>
  public class ErrorMessageVO
  {
    #region Public Properties

    /// <summary>
    /// Gets or sets the status of the error.
    /// </summary>
    /// <value>The status.</value>
    public string Status { get; set; }

    /// <summary>
    /// Gets or sets the erro code.
    /// </summary>
    /// <value>The code.</value>
    public string Code { get; set; }

    /// <summary>
    /// Gets or sets the exception type.
    /// </summary>
    /// <value>The type.</value>
    public string ExceptionType { get; set; }

    /// <summary>
    /// Gets or sets the exception object.
    /// </summary>
    /// <value>The exception.</value>
    public object Exception { get; set; }

    /// <summary>
    /// Left null when the four-argument constructor is used.
    /// </summary>
    public object Data { get; set; }

    #endregion Public Properties

    #region Constructors

    public ErrorMessageVO(string status, string code, string type, object exception)
    {
      // Set attributes
      this.Status = status;
      this.Code = code;
      this.ExceptionType = type;
      this.Exception = exception;
    }

    /// <summary>
    /// Same as the four-argument overload, but also sets Data.
    /// </summary>
    public ErrorMessageVO(string status, string code, string type, object exception, object data)
    {
      // Set attributes
      this.Status = status;
      this.Code = code;
      this.ExceptionType = type;
      this.Exception = exception;
      this.Data = data;
    }

    #endregion Constructors

  }
}
