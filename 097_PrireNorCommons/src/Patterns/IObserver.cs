/*
 * Receives a source's values, an error, or the end of the sequence.
 */
using System;

namespace PrireNor.Commons.Patterns
{
    public interface IObserver<T>
    {
        void OnCompleted();
        void OnError(Exception error);
        void OnNext(T value);
    }
}
