using System;

namespace Prirenor.DA
{
    /// <summary>
    /// Base for application locks. The finalizer calls Dispose(false), so derived types must
    /// implement that overload so it is safe to run on the finalizer thread without touching other
    /// managed objects.
    /// </summary>
    public abstract class AppLockObject : IDisposable
    {
        public abstract void Dispose();

        public abstract void Dispose(bool disposing);

        // Use C# destructor syntax for finalization code.
        // This destructor will run only if the Dispose method 
        // does not get called.
        // It gives your base class the opportunity to finalize.
        // Do not provide destructors in types derived from this class.
        ~AppLockObject()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }       

#region Properties

        public abstract string Name { get; internal set; }

        public abstract int Time { get; internal set; }

        public abstract bool Enabled { get; internal set; }

        public abstract bool UseAppLock { get; internal set; }

        public abstract string LockHandleName { get; internal set; }

#endregion Properties

    }
}
