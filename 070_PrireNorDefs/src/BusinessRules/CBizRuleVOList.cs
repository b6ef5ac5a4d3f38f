using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace PrireNor.Defs.BusinessRules
{
    public class CBizRuleVOList : List<CBizRuleVO>
    {
        public CBizRuleVOList() 
        {
        }
        
        /// <summary>
        /// Gets the rules by category.
        /// </summary>
        /// <param name="eCategory">Category to search for.</param>
        /// <returns>List of rules.</returns>
        public CBizRuleVOList GetRulesByCategory(ERuleCategory eCategory)
        {
            CBizRuleVOList oResult = new CBizRuleVOList();
            foreach (CBizRuleVO oRuleVO in this)
            {
                if (oRuleVO.Category == eCategory)
                {
                    oResult.Add(oRuleVO);
                }
            }
            return oResult;
        }
        
        /// <summary>
        /// Finds the rules by display name.
        /// </summary>
        /// <param name="sDisplayName">Name of the display.</param>
        /// <returns>List of rules that match the display Name</returns>
        public CBizRuleVOList FindRulesByDisplayName(string sDisplayName)
        {
            CBizRuleVOList oResult = new CBizRuleVOList();
            foreach (CBizRuleVO oRuleVO in this)
            {
                // sDisplayName is a regular expression matched anywhere in the name: "a.b" also
                // matches "axb". A null DisplayName throws.
                if (Regex.IsMatch(oRuleVO.DisplayName, sDisplayName, RegexOptions.IgnoreCase))
                {
                    oResult.Add(oRuleVO);
                }
            }
            return oResult;
        }
        
        /// <summary>
        /// Sorts by display name.
        /// This method generates a new list with the rules sorted by
        /// display name
        /// </summary>
        /// <returns>List of rules sorted.</returns>
        public CBizRuleVOList SortByDisplayName()
        {
            // Keys use the default string order and must be unique. Each duplicate gets a suffix
            // from one shared counter: A, A, B, B gives A, A_1, B, B_2.
            SortedList<string, CBizRuleVO> oSortedList = new SortedList<string, CBizRuleVO>();
            int iCounter = 0;
            foreach (CBizRuleVO oRuleVo in this)
            {
                string sKey = oRuleVo.DisplayName;
                if (oSortedList.ContainsKey(oRuleVo.DisplayName))
                {
                    iCounter++;
                    sKey = string.Format("{0}_{1}", oRuleVo.DisplayName, iCounter);
                }
                // Throws ArgumentException if a suffixed key equals another rule's display name,
                // or if a display name is null.
                oSortedList.Add(sKey, oRuleVo);
            }

            //Return as List of CBizRuleVO
            CBizRuleVOList oResult = new CBizRuleVOList();
            foreach (CBizRuleVO oRuleVo in oSortedList.Values)
            {
                oResult.Add(oRuleVo);
            }
            return oResult;
        }
    }
}
