/*
 * Maps the keys case and task to the Excel writer classes through the injection factory base; the
 * explicit interface members pass every lookup straight through to the base.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class ExcelFileTypeFactory : FactoryBase<string, IExcelFileType>, IExcelFileTypeFactory
    {
        public ExcelFileTypeFactory(Prirenor.Injection.IDependencyInjector dependencyInjector) : base(dependencyInjector)
        {
        }

        IExcelFileType IFactory<string, IExcelFileType>.GetInstance(string key)
        {
            return base.GetInstance(key);
        }

        bool IFactory<string, IExcelFileType>.TryGetInstance(string key, out IExcelFileType instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<string, IExcelFileType> IFactory<string, IExcelFileType>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        /// <summary>
        /// The assisted fields are handed to the base unchanged, along with the key.
        /// </summary>
        IExcelFileType IFactory<string, IExcelFileType>.GetInstance(string key, params Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }

        /// <summary>
        /// The expression body builds a new binding dictionary on each read of Types; a key other
        /// than case or task has no binding here.
        /// </summary>
        protected override Dictionary<string, TypeBinding<IExcelFileType>> Types => new Dictionary<string, TypeBinding<IExcelFileType>>
            {
                {"case", To<CaseExcelFile>()},
                {"task", To<TaskExcelFile>()},
            };
    }
}
