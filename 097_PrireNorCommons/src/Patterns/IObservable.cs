/*
 * Lets an observer subscribe to a source, getting back a disposable handle.
 */
using System;

namespace PrireNor.Commons.Patterns
{
    public interface IObservable<T>
    {
        IDisposable Subscribe(IObserver<T> observer);
    }
}
