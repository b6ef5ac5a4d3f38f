/*
 * Builds an error text for display from an exception. getMessageError picks the inner exception
 * when one exists, else the exception itself, and hands it to getManageException. That method
 * formats only BaseApplicationException and BaseException and returns an empty string for any
 * other type.
 */
using System;

namespace PrireNor.Defs
{
    public class PrintError
    {
        public string getMessageError(Exception exception, bool bHTML)
        {
            string strMessage = string.Empty;

            try
            {
                if (exception != null)
                {

                    // Only one level is unwrapped; an exception nested deeper is not reached.
                    if (exception.InnerException != null)
                    {
                        strMessage = getManageException(exception.InnerException, bHTML);
                    }
                    else
                    {
                        strMessage = getManageException(exception, bHTML);
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            catch
            {
                // If formatting throws, the outer exception's own message is returned behind an
                // "Error: " prefix instead.
                strMessage = "Error: " + exception.Message.ToString();
            }
            return strMessage;
        }

        public string getManageException(Exception exception, bool bHTML)
        {
            string strMessage = string.Empty;
            int prefix = 0;
            int errorNumber = 0;
            if (exception is BaseApplicationException || exception is BaseException)
            {
                if (bHTML)
                {
                    strMessage = "<BR>";
                }
                if (exception is BaseApplicationException)
                {
                    prefix = Convert.ToInt32(((BaseApplicationException)exception).Prefix);
                    errorNumber = Convert.ToInt32(((BaseApplicationException)exception).codError);
                }
                else if (exception is BaseException)
                {
                    prefix = Convert.ToInt32(((BaseException)exception).Prefix);
                    errorNumber = Convert.ToInt32(((BaseException)exception).codError);
                }
                // A message that already contains "Code error" is skipped, leaving only the
                // optional "<BR>" start.
                if (!exception.Message.ToString().Contains("Code error"))
                {
                    string strTemp = exception.Message;
                    // When the prefix value equals 49, the message is wrapped in ECM markers by
                    // GetLocalizedMessage.
                    if (prefix.ToString() == "49")
                    {
                        strTemp = this.GetLocalizedMessage(strTemp);
                    }

                    // Prefix and number are joined with no separator, so prefix 3 and number 12
                    // give "Code error: 312 text". Carriage returns are then removed, and "<BR>"
                    // is appended even when bHTML is false.
                    strMessage += "Code error: " + prefix.ToString() + errorNumber.ToString() + " " + strTemp;
                    strMessage = strMessage.Replace("\r", "");
                    strMessage += "<BR>";
                }
            }
            return strMessage;
        }

        private string GetLocalizedMessage(string strMessage)
        {
            return "<ECM>" + strMessage + "<ECM>";
        }
    }
}
