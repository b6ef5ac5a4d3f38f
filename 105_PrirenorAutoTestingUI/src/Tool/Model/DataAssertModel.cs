/*
 * Holds the data-assert list shared between DataAssertPresenter and its view. The presenter
 * replaces the whole list when a scenario loads and again when it reads the exclusions back.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.Model
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class DataAssertModel : ModelBase, IDataAssertModel, INotifyPropertyChanged
    {
        private List<IDataAssert> _dataAsserts;

        public List<IDataAssert> DataAsserts
        {
            get { return _dataAsserts; }
            set { SetField(ref _dataAsserts, value, "DataAsserts"); }
        }
    }
}
