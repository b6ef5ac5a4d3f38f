/*
 * Declares storage for MFA verification records. Records can be inserted and updated, and a user's
 * records can be listed or deleted either by user GUID or by a username and domain pair.
 */
using System;
using System.Collections.Generic;
using PrireNor.Authentication.Authenticator.MFA.Model;

namespace PrireNor.Authentication.Authenticator.MFA.DA
{
    public interface IMFAVerificationDA
    {
        void InsertMFAVerification(MFAVerification verification);

        void UpdateMFAVerification(MFAVerification verification);

        List<MFAVerification> GetMFAVerificationsByUser(Guid guidUser);

        List<MFAVerification> GetMFAVerificationsByUser(string username, string domain);

        void DeleteMFAVerificationByUser(Guid guidUser);

        void DeleteMFAVerificationByUser(string username, string domain);
    }
}
