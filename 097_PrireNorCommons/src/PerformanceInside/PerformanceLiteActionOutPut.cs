/*
 * Adapts a string callback to IOutPut, passing each Write's text straight to the action supplied
 * at construction.
 */
using System;

namespace Prirenor.Commons.PerformanceInside
{
    class PerformanceLiteActionOutPut : IOutPut
    {
        private Action<string> _action;
        public PerformanceLiteActionOutPut(Action<string> action)
        {
            _action = action;
        }
        public void Write(string text)
        {
            _action.Invoke(text);
        }
    }
}
