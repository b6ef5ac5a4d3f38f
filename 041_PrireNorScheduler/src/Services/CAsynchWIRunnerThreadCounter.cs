using System.Threading;

namespace PrireNor.Scheduler.Services
{
    /// <summary>
    /// Utilidad para controlar el numero de threads en ejecucion
    /// </summary>
    public static class CAsynchWIRunnerThreadCounter
    {
        private static int iThreadsCounter;
        private static int iMaxThreads;

        /// <summary>
        /// Numero maximo de threads
        /// </summary>
        public static int MaxThreads
        {
            get
            {
                return iMaxThreads;
            }
            set
            {
                iMaxThreads = value;
            }
        }

        /// <summary>
        /// Numero de threads actualmente en ejecucion
        /// </summary>
        public static int ThreadsCounter
        {
            get
            {
                return iThreadsCounter;
            }
        }

        /// <summary>
        /// Confirma que el numero de threads activos no supera el maximo
        /// </summary>
        public static bool Availabes
        {
            get
            {
                // Uses <=, so this is still true when the counter equals the maximum.
                return iThreadsCounter <= iMaxThreads;
            }
        }

        /// <summary>
        /// Numero de threads que aun se pueden lanzar
        /// </summary>
        public static int AvailableThreads
        {
            get
            {
                if (iMaxThreads > 0)
                {
                    int iAvailableThreadsWorker, iAvailableThreadsIO;
                    //Obtiene los threads disponibles en el pool y deterimna si hay suficientes
                    ThreadPool.GetAvailableThreads(out iAvailableThreadsWorker, out iAvailableThreadsIO);

                    // Free slots are the maximum minus the running count, capped by the free pool
                    // worker threads; for example, MaxThreads 5 with 2 running and 10 free pool
                    // threads gives 3.
                    int iResult = iMaxThreads - iThreadsCounter;
                    // No hay threads dispoibles
                    if (iAvailableThreadsWorker <= 0)
                        return 0;

                    // No hay suficientes recursos disponibles en el pool
                    if (iAvailableThreadsWorker < iResult)
                        iResult = iAvailableThreadsWorker;

                    return iResult;

                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// Incrementa el numero de threads actualmente en ejecucion
        /// </summary>
        public static void IncrementCount()
        {
            Interlocked.Increment(ref iThreadsCounter);
        }

        /// <summary>
        /// Decrementa el numero de threads actualmente en ejecucion
        /// </summary>
        public static void DecrementCount()
        {
            Interlocked.Decrement(ref iThreadsCounter);
        }
    }
}
