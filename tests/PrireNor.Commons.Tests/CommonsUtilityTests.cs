/*
 * Exercises small pieces of PrireNor.Commons: content equality of CList, CSortedList and
 * MapDictionary, null comparison through ObjectWrapper, assisted initialization of an existing
 * object through a generated interface, and an AES-GCM round trip. The Label types form a tiny
 * application. LabelBuilder supplies LabelModule, which registers a built ILabelInitializer and
 * LabelApplication, and ApplicationFactory resolves the application so a test can call the
 * initializer. The AES test builds a Castle DynamicProxy catalog client whose every call returns
 * one fixed catalog object.
 */
using System;
using System.Collections.Generic;
using Castle.DynamicProxy;
using Prirenor.Catalog;
using Prirenor.Catalog.Interfaces;
using PrireNor.Commons.Collections;
using PrireNor.Commons.DependencyInjection;
using PrireNor.Commons.DependencyInjection.Applications;
using PrireNor.Commons.DependencyInjection.DependencyInjector;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByMethod;
using PrireNor.Commons.DependencyInjection.Modules;
using PrireNor.Commons.Encrypt;
using PrireNor.Commons.Encrypt.Implementation.Symmetrical.Algorithm;
using Prirenor.Injection.Attributes;
using IApplication = Prirenor.Injection.Registration.IApplication;
using Xunit;

namespace PrireNor.Commons.Tests
{
    /// <summary>
    /// Both init methods take a single assisted string, so they share a signature; the
    /// assisted-initializer test relies on each interface method reaching only its own target
    /// method.
    /// </summary>
    public class Label
    {
        public string First { get; private set; }
        public string Last { get; private set; }

        [DependencyInjectionMethodAssisted]
        public void InitFirst([Assisted] string first) { First = first; }

        [DependencyInjectionMethodAssisted]
        public void InitLast([Assisted] string last) { Last = last; }
    }

    /// <summary>
    /// Implemented by AssistedInitializerBuilder, not by hand. Each method takes the object to
    /// initialize plus the assisted value.
    /// </summary>
    public interface ILabelInitializer : IAssistedInjectionInitializer
    {
        void SetFirst(Label target, string first);
        void SetLast(Label target, string last);
    }

    public class LabelApplication : IApplication
    {
        public LabelApplication(ILabelInitializer initializer) { Initializer = initializer; }

        public ILabelInitializer Initializer { get; private set; }
    }

    public class LabelModule : IModule
    {
        public void Configure(IBinder binder)
        {
            // Implement<Label, Label> and Build produce the ILabelInitializer instance registered
            // here. LabelApplication is registered too, so the factory can resolve it with that
            // initializer injected.
            binder.RegisterAssistedInjectionInitializer<ILabelInitializer>(
                      new AssistedInitializerBuilder().Implement<Label, Label>().Build<ILabelInitializer>())
                  .RegisterType<LabelApplication>();
        }
    }

    public class LabelBuilder : IApplicationBuilder<LabelApplication>
    {
        public List<IModule> GetApplicationModules() { return new List<IModule> { new LabelModule() }; }
    }

    /// <summary>
    /// A concrete wrapper over string, so the operator tests can put a null string on either side
    /// of == and !=.
    /// </summary>
    public class TextWrapper : ObjectWrapper<string>
    {
        public TextWrapper(string text) : base(text) { }
    }

    /// <summary>Collections, DI proxies and encryption of PrireNor.Commons.</summary>
    public class CommonsUtilityTests
    {
        [Fact]
        public void CList_EqualListsAreFoundInAHashSet()
        {
            // CList must base equality and hashing on its items, because a separately built list
            // with the same items has to hash alike and compare equal for Contains to find it.
            var set = new HashSet<CList<int>> { new CList<int>(1, 2, 3) };

            Assert.Contains(new CList<int>(1, 2, 3), set);
        }

        [Fact]
        public void CSortedList_ListsWithTheSameValuesUnderOtherKeysAreNotEqual()
        {
            var one = new CSortedList<int, string>();
            one.Add(1, "a");
            var two = new CSortedList<int, string>();
            two.Add(2, "a");

            // The values match and only the keys differ, so equality has to compare keys as well
            // as values.
            Assert.False(one.Equals(two));
        }

        [Fact]
        public void MapDictionary_RebindingAKeyDropsItsOldValue()
        {
            var map = new MapDictionary<string, int>();
            map.Add("a", 1);
            // Adding an existing key replaces its binding in both directions, so the old value 1
            // no longer maps back to the key and 2 does.
            map.Add("a", 2);

            Assert.False(map.ContainsValue(1));
            Assert.Equal("a", map.GetKey(2));
        }

        [Fact]
        public void ObjectWrapper_ComparedWithANullInstance_IsNotEqual()
        {
            var wrapper = new TextWrapper("a");
            string none = null;

            // Both operand orders and != are checked, so neither side's null handling may throw or
            // answer true.
            Assert.False(none == wrapper);
            Assert.False(wrapper == none);
            Assert.True(wrapper != none);
        }

        [Fact]
        public void AssistedInitializer_MethodsWithTheSameSignatureCallTheirOwnInitializer()
        {
            var application = ApplicationFactory.Instance.BuildApplication(new LabelBuilder());
            var label = new Label();

            // Only SetLast is called. First staying null shows that the two same-signature methods
            // were neither crossed nor both invoked.
            application.Initializer.SetLast(label, "Smith");

            Assert.Equal("Smith", label.Last);
            Assert.Null(label.First);
        }

        /// <summary>
        /// Interceptor for a proxy with no target: every intercepted call gets the same one-item
        /// list as its return value.
        /// </summary>
        private class WorkspaceCatalog : IInterceptor
        {
            public void Intercept(IInvocation invocation)
            {
                invocation.ReturnValue = new List<CatalogObject> { new CatalogObject { Id = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e") } };
            }
        }

        [Fact]
        public void SymmetricalAesGcm_RoundTripsBinaryBytes()
        {
            // SymmetricalAESGCM takes a catalog client, and this proxy answers its calls through
            // WorkspaceCatalog.
            var catalog = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<ICatalogQLClientServices>(new WorkspaceCatalog());
            var aes = new SymmetricalAESGCM(new EncryptUtil(), catalog);
            // 0xFF and 0xFE never occur in UTF-8 and a zero byte is included, so the round trip
            // must treat the data as raw bytes, not text.
            byte[] data = { 0xFF, 0xFE, 0x00, 0x80, 0xC3, 0x28 };

            Assert.Equal(data, aes.DecryptData(aes.EncryptData(data)));
        }
    }
}
