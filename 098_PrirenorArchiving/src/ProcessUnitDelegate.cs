/*
 * Adapts a parameterless delegate to IProcessUnitInformation: DoProcess ignores its argument and
 * only invokes the stored delegate.
 */
namespace Prirenor.Archiving
{
    public class ProcessUnitDelegate : IProcessUnitInformation
    {
        public delegate void DelegateProcess();

        private readonly DelegateProcess _process;

        public ProcessUnitDelegate(DelegateProcess process)
        {
            _process = process;
        }

        public void DoProcess(IProcessUnitInformation information) => _process();
    }
}
