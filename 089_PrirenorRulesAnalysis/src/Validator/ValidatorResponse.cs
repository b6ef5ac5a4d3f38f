/*
 * Carries a validation outcome: a success flag with an optional message, or an omitted response
 * that counts as success, chosen through the ValidatorResponse.Omit marker. The validated method
 * details have public setters, unlike the other members, so they can be attached after
 * construction.
 */
using System.Reflection;

namespace Prirenor.RulesAnalysis.Validator
{
    public class ValidatorResponseOmit
    {
    }
    public class ValidatorResponse
    {
        public bool Success { get; private set; }

        public string ErrorMessage { get; private set; }

        public bool OmitResponse { get; private set; } = false;

        public static ValidatorResponseOmit Omit { get; } = new ValidatorResponseOmit();

        public MethodInfo ValidatedMethodInfo { get; set; }
        public MethodInfoComponentLibrary ValidatedMethodInfoComponentLibrary { get; set; }


        public ValidatorResponse(bool success, string message = null)
        {
            Success = success;
            ErrorMessage = message;
        }

        public ValidatorResponse(ValidatorResponseOmit omit)
        {
            OmitResponse = true;
            Success = true;
            ErrorMessage = null;
        }
    }
}
