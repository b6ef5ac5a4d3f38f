/*
 * Maps MIME content-type strings to binary stream types through the injection framework's
 * FactoryBase, registered as the singleton default implementation of
 * IBinaryStreamContentTypeFactory. The Types property builds a new dictionary on every read,
 * binding six specific content types and a "*" key to AnyStream. The explicit IFactory members
 * only forward to the inherited methods of the same name. Keys are held in a Dictionary with the
 * default string comparer, so matching is exact and case-sensitive. A key such as "image/JPEG" or
 * "text/plain; charset=utf-8" therefore does not match its specific entry.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Web.RestServices.Framework.ValueObjects;

namespace PrireNor.Web.Services.Rest
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class BinaryContentTypesFactoryMapping : FactoryBase<string, BinaryStream>, IBinaryStreamContentTypeFactory
    {
        #region Ctor

        public BinaryContentTypesFactoryMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        #endregion

        #region Methods
        #region Explicit interface of Prirenor.Web.RestServices.Framework.ValueObjects.BinaryStream

        BinaryStream IFactory<string, BinaryStream>.GetInstance(string key)
        {
            return GetInstance(key);
        }

        bool IFactory<string, BinaryStream>.TryGetInstance(string key, out BinaryStream instance)
        {
            return TryGetInstance(key, out instance);
        }

        Dictionary<string, BinaryStream> IFactory<string, BinaryStream>.GetAllInstances()
        {
            return GetAllInstances();
        }

        BinaryStream IFactory<string, BinaryStream>.GetInstance(string key, params System.Func<object, object>[] assistedFields)
        {
            return GetInstance(key, assistedFields);
        }
        #endregion
        #endregion

        #region Overrides of FactoryBase<string,BinaryStream>

        protected override Dictionary<string, TypeBinding<BinaryStream>> Types
        {
            get
            {
                // A fresh dictionary is built on each access, so changes to the bindings take
                // effect only by editing this getter.
                var types = new Dictionary<string, TypeBinding<BinaryStream>>();
                // Dictionary.Add throws ArgumentException on a repeated key, so each content type
                // may be listed only once.
                types.Add("image/gif", Bind.To<ImageGif>());
                types.Add("image/jpeg", Bind.To<ImageJpg>());
                types.Add("image/png", Bind.To<ImagePng>());
                types.Add("application/pdf", Bind.To<PdfStream>());
                types.Add("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", Bind.To<ExcelStream>());
                types.Add("text/plain", Bind.To<TxtStream>());

                // Default case
                types.Add("*", Bind.To<AnyStream>());
                return types;
            }
        }

        #endregion
    }
}
