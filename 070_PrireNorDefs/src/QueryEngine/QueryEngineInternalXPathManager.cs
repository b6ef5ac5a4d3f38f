/*
 * Converts between EQueryEngineInternalParam values and the strings used for them. AsXPath and
 * TryGetParam turn a value into its enum name and back, while GetInternalXPath maps a value to an
 * internal key, prefixed with I_ unless told not to. The two forms differ: Case_Id becomes the
 * xpath "Case_Id" but the internal key "I_IDCASE". A caller must therefore know which form a
 * string is in before passing it on. All members are static and keep no state.
 */
namespace PrireNor.Defs.QueryEngine
{
    public sealed class QueryEngineInternalXPathManager
    {
        /// <summary>
        /// The "g" format gives the member name for a defined value, so Case_RadNumber gives
        /// "Case_RadNumber".
        /// </summary>
        public static string AsXPath(EQueryEngineInternalParam param)
        {
            return param.ToString("g");
        }

        /// <summary>
        /// Parsing ignores case, so "case_id" yields Case_Id. Because this is Enum.TryParse, it
        /// also accepts numeric text, even numbers that no member defines. On failure it returns
        /// false and leaves output at the enum's default value.
        /// </summary>
        public static bool TryGetParam(string xpath, out EQueryEngineInternalParam output)
        {
            return System.Enum.TryParse(xpath, true, out output);
        }

