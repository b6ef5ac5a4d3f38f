/*
 * Column script that also sets a type, a default value, and an identity flag with seed and
 * increment.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
    public interface IColumn : IScript
    {
        void SetType(string columnType);
        void SetDefaultValue(string columnDefaultValue);
        void SetIdentityValue(bool isIdentity, int seed, int increment);
    }
}
