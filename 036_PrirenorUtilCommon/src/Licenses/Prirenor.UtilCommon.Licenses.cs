/*
 * Applies one embedded license resource to seven Aspose libraries (Words, Pdf, Cells, Slides,
 * Imaging, BarCode, Email) through a process-wide singleton. The async method starts this work at
 * most once, guarded by a double-checked lock. It runs each library's SetLicense in its own task
 * over a fresh MemoryStream of the same bytes. The sync method just waits on the returned task,
 * and IsLicensed turns true only after all seven calls finish without throwing.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Prirenor.UtilCommon.Licenses
{
	/// <summary>
	/// Handle Licenses for library usage.
	/// </summary>
	public class LicenseManager
	{
        /// <summary>
        /// Check the component status about license.
        /// </summary>
        public bool IsLicensed { get { return _isLicensingAlreadySet; } }
        #region Singleton

	    /// <summary>
	    /// Singleton Instance.
	    /// </summary>
		public static LicenseManager Instance { get; } = new LicenseManager();

	    #endregion
	    #region Publics

	    #region Sync

		/// <summary>
        /// Set the license in Prirenor.UtilCommon components. The core product using this method must invoke it when
        /// the bit of code is loaded.
		/// </summary>
		public void LicenseDocumentGeneratorComponent()
        {
            // Task.WaitAll rethrows any licensing failure wrapped in an AggregateException. A call
            // made after another call has started the work gets a completed task and returns at
            // once, even while that work is still running.
            var result = this.LicenseDocumentGeneratorComponentAsync();
            Task.WaitAll(result);
        }

        #endregion

        #region Async

        /// <summary>
        /// Set the license in Prirenor.UtilCommon components. The core product using this method must invoke it when
        /// the bit of code is loaded.
        /// </summary>
        public Task LicenseDocumentGeneratorComponentAsync()
        {
	        Task task = Task.CompletedTask;
            // The flag is read outside the lock so later calls skip locking, and read again inside
            // it so two concurrent first callers cannot both start the work. It is set as soon as
            // the task is created, not when the task finishes.
            if (!_isAsposeLicensed)
            {
                lock (_lockObject)
                {
                    if (!_isAsposeLicensed)
                    {
                        task = Task.Factory.StartNew(() =>
                        {
                            var license = Properties.Resources.Aspose_Total_License;

                            // Blocks until all seven SetLicense calls end. If any of them throws,
                            // WaitAll throws and the next line is skipped, so IsLicensed stays
                            // false, while _isAsposeLicensed stays set and a later call does not
                            // retry.
                            Task.WaitAll(

                                Task.Factory.StartNew(() =>
                                {
                                    DoLicenseService(license, licenseStream => new Aspose.Words.License().SetLicense(licenseStream));
                                }),
                                Task.Factory.StartNew(() =>
                                {
                                    DoLicenseService(license, licenseStream => new Aspose.Pdf.License().SetLicense(licenseStream));
                                }),

                                Task.Factory.StartNew(() =>
                                {
                                    DoLicenseService(license, licenseStream => new Aspose.Cells.License().SetLicense(licenseStream));
                                }),
                                Task.Factory.StartNew(() =>
                                {
                                    DoLicenseService(license, licenseStream => new Aspose.Slides.License().SetLicense(licenseStream));
                                }),
                                Task.Factory.StartNew(() =>
                                {
                                    DoLicenseService(license, licenseStream => new Aspose.Imaging.License().SetLicense(licenseStream));
                                }),
                                Task.Factory.StartNew(() =>
                                {
                                    DoLicenseService(license, licenseStream => new Aspose.BarCode.License().SetLicense(licenseStream));
                                }),
                                Task.Factory.StartNew(() =>
                                {
                                    DoLicenseService(license, licenseStream => new Aspose.Email.License().SetLicense(licenseStream));
                                })
                            );
                            _isLicensingAlreadySet = true;
                        });
                        _isAsposeLicensed = true;
                    }
                }
            }

	        return task;
        }

	    #endregion
		#endregion

	    #region Attribs

	    private object _lockObject = new object();
	    private bool _isAsposeLicensed = false;

	    /// <summary>
		/// Ensure the isLicensed method result since apply to all components.
		/// </summary>
		volatile bool _isLicensingAlreadySet = false;

	    #endregion

	    #region Privates

	    /// <summary>
	    /// Each library gets its own stream, so the parallel SetLicense calls never share a read
	    /// position. The stream is disposed as soon as the call returns.
	    /// </summary>
	    private static void DoLicenseService(byte[] buffer, Action<MemoryStream> licensingFunc)
	    {
	        using (var licenseStream = new MemoryStream(buffer))
	        {
	            licensingFunc(licenseStream);
	        }
	    }

	    #endregion
    }
}
