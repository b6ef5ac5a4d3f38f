/*
 * Keeps a list of IObserver objects and notifies them only after the object has been marked
 * changed. A subclass calls setChanged, then notifyObservers, which calls update(this, args) on
 * each observer in registration order and then clears the flag. A second notifyObservers without a
 * new setChanged does nothing.
 */
using System;
using System.Collections.Generic;
namespace PrireNor.Defs
{
    public class CObservable
    {
        /// <summary>
        /// ArrayList accepts duplicates, so an observer added twice gets two updates per
        /// notification.
        /// </summary>
        private System.Collections.ArrayList observers;

        private bool changed;

        public CObservable()
        {
            observers = new System.Collections.ArrayList();
            changed = false;
        }

        public void addObserver(IObserver o)
        {
            observers.Add(o);
        }

        public int countObservers()
        {
            return observers.Count;
        }

        public void deleteObserver(IObserver o)
        {
            int i = 0;
            Boolean bFind = false;
            System.Collections.IEnumerator enumeration = observers.GetEnumerator();
            while (enumeration.MoveNext())
            {
                // Only the first entry for which o.Equals returns true is removed; a null o throws
                // here as soon as the list has an entry.
                if (o.Equals(enumeration.Current))
                {
                    bFind = true;
                    break;
                }
                i++;
            }
            if (bFind)
                observers.RemoveAt(i);
        }

        public void deleteObservers()
        {
            observers.Clear();
        }

        public bool hasChanged()
        {
            return changed;
        }

        public void notifyObservers(Object[] args)
        {
            if (hasChanged())
            {
                System.Collections.IEnumerator enumeration = observers.GetEnumerator();
                while (enumeration.MoveNext())
                    ((IObserver)enumeration.Current).update(this, args);
                clearChanged();
            }
        }

        protected void clearChanged()
        {
            changed = false;
        }

        protected void setChanged()
        {
            changed = true;
        }

    }
}
