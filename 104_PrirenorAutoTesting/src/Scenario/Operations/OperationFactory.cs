/*
 * Supplies the key-to-type table behind IOperationFactory, linking each listed OperationType value
 * to the IOperation class that handles it. The attribute names OperationType as the key type,
 * IOperation as the base type and IOperationFactory as the provider that uses this mapping, so a
 * new operation needs its own entry here.
 */
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;

namespace Prirenor.AutoTesting.Scenario.Operations
{
    /// <summary>
    /// Key type mapping definition
    /// </summary>
    [DefaultMapProviderKeyTypeMappingDefinitionAttribute(
        KeyType = typeof (OperationType),
        BaseType = typeof (IOperation),
        MapProviderType = typeof (IOperationFactory))]
    internal class OperationFactory : IKeyTypeMapping<OperationType, IOperation>
    {
        public KeyTypeMap<OperationType, IOperation> GetKeyTypeMapping()
        {
            // Seven operations are bound, each to the class of the same name.
            var dic = new KeyTypeMap<OperationType, IOperation>();
            dic.Add<ExecuteWorkflowAssert>(OperationType.ExecuteWorkflowAssert, Bind.To<ExecuteWorkflowAssert>());
            dic.Add<BuildDataAssert>(OperationType.BuildDataAssert, Bind.To<BuildDataAssert>());
            dic.Add<MapCollection>(OperationType.MapCollection, Bind.To<MapCollection>());
            dic.Add<Mapping>(OperationType.Mapping, Bind.To<Mapping>());
            dic.Add<ExecuteDataAssert>(OperationType.ExecuteDataAssert, Bind.To<ExecuteDataAssert>());
            dic.Add<ExecuteUiAssert>(OperationType.ExecuteUiAssert, Bind.To<ExecuteUiAssert>());
            dic.Add<EncryptLoginInfo>(OperationType.EncryptLoginInfo, Bind.To<EncryptLoginInfo>());
            return dic;
        }
    }
}
