/*
 * Base for models that raise PropertyChanged. SetField stores a new value and fires the event only
 * when EqualityComparer<T>.Default finds it different, and returns whether it changed; setting an
 * equal value fires nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Prirenor.AutoTesting.UI.Tool.Model
{
    internal class ModelBase
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void Fire(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected bool SetField<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;

            field = value;
            Fire(propertyName);
            return true;
        }
    }
}
