/*
 * Replaces the listed input parameters of a scenario request, here only password, with their
 * encrypted form, in place on the request.
 */
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.AutoTesting.Scenario.Runner.VarContainer;

namespace Prirenor.AutoTesting.Scenario.Operations
{
    class EncryptLoginInfo : IOperation
    {
        private readonly string[] _paramsToEncrypt = { "password" };

        public void Execute(RequestModel request, ResponseModel response, IVarContainer varContainer)
        {
            foreach (var encrypt in _paramsToEncrypt)
            {
                if (request.ScenarioRequest.InputParams.ContainsKey(encrypt))
                {
                    // Each call encrypts whatever value is currently stored, so running this twice
                    // on one request encrypts an already encrypted value.
                    var value = request.ScenarioRequest.InputParams[encrypt];
                    value = PrireNor.Commons.Encryption.EncryptString(value, PrireNor.Commons.ECryptType.CRYPT_4_PRIRENOR);
                    request.ScenarioRequest.InputParams[encrypt] = value;
                }
            }
        }
    }
}