        /// <summary>
        /// Get internal xpath
        /// </summary>
        /// <param name="param">Internal param</param>
        /// <param name="addPrefix">Add I_ prefix before data. By default the prefix is added</param>
        /// <returns>Internal xpath</returns>
        public static string GetInternalXPath(EQueryEngineInternalParam param, bool addPrefix = true)
        {
            // Every case that breaks assigns this value, and the default case throws, so no path
            // reaches the prefix step with it unassigned.
            string internalKey;

            // Several parameters share one key. Application_Id and Application_DisplayName both
            // give IDAPPLICATION, and Case_State and Case_IsClosed both give PROCESSSTATE.
            // Case_CurrentTask_Id, Case_CurrentTask_DisplayName and Case_PreviousTask_Id all give
            // IDTASK, and Case_CurrentTask_State and Case_CurrentTask_EstimatedSolutionDate both
            // give TASKSTATE. A key alone therefore cannot be mapped back to a single parameter.
            switch (param)
            {
                // Application
                case EQueryEngineInternalParam.Application_Id:
                    {
                        internalKey = "IDAPPLICATION";
                        break;
                    }
                // Some keys are camel case, such as guidApplication and wfClsName, and others are
                // upper case; each is returned exactly as written, while TryGetParam's case
                // folding applies only to enum names.
                case EQueryEngineInternalParam.Application_Guid:
                    {
                        internalKey = "guidApplication";
                        break;
                    }
                case EQueryEngineInternalParam.Application_DisplayName:
                    {
                        internalKey = "IDAPPLICATION";
                        break;
                    }

                // WFClass
                case EQueryEngineInternalParam.WFClass_Id:
                    {
                        internalKey = "IDWFCLASS";
                        break;
                    }
                case EQueryEngineInternalParam.WFClass_Guid:
                    {
                        internalKey = "guidWFClass";
                        break;
                    }
                case EQueryEngineInternalParam.WFClass_DisplayName:
                    {
                        internalKey = "wfClsDisplayName";
                        break;
                    }
                case EQueryEngineInternalParam.WFClsName:
                    {
                        internalKey = "wfClsName";
                        break;
                    }

                // Category
                case EQueryEngineInternalParam.Category_Id:
                    {
                        internalKey = "IDCATEGORY";
                        break;
                    }
                // Case
                case EQueryEngineInternalParam.Case_Id:
                    {
                        internalKey = "IDCASE";
                        break;
                    }
                case EQueryEngineInternalParam.Case_Guid:
                    {
                        internalKey = "CaseGUID";
                        break;
                    }
                case EQueryEngineInternalParam.Case_RadNumber:
                    {
                        internalKey = "RADNUMBER";
                        break;
                    }
                case EQueryEngineInternalParam.Case_State:
                    {
                        internalKey = "PROCESSSTATE";
                        break;
                    }
                case EQueryEngineInternalParam.Case_IsClosed:
                    {
                        internalKey = "PROCESSSTATE";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CreationDate:
                    {
                        internalKey = "CREATIONDATE";
                        break;
                    }
                case EQueryEngineInternalParam.Case_SolutionDate:
                    {
                        internalKey = "SOLUTIONDATE";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CurrentTask_Id:
                    {
                        internalKey = "IDTASK";
                        break;
                    }
                // This member gets its own key, IDTASK_ID, unlike the plain current task id, which
                // gives IDTASK.
                case EQueryEngineInternalParam.Case_CurrentTask_Id_ForDisplaying:
                    {
                        internalKey = "IDTASK_ID";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CurrentTask_Guid:
                    {
                        internalKey = "guidTask";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CurrentTask_DisplayName:
                    {
                        internalKey = "IDTASK";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CurrentTask_CreationDate:
                    {
                        internalKey = "TASKCREATIONDATE";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CurrentTask_ExpiryDate:
                    {
                        internalKey = "EXPIRYDATE";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CurrentTask_State:
                    {
                        internalKey = "TASKSTATE";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CurrentTask_EstimatedSolutionDate:
                    {
                        internalKey = "TASKSTATE";
                        break;
                    }
                case EQueryEngineInternalParam.Case_PreviousTask_Id:
                    {
                        internalKey = "IDTASK";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CreatorUser_Id:
                    {
                        internalKey = "IDCREATOR";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CreatorUser_FullName:
                    {
                        internalKey = "CREATORFULLNAME";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CreatorUser_UserName:
                    {
                        internalKey = "CREATORLOGINNAME";
                        break;
                    }
                // The stacked labels make the creator's position id and position display name
                // share CREATORPOSITION; the current user's pair below shares USERPOSITION in the
                // same way.
                case EQueryEngineInternalParam.Case_CreatorUser_Position_Id:
                case EQueryEngineInternalParam.Case_CreatorUser_Position_DisplayName:
                    {
                        internalKey = "CREATORPOSITION";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CurrentUser_Id:
                    {
                        internalKey = "IDUSER";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CurrentUser_FullName:
                    {
                        internalKey = "USERFULLNAME";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CurrentUser_UserName:
                    {
                        internalKey = "USERLOGINNAME";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CurrentUser_Position_Id:
                case EQueryEngineInternalParam.Case_CurrentUser_Position_DisplayName:
                    {
                        internalKey = "USERPOSITION";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CurrentUser_Role_Id:
                    {
                        internalKey = "USERROLE";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CurrentUser_Skill_Id:
                    {
                        internalKey = "USERSKILL";
                        break;
                    }
                case EQueryEngineInternalParam.Case_CurrentUser_Location_Id:
                    {
                        internalKey = "USERLOCATION";
                        break;
                    }
                // These four keys share the PREVASSIGNED stem. The id member is named
                // Case_Previous_Id rather than following the Case_PreviousUser_ pattern of the
                // three after it.
                case EQueryEngineInternalParam.Case_Previous_Id:
                    {
                        internalKey = "IDPREVASSIGNED";
                        break;
                    }
                case EQueryEngineInternalParam.Case_PreviousUser_FullName:
                    {
                        internalKey = "PREVASSIGNEDFULLNAME";
                        break;
                    }
                case EQueryEngineInternalParam.Case_PreviousUser_UserName:
                    {
                        internalKey = "PREVASSIGNEDLOGINNAME";
                        break;
                    }
                case EQueryEngineInternalParam.Case_PreviousUser_Position_Name:
                    {
                        internalKey = "PREVASSIGNEDPOSITION";
                        break;
                    }

                // Gives USERS, with none of the ID, FULLNAME or LOGINNAME parts that the other
                // user keys carry.
                case EQueryEngineInternalParam.Case_CurrentUser_AllUsers:
                    {
                        internalKey = "USERS";
                        break;
                    }

                case EQueryEngineInternalParam.Case_UserFavorites:
                    {
                        internalKey = "USERFAVORITES";
                        break;
                    }
                case EQueryEngineInternalParam.Workitem_Id:
                    {
                        internalKey = "IDWORKITEM";
                        break;
                    }
                case EQueryEngineInternalParam.Workflow_AtRiskTime:
                    {
                        internalKey = "ATRISKTIMEMIN";
                        break;
                    }
                case EQueryEngineInternalParam.Live_Process_Guid:
                    {
                        internalKey = "GUIDADHOCPROCESS";
                        break;
                    }
                case EQueryEngineInternalParam.Live_Task_Guid:
                    {
                        internalKey = "GUIDADHOCTASK";
                        break;
                    }
                // Any enum value without a case here throws a plain System.Exception with the
                // message "Invalid Internal Field" and no value in it. This includes a number
                // accepted by TryGetParam that no member defines. A new enum member needs a
                // matching case before it can be passed here.
                default:
                    {
                        throw new System.Exception("Invalid Internal Field");
                    }
            }

            // Example: Workflow_AtRiskTime gives "I_ATRISKTIMEMIN" by default and "ATRISKTIMEMIN"
            // when addPrefix is false.
            if (addPrefix)
            {
                return "I_" + internalKey;
            }

            return internalKey;
        }
    }
}
