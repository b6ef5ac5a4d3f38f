/*
 * Turns an assignation value object into three assignment preconditions for an ad hoc task and
 * stores them, and also looks up or deletes a task's stored assignation. Update reads the task's
 * type through the task service. It then builds a user/group precondition, a predefined-type
 * precondition and a selected-property precondition, in that order, and hands them with the
 * selected performer type to the repository inside the engine client's change set. The engine
 * client also supplies the user-id property and the table of predefined expressions. DeleteByTask
 * uses FindByIdTask to learn the stored assignation's id before deleting it.
 */
namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service
{
    #region Imports

    using System;
    using System.Collections.Generic;
    using Prirenor.Injection.Attributes;
    using Prirenor.Metadata.MetadataManager;
    using Prirenor.Metadata.Process.AdHoc;
    using Prirenor.Metadata.ProcessEngine.Assignations;
    using PrireNor.Web.Interfaces.AdhocProcesses;
    using PrireNor.Web.Interfaces.AdhocProcesses.Model;
    using Condition = Prirenor.Metadata.ProcessEngine.Assignations.Condition;

    #endregion

    /// <summary>
    /// Class for manage task assignations relative to live processes.
    /// </summary> 
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class LiveProcessAssignationService : ILiveProcessAssignationService
    {
        /// <summary>
        /// Suffix joined to the selected property's name to form the data-binding path, so a
        /// property named manager yields manager.idUser.
        /// </summary>
        private const string IDUSERPROPERTY = "idUser";       
        private readonly ILiveProcessTaskService taskService;        
        private readonly ILiveProcessEngineClient liveProcessEngineClient;        
        private readonly ILiveProcessAssignationRepository assignationRepository;

        /// <summary>
        /// Constructor of Service
        /// </summary>
        /// <param name="taskService">Instance of service that manage "Task"</param>         
        /// <param name="liveProcessEngineClient">Instance of LiveProcessEngine</param>
        /// <param name="assignationRepository">Instance of interface that manage Assignation</param>            
        public LiveProcessAssignationService(ILiveProcessTaskService taskService,            
            ILiveProcessEngineClient liveProcessEngineClient, ILiveProcessAssignationRepository assignationRepository)
        {
            this.taskService = taskService;            
            this.liveProcessEngineClient = liveProcessEngineClient;
            this.assignationRepository = assignationRepository;
        }

        /// <summary>
        /// Update Assignation of a task
        /// </summary>
        /// <param name="assignation">assignation value object</param>        
        public void Update(AssignationVO assignation)
        {
            // The task type decides the method of the user/group precondition, so it is read
            // before any precondition is built; the result of GetTask is dereferenced directly, so
            // the task must exist.
            var taskType = GetTaskType(assignation.ProcessId, assignation.TaskId);
            // All three preconditions are built on every update, whichever performer type is
            // selected; the selected type travels separately to the repository.
            List<Precondition> preconditions = new List<Precondition>
            {
                AddPreconditionWhenUsersGroup(assignation, taskType),
                AddPreconditionPredefinedType(assignation, taskType),
                AddPreconditionWhenSelectedProperty(assignation, taskType)
            };

            // The repository call is wrapped in a lambda so the engine client runs it as part of
            // its change set; the lambda captures the preconditions list built above.
            liveProcessEngineClient.ExecuteChangeSet(() => { assignationRepository.CreateOrUpdateAdhocAssignation(assignation.TaskId, preconditions, assignation.SelectedPerformerType); }, null, null);
        }

        /// <summary>
        /// Builds a rule-type precondition whose single rule matches the user whose id property
        /// equals the id read through the chosen process property's binding path, under an And
        /// condition.
        /// </summary>
        private Precondition AddPreconditionWhenSelectedProperty(AssignationVO assignation, AdhocTaskType taskType)
        {
            Precondition preconditionWhenSelectedProperty = new Precondition()
            {
                Method = AssignationMethod.AssignByList,
                Type = PerformersType.RuleType
            };

            preconditionWhenSelectedProperty.Condition = new Condition()
            {
                Operator = Operator.And,
                Rules = new List<AssignationRule>()
            };

            preconditionWhenSelectedProperty.Condition.Rules = new List<AssignationRule>()
            {
                new AssignationRule()
                {
                    Type = AssignationRuleType.UserProperty,
                    Operator = RuleOperator.Equals,
                    Property = GetUserPropertyUserId(),
                    DataBinding = BuildDataBinding(assignation) 
                }
            };

            return preconditionWhenSelectedProperty;
        }

        /// <summary>
        /// Null-conditional access keeps a missing assignation or selected property from throwing:
        /// the name becomes null, which concatenates as empty, and the path is just .idUser.
        /// </summary>
        private static BaXpath BuildDataBinding(AssignationVO assignation)
        {
            return new BaXpath()
            {
                Xpath = assignation?.SelectedProperty?.Name + "." + IDUSERPROPERTY,
            };
        }

        /// <summary>
        /// Builds a predefined-type precondition whose single rule compares the user-id property
        /// with the expression for the chosen predefined type; both the rule type and the
        /// expression fall back to Initiator when no type is chosen.
        /// </summary>
        private Precondition AddPreconditionPredefinedType(AssignationVO assignation, AdhocTaskType taskType)
        {
            Precondition preconditionPredefinedType = new Precondition()
            {
                Method = AssignationMethod.AssignByList,
                Type = PerformersType.PredefinedType
            };

            preconditionPredefinedType.Condition = new Condition()
            {
                Operator = Operator.Or,
                Rules = new List<AssignationRule>()
            };

            preconditionPredefinedType.Condition.Rules = new List<AssignationRule>()
            {
                new AssignationRule()
                {
                    Type = ConvertToEnumAssignationRuleType(assignation.PredefinedAssignationType),
                    Operator = RuleOperator.Equals,                    
                    Expression = CalculateExpression(assignation),
                    Property = GetUserPropertyUserId()
                }
            };
            return preconditionPredefinedType;               
        }

        private Guid? GetUserPropertyUserId()
        {
            return liveProcessEngineClient.GetUserPropertyUserId();
        }

        /// <summary>
        /// Picks the engine's stored expression for the predefined type: no chosen type gives the
        /// Initiator entry, Self leaves the result null, and any other type gives its own entry. A
        /// type absent from the dictionary throws KeyNotFoundException, and an entry holding null
        /// throws on .Value.
        /// </summary>
        private Guid? CalculateExpression(AssignationVO assignation)
        {
            Guid? expression = default;

            Dictionary<PredefinedAssignationType?, Guid?> listExpressionAssignationPredefined = liveProcessEngineClient.GetExpressionsAssignationPredefined();

            if (assignation.PredefinedAssignationType.HasValue)
            {
                if (assignation.PredefinedAssignationType.Value != PredefinedAssignationType.Self)
                {
                    expression = listExpressionAssignationPredefined[assignation.PredefinedAssignationType].Value;
                }
            }
            else
            {
                expression = listExpressionAssignationPredefined[PredefinedAssignationType.Initiator].Value;
            }            

            return expression;            
        }

        /// <summary>
        /// Starts from the default instance and keeps its AssignByList method for Start tasks; for
        /// other tasks the caller's method replaces the default PerformerAssignationType. The
        /// default rule list is replaced by one UserGroup rule carrying the caller's users and
        /// groups, under the default Or operator.
        /// </summary>
        private Precondition AddPreconditionWhenUsersGroup(AssignationVO assignation, AdhocTaskType taskType)
        {
            Precondition preconditionWhenUsersGroup = GetDefaultPreconditionInstance(taskType);
            preconditionWhenUsersGroup.Method = taskType != AdhocTaskType.Start ? assignation.Method : preconditionWhenUsersGroup.Method;

            preconditionWhenUsersGroup.Type = PerformersType.List;

            preconditionWhenUsersGroup.Condition.Rules = new List<AssignationRule>()
            {
                new AssignationRule()
                {
                    Type = AssignationRuleType.UserGroup,
                    Operator = RuleOperator.Equals,
                    Users = assignation.Users,
                    Groups = assignation.Groups
                }
            };

            return preconditionWhenUsersGroup;
        }

        /// <summary>
        /// Maps Parent and Self to their own rule types; null and every other value fall to
        /// Initiator, matching the Initiator fallback in CalculateExpression.
        /// </summary>
        private AssignationRuleType ConvertToEnumAssignationRuleType(PredefinedAssignationType? type)
        {
            return type switch
            {
                PredefinedAssignationType.Parent => AssignationRuleType.Parent,
                PredefinedAssignationType.Self => AssignationRuleType.Self,
                _ => AssignationRuleType.Initiator,
            };
        }

        /// <summary>
        /// Delete assignations by task
        /// </summary>
        /// <param name="taskId">the task id</param>
        public void DeleteByTask(Guid taskId)
        {
            // The stored assignation is fetched first because its id is needed for the delete;
            // when the task has none, nothing is deleted and no change set runs.
            Prirenor.Metadata.ProcessEngine.Assignations.Assignations assignation = FindByIdTask(taskId);

            if (assignation != null)
            {
                // The id is read with .Value, so a stored assignation without an id throws here.
                liveProcessEngineClient.ExecuteChangeSet(() => { assignationRepository.Delete(taskId, assignation.Id.Value); }, null, null);                
            }            
        }


        /// <summary>
        /// gets the Assignation of the task
        /// </summary>
        /// <param name="taskId">task id</param>
        /// <returns>the Assignation of the task</returns>
        public Prirenor.Metadata.ProcessEngine.Assignations.Assignations FindByIdTask(Guid taskId)
        {
            return assignationRepository.GetByParentId(taskId);
        }

        private AdhocTaskType GetTaskType(Guid processId, Guid taskId)
        {
            return taskService.GetTask(processId, taskId).TaskType;
        }

        /// <summary>
        /// The method is AssignByList for Start tasks and PerformerAssignationType for all others;
        /// the condition holds one UserGroup rule with no users or groups, under Or.
        /// </summary>
        private Precondition GetDefaultPreconditionInstance(AdhocTaskType taskType)
        {
            return new Precondition
            {
                Method = taskType == AdhocTaskType.Start ? AssignationMethod.AssignByList : AssignationMethod.PerformerAssignationType,
                Condition = new Condition
                {
                    Operator = Operator.Or,
                    Rules = new List<AssignationRule>
                    {
                        new AssignationRule
                        {
                            Type = AssignationRuleType.UserGroup,
                            Operator = RuleOperator.Equals,
                        }
                    }
                }
            };
        }
    }
}
