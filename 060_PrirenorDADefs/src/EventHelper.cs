/*
 * Both overloads return at once on null. Otherwise they walk the delegate's invocation list,
 * remove each handler from the parameter, and then set the parameter to null.
 */
using System;

namespace Prirenor.DA.Defs
{
    public class EventHelper
    {
        public static void RemoveDelegates(EventHandler _event)
        {
            if (_event == null)
                return;

            // GetInvocationList returns a separate array, so changing the parameter inside the
            // loop does not disturb this iteration.
            foreach (EventHandler _e in _event.GetInvocationList())
            {
                _event -= _e;

                var d = _event as Delegate;
                Delegate.RemoveAll(d, _e);
            }
            
            _event = null;
        }

        public static void RemoveDelegates<T>(EventHandler<T> _event) where T : EventArgs
        {
            if (_event == null)
                return;

            foreach (EventHandler<T> _e in _event.GetInvocationList())
            {
                _event -= _e;

                var d = _event as Delegate;
                Delegate.RemoveAll(d, _e);
            }


            _event = null;
        }
    }
}
