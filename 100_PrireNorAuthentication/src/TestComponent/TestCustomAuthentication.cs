/*
 * Authenticates, logs off and changes passwords by comparing inputs against fixed literal values
 * instead of any user store, so callers can drive success, failure and expired-account paths just
 * by choosing the arguments. The seven-argument changePassword ignores the secret question and
 * answer and delegates to the five-argument overload.
 */
using PrireNor.Defs;
using System;

namespace PrireNor.Authentication.TestComponent
{
    public class TestCustomAuthentication 
    {
        public Boolean authenticate(String sDomain, String sUsername, String sPassword, ref String sErrorMessage)
        {
            // Checked before any credential match, so a password of "expired" throws for every
            // domain and user; a null password throws NullReferenceException here.
            if (sPassword.Equals("expired"))
            {
                String sMessage = "";
                throw new UserExpiredAccountException(sDomain, sUsername, ref sMessage);
            }
            else
                if (sDomain.Equals("domain") && sUsername.Equals("username") && sPassword.Equals("password"))
                    return true;
                else
                    if (sUsername.Equals("username") && sPassword.Equals("password"))
                        return true;
                    else
                        if (sDomain.Equals("domain") && sUsername.Equals("admon") && sPassword.Equals(""))
                            return true;

            // Reached only when no branch returned, including admon with empty password under any
            // domain other than "domain".
            sErrorMessage = "Invalid username or Password";
            return false;
        }

        /// <summary>
        /// Does nothing; there is no session state to release.
        /// </summary>
        public void logOff(String sDomain, String sUsername)
        {

        }

        public Boolean changePassword(String sDomain, String sUsername, String sOldPassword, String sNewPassword, ref String sErrorMessage)
        {
            // Old password is checked first, so when both are "error" only the old-password
            // message is reported.
            if (sOldPassword.Equals("error"))
            {
                sErrorMessage = "Old password is invalid";
                return false;
            }
            else if (sNewPassword.Equals("error"))
            {
                sErrorMessage = "New password is invalid";
                return false;
            }
            else return true;
        }

        public Boolean changePassword(String sDomain, String sUsername, String sOldPassword, String sNewPassword, String sSecretQuestion, String sSecretAnswer, ref String sErrorMessage)
        {
            {
                return changePassword(sDomain, sUsername, sOldPassword, sNewPassword, ref sErrorMessage);
            }
        }
    }
}
