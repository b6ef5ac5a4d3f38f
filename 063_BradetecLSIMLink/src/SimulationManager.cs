/*
 * Keeps one lazily created SimulationManager per process, whose constructor starts the JVM through
 * the native bridge using the class path stored by Initialize. Initialize must therefore run
 * before the first read of Current, and later calls to it do not affect an instance that already
 * exists. The instance's VM handle feeds the creation of experiment managers and models. Native
 * failures are rethrown as SimulationManagerException with the original exception kept as the
 * inner exception.
 */
using System;

namespace Bradetec.LSIM.Link
{
    public class SimulationManager
    {
        /// <summary>
        /// volatile makes the unlocked null check in Current see a fully constructed instance
        /// written by another thread.
        /// </summary>
        private static volatile SimulationManager instance = null;
        private static Object syncRoot = new Object();
        /// <summary>
        /// Read only when Current first creates the instance.
        /// </summary>
        private static string classPath;

        /// <summary>
        /// Set once by the constructor and passed to every native create call.
        /// </summary>
        private IntPtr pVM = IntPtr.Zero;

        private SimulationManager(string classPath)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine(
                    string.Format("Creating SimulationManager. User specified class path \"{0}\"", classPath));

                // If this throws, the constructor fails and instance stays null, so the next read
                // of Current tries to start the JVM again.
                NativeMethods.CreateJVM(classPath, out pVM);
            }
            catch(Exception ex)
            {
                string message = 
                    string.Format("Failed to load the JVM. Class path {0}", classPath);
                throw new SimulationManagerException(message, ex);
            }
        }

        static SimulationManager()
        {
        }

        /// <summary>
        /// Only stores the path; nothing starts until Current is first read.
        /// </summary>
        public static void Initialize(string classPath)
        {
            SimulationManager.classPath = classPath;
        }

        public static SimulationManager Current
        {
            get 
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from each
                // building an instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new SimulationManager(classPath);
                    }
                }

                return instance;
            }
        }

        public ExperimentManager CreateExperimentManager()
        {
            // Stays IntPtr.Zero only if the native call throws, and in that case the method never
            // reaches the return.
            IntPtr pExperimentManager = IntPtr.Zero;

            try
            {
                NativeMethods.ExperimentManager_Create(pVM, out pExperimentManager);
            }
            catch(Exception ex)
            {
                string message =
                    string.Format("Failed to create the experiment manager.");
                throw new SimulationManagerException(message, ex);
            }

            // The new ExperimentManager receives the handle; this class does not keep it.
            return new ExperimentManager(pExperimentManager);
        }

        public Model Load(string filename)
        {
            IntPtr pModel = IntPtr.Zero;
            try
            {
                // The model is created first and then loaded on the same handle; either call
                // failing ends in the same SimulationManagerException.
                NativeMethods.CreateModel(pVM, out pModel);
                NativeMethods.LoadModel(pModel, filename);
            }
            catch (Exception ex)
            {
                string message =
                    string.Format("Failed to load the model {0}.", filename);
                throw new SimulationManagerException(message, ex);
            }

            return new Model(pModel);
        }

        public Model CreateModel()
        {
            IntPtr pModel = IntPtr.Zero;

            try
            {
                // Unlike Load, no file is loaded, so the returned Model starts from whatever state
                // the bridge gives a new model.
                NativeMethods.CreateModel(pVM, out pModel);
            }
            catch (Exception ex)
            {
                string message =
                    string.Format("Failed to create the model.");
                throw new SimulationManagerException(message, ex);
            }

            return new Model(pModel);
        }


        public void Save(Model model, string filename)
        {
            try
            {
                // model.Handle is read inside the try, so a null model surfaces as a
                // SimulationManagerException.
                NativeMethods.SaveModel(model.Handle, filename);
            }
            catch (Exception ex)
            {
                string message =
                    string.Format("Failed to save the model {0}.", filename);
                throw new SimulationManagerException(message, ex);
            }
        }

        public void SaveResults(Model model, string filename)
        {
            // This check runs before the try, so a null model raises an ArgumentException that is
            // not wrapped.
            if (model == null)
                throw new ArgumentException("Failed to save the model statistics. A model must first be loaded. The model parameter cannot be null.");

            try
            {
                NativeMethods.SaveResults(model.Handle, filename);
            }
            catch (Exception ex)
            {
                string message =
                    string.Format("Failed to save the model statistics {0}.", filename);
                throw new SimulationManagerException(message, ex);
            }
        }

        /// <summary>
        /// Static, so reading it does not go through Current and does not start the JVM.
        /// </summary>
        public static bool HasPrivateRuntime
        {
            get
            {
                return NativeMethods.HasPrivateRuntime();
            }
        }
        /// <summary>
        /// Also static and independent of Current; the folder string comes straight from the
        /// bridge.
        /// </summary>
        public static string CommonAppDataRuntimeFolder
        {
            get
            {
                return NativeMethods.CommonAppDataRuntimeFolder();
            }
        }
    }

    /// <summary>
    /// Carries the message text together with the native or marshalling exception that caused it.
    /// </summary>
    public class SimulationManagerException : System.ApplicationException
    {
        public SimulationManagerException() { }
        public SimulationManagerException(string message) : base(message) { }
        protected SimulationManagerException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        public SimulationManagerException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
