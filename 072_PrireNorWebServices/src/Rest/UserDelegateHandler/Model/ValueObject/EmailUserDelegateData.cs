/*
 * Holds the subject, body and recipient address of an email as plain settable values, filled
 * either property by property or all at once.
 */
namespace PrireNor.Web.Services.Rest.UserDelegateHandler.Model.ValueObject
{
  public class EmailUserDelegateData
  {
    private string _subject;
    private string _body;
    private string _eMailTo;

    public string Subject
    {
      get { return _subject; }
      set { _subject = value; }
    }

    public string Body
    {
      get { return _body; }
      set { _body = value; }
    }

    public string EMailTo
    {
      get { return _eMailTo; }
      set { _eMailTo = value; }
    }

    public EmailUserDelegateData()
    {
    }

    /// <summary>
    /// Assigns through the properties rather than the fields.
    /// </summary>
    public EmailUserDelegateData(string subject, string body, string eMailTo)
    {
      Subject = subject;
      Body = body;
      EMailTo = eMailTo;
    }
  }
}
