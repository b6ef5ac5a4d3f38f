/*
 * Turns a stored scope blob into an IScopeable. The bytes go through BAZipUtil.unzipBytes and are
 * wrapped in a BAObjectInputStream. The version factory and then the type factory pick the
 * generator that reads them.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using PrireNor.ContextManager;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.Util;
namespace PrireNor.EntityManager.ContextManager.Deserializer
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ScopeDeserializerFacade : IScopeDeserializerFacade
    {
        private IScopeDeserializerVersionFactory _scopeDeserializerVersionFactory;

        public ScopeDeserializerFacade(IScopeDeserializerVersionFactory scopeDeserializerVersionFactory)
        {
            _scopeDeserializerVersionFactory = scopeDeserializerVersionFactory;
        }

        public IScopeable Deserialize(long idScope, ScopeType scopeType, byte[] content, ScopeVersion scopeVersion)
        {
            BAObjectInputStream ois;
            sbyte[] buffer = null;
            buffer = new sbyte[content.Length];
            // Buffer.BlockCopy counts bytes, and byte and sbyte are each one byte wide, so Length
            // serves as the count for both arrays. The bits are kept, so 200 becomes -56. A null
            // content throws at content.Length.
            Buffer.BlockCopy(content, 0, buffer, 0, content.Length);
            buffer = BAZipUtil.unzipBytes(buffer);
            var dataByte = new byte[buffer.Length];
            Buffer.BlockCopy(buffer, 0, dataByte, 0, buffer.Length);
            // The stream gets the flag set when scopeVersion's enum value is below Version4's.
            bool arc = scopeVersion < ScopeVersion.Version4;
            ois = new BAObjectInputStream(dataByte, arc);
            // The generator receives both the stream and the sbyte buffer as it is after
            // unzipBytes, not the original content array.
            return _scopeDeserializerVersionFactory.GetInstance(scopeVersion).Get(scopeType).Deserialize(ois, idScope, buffer);
        }
    }
}
