using System;
using System.Linq;
using System.Text;
using Prirenor.MD.Deployment.Advise;

namespace Prirenor.MD.Deployment.Advise
{
    public class ShowAdviseReportDefaultDelegate
    {
        #region Properties

        /// <summary>
        /// Default report handler: turns the whole advise list into one thrown exception.
        /// </summary>
        public static ShowAdviseReportDelegate DefaultDelegate = new ShowAdviseReportDelegate(ShowErrors);

        /// <summary>
        /// Shows the errors default delegate to implement an exception when errors are presented during execution.
        /// </summary>
        /// <param name="adviseList">Advise list</param>
        public static void ShowErrors(AdviseDictionary adviseList)
        {
            // Stays false until the first name is written, so names are joined by "\n" with no
            // leading newline.
            bool bFirst = false;
            System.Text.StringBuilder sMessage = new StringBuilder();

            // An empty list still throws, with an empty message.
            foreach (IAdvise oAdvise in adviseList.Values)
            {
                if (bFirst)
                    sMessage.Append("\n");
                else
                    bFirst = true;

                sMessage.Append((string)oAdvise.Name);
            }

            //Trown the exception with the errors and warnings information.
            throw new Exception(sMessage.ToString());
        }
        #endregion
    }
}
