/*
 * Declares the lookups the rule debugger browses: processes, the tasks of a process, the rules
 * attached to a task and event, and the case details for a radNumber. Overloads add a text filter.
 */
using System;
using System.Collections.Generic;
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using PrireNor.Rules.DynamicTracer.Services.Model;

namespace PrireNor.Rules.DynamicTracer.Services;

/// <summary>
/// The processes, tasks, case information and script rules the rule debugger offers.
/// </summary>
public interface IDynamicTracerRuleServices
{
    List<DynamicTracerRuleProcessVO> GetProcess();
    List<DynamicTracerRuleProcessVO> GetProcess(string filter);
    List<DynamicTracerRuleTaskVO> GetTaskByProcess(Guid idProcess);
    List<DynamicTracerRuleTaskVO> GetTaskByProcess(Guid idProcess, string filter);
    DynamicTracerAllInformationVO GetAllInformation(string radNumber);
    List<DynamicTracerRuleRuleVO> GetRulesByTaskAndEvent(Guid guidTask, EventType eventType);
    List<DynamicTracerRuleRuleVO> GetRulesByTaskAndEvent(Guid guidTask, EventType eventType, String filter);
    DynamicTracerRuleRuleVO GetRulesByGuid(Guid guidRules);
    /// <summary>
    /// Unlike GetRulesByGuid, this returns the full metadata Rule rather than the debugger view
    /// object.
    /// </summary>
    Prirenor.Metadata.Rule GetRulesByGuidAll(Guid guidRule);
}
