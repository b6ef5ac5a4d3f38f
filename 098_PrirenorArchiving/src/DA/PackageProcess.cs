/*
 * Processes one package unless cancellation has been requested. It first loads the data source
 * cache with the package's cases, then hands the package to the archiving service, so the cache is
 * filled before archiving reads from it.
 */
using Prirenor.Archiving.Notifications;

namespace Prirenor.Archiving.DA
{
    internal class PackageProcess : IProcessUnit
    {
        private readonly CaseArchivedServices _caseArchivedServices;
        private readonly ICancelNotificationService _cancelNotification;
        private IArchivingDataSourceFactory _source;
        private readonly Package _data;

        public PackageProcess(CaseArchivedServices caseArchivedServices, IArchivingDataSourceFactory source,
            ICancelNotificationService cancelNotification, Package data)
        {
            _caseArchivedServices = caseArchivedServices;
            _source = source;
            _cancelNotification = cancelNotification;
            _data = data;
        }

        public void DoProcess()
        {
            // A null cancellation service means the package is processed without checking. The
            // flag is read once here, so a cancel raised during archiving does not stop this
            // package.
            if (_cancelNotification == null || !_cancelNotification.CancelProcess)
            {
                _source.LoadCache(_data.GetCaseInfoList());
                _caseArchivedServices.Archive(_data);
            }
        }
    }
}
