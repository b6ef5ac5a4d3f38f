using System;
using System.Text;

namespace PrireNor.PL.Entities.Validations.Advise
{
    /// <summary>
    /// Delegate class to show Report Advises in a Form or Web page
    /// </summary>
    public class ShowAdviseReportDefaultDelegate
    {
        /// <summary>
        /// method to show error messages
        /// </summary>
        /// <param name="adviseList"></param>
        public static void ShowErrors(AdviseDictionary adviseList)
        {
            bool bisFirst = false;
            StringBuilder strError = new StringBuilder();
            foreach (IAdvise item in adviseList.Values)
            {
                if (bisFirst)
                {
                    strError.Append("\n");
                }
                else
                {
                    bisFirst = true;
                }              
                strError.Append(item.Name);
            }
            throw new Exception(strError.ToString());
        }
        
        /// <summary>
        /// Default delegate
        /// </summary>
        public static ShowAdviseReportDelegate DefaultDelegate = new ShowAdviseReportDelegate(ShowErrors);
    }
}
