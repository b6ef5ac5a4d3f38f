/*
 * Maps one event definition at a time between BPMN 2.0 and XPDL trigger or result objects, which
 * come from both the XPDL and the XPDL22 entity namespaces. Persist switches on
 * EventDefinitionType and returns the matching XPDL object as a plain object. For message and
 * link, isThrow picks THROW or CATCH; for signal it only ever sets THROW. Load works the other way
 * by testing the runtime type of the XPDL object and building the BPMN counterpart. Message ids go
 * through ElementIdAdapter, and timer values pass through BPMN20ModelUtil in both directions.
 * Types with no counterpart produce null on either side.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using XPDLModel = PrireNor.PM.BusinessEntities.XPDL22;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.EventDefinitions
{
    /// <summary>
    /// Encapsulates event definitions adapter.
    /// </summary>
    internal class EventDefinitionAdapter
    {
        /// <summary>
        /// Holds instance of <see cref="ElementIdAdapter"/>.
        /// </summary>
        private readonly ElementIdAdapter _elementIdAdapter;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventDefinitionAdapter"/> class.
        /// </summary>
        /// <param name="elementIdAdapter">The element id adapter.</param>
        public EventDefinitionAdapter(ElementIdAdapter elementIdAdapter)
        {
            // Only Load uses this adapter, to turn the XPDL message id string back into a BPMN id.
            _elementIdAdapter = elementIdAdapter;
        }

        /// <summary>
        /// Persists the model from bpmn notation to the xpdl notation.
        /// </summary>
        /// <param name="bpmnEventDefinition">The BPMN event definition.</param>
        /// <param name="isThrow">if set to <c>true</c> [allow throw].</param>
        /// <returns>
        /// The element declared as the XPDL event definition for
        /// the incomming BPMN model.
        /// </returns>
        public object Persist(EventDefinition bpmnEventDefinition, bool isThrow)
        {
            // Each case casts to the concrete class that the type value implies, so a definition
            // whose class does not match its EventDefinitionType throws InvalidCastException.
            switch (bpmnEventDefinition.EventDefinitionType)
            {
                case EventDefinitionType.Message:
                    // The BPMN definition's own id and display name become the XPDL Message
                    // element; Load rebuilds the id through ElementIdAdapter.GetId.
                    PrireNor.PM.BusinessEntities.XPDL.TriggerResultMessage xpdlEventDefanitionMessage = new PrireNor.PM.BusinessEntities.XPDL.TriggerResultMessage();
                    MessageEventDefinition bpmnMessageEventDefinition = (MessageEventDefinition)bpmnEventDefinition;
                    xpdlEventDefanitionMessage.Message = new PrireNor.PM.BusinessEntities.XPDL.MessageType();
                    xpdlEventDefanitionMessage.Message.Id = bpmnMessageEventDefinition.Id.ToString();
                    xpdlEventDefanitionMessage.Message.Name = bpmnMessageEventDefinition.DisplayName;

                    if (isThrow)
                    {
                        xpdlEventDefanitionMessage.CatchThrow = PrireNor.PM.BusinessEntities.XPDL.TriggerResultMessageCatchThrow.THROW;
                    }
                    else
                    {
                        xpdlEventDefanitionMessage.CatchThrow = PrireNor.PM.BusinessEntities.XPDL.TriggerResultMessageCatchThrow.CATCH;
                    }

                    return xpdlEventDefanitionMessage;
                case EventDefinitionType.Timer:
                    PrireNor.PM.BusinessEntities.XPDL.TriggerTimer xpdlEventDefanitionTimer = new PrireNor.PM.BusinessEntities.XPDL.TriggerTimer();
                    var bpmnTimerEventDefinition = (TimerEventDefinition)bpmnEventDefinition;
                    // A timer with no definition or no text returns an empty TriggerTimer with
                    // neither TimeCycle nor TimeDate; only the first text entry is ever read.
                    if (bpmnTimerEventDefinition.TimerDefinition != null && bpmnTimerEventDefinition.TimerDefinition.Text != null && bpmnTimerEventDefinition.TimerDefinition.Text.Length > 0)
                    {
                        if (bpmnTimerEventDefinition.TimerDefinitionType == TimerDefinitionType.timeCycle)
                        {
                            // A cycle starting with "R" is taken as an ISO 8601 repeating interval
                            // and copied unchanged, as is a cycle without a space; any other cycle
                            // is expected as "count period" separated by a space and converted to
                            // an ISO 8601 duration.
                            if (!bpmnTimerEventDefinition.TimerDefinition.Text[0].StartsWith("R") && bpmnTimerEventDefinition.TimerDefinition.Text[0].Contains(" "))
                            {
                                // For "3 days", count is "3" and period is "days". Any words after
                                // the second are ignored, because only the first two parts are
                                // read.
                                string[] value = bpmnTimerEventDefinition.TimerDefinition.Text[0].Split(' ');
                                string count = value[0];
                                string period = value[1];
                                xpdlEventDefanitionTimer.TimeCycle = BPMN20ModelUtil.GetISO8601TimeSpan(count, period);
                            }
                                // supoport for iso repeatable date
                            else
                            {
                                xpdlEventDefanitionTimer.TimeCycle = bpmnTimerEventDefinition.TimerDefinition.Text[0];
                            }
                        }
                        else if (bpmnTimerEventDefinition.TimerDefinitionType == TimerDefinitionType.timeDate)
                        {
                            // A timer whose type is neither timeCycle nor timeDate falls through
                            // and returns an empty TriggerTimer.
                            xpdlEventDefanitionTimer.TimeDate = BPMN20ModelUtil.GetISO8601DateTime(bpmnTimerEventDefinition.TimerDefinition.Text[0]);
                        }
                    }

                    return xpdlEventDefanitionTimer;
                case EventDefinitionType.Conditional:
                    ConditionalEventDefinition bpmnConditionalEventDefinition = (ConditionalEventDefinition)bpmnEventDefinition;
                    XPDLModel.TriggerConditional xpdlEventDefanitionConditional = new XPDLModel.TriggerConditional();
                    // The display name becomes ConditionName, and an Expression is created only
                    // when a Condition exists, so a missing condition leaves Expression null.
                    xpdlEventDefanitionConditional.ConditionName = bpmnConditionalEventDefinition.DisplayName;
                    if (bpmnConditionalEventDefinition.Condition != null)
                    {
                        xpdlEventDefanitionConditional.Expression = new XPDLModel.ExpressionType();
                        xpdlEventDefanitionConditional.Expression.Text = bpmnConditionalEventDefinition.Condition.Text;
                    }

                    return xpdlEventDefanitionConditional;
                case EventDefinitionType.Link:
                    LinkEventDefinition bpmnLinkEventDefinition = (LinkEventDefinition)bpmnEventDefinition;
                    PrireNor.PM.BusinessEntities.XPDL.TriggerResultLink xpdlEventDefanitionLink = new PrireNor.PM.BusinessEntities.XPDL.TriggerResultLink();
                    // An empty link name is written as null; Load maps a null or empty name back
                    // to string.Empty.
                    xpdlEventDefanitionLink.Name = string.IsNullOrEmpty(bpmnLinkEventDefinition.DisplayName) ? null : bpmnLinkEventDefinition.DisplayName;

                    if (isThrow)
                    {
                        xpdlEventDefanitionLink.CatchThrow = PrireNor.PM.BusinessEntities.XPDL.TriggerResultLinkCatchThrow.THROW;
                    }
                    else
                    {
                        xpdlEventDefanitionLink.CatchThrow = PrireNor.PM.BusinessEntities.XPDL.TriggerResultLinkCatchThrow.CATCH;
                    }

                    return xpdlEventDefanitionLink;
                case EventDefinitionType.Signal:
                    SignalEventDefinition bpmnSignalEventDefinition = (SignalEventDefinition)bpmnEventDefinition;
                    PrireNor.PM.BusinessEntities.XPDL.TriggerResultSignal xpdlEventDefanitionSignal = new PrireNor.PM.BusinessEntities.XPDL.TriggerResultSignal();
                    xpdlEventDefanitionSignal.Name = bpmnSignalEventDefinition.DisplayName;
                    // Only THROW is set here; a catching signal keeps whatever CatchThrow the new
                    // TriggerResultSignal starts with.
                    if (isThrow)
                    {
                        xpdlEventDefanitionSignal.CatchThrow = PrireNor.PM.BusinessEntities.XPDL.TriggerResultSignalCatchThrow.THROW;
                    }

                    return xpdlEventDefanitionSignal;
                case EventDefinitionType.Compensation:
                    CompensateEventDefinition bpmnCompensateEventDefinition = (CompensateEventDefinition)bpmnEventDefinition;
                    XPDLModel.TriggerResultCompensation xpdlEventDefanitionCompensation = new XPDLModel.TriggerResultCompensation();
                    // WaitForCompletion is always copied. The activity id is stored as a string,
                    // and Load restores it as ActivityRef rather than Activity.
                    xpdlEventDefanitionCompensation.WaitForCompletion = bpmnCompensateEventDefinition.WaitForCompletion;

                    if (bpmnCompensateEventDefinition.Activity != null)
                    {
                        xpdlEventDefanitionCompensation.ActivityId = bpmnCompensateEventDefinition.Activity.Id.ToString();
                    }

                    return xpdlEventDefanitionCompensation;
                case EventDefinitionType.Error:
                    ErrorEventDefinition bpmnErrorEventDefinition = (ErrorEventDefinition)bpmnEventDefinition;
                    XPDLModel.ResultError xpdlEventDefanitionError = new XPDLModel.ResultError();
                    // Only the error code is copied; a definition without an Error yields a
                    // ResultError with no code.
                    if (bpmnErrorEventDefinition.Error != null)
                    {
                        xpdlEventDefanitionError.ErrorCode = bpmnErrorEventDefinition.Error.ErrorCode;
                    }

                    return xpdlEventDefanitionError;
                case EventDefinitionType.Cancel:
                    // Cancel and Terminate produce no XPDL object, so callers receive null for
                    // them.
                    return null;
                case EventDefinitionType.Terminate:
                    return null;
                case EventDefinitionType.Escalation:
                    EscalationEventDefinition bpmnEscalationEventDefinition = (EscalationEventDefinition)bpmnEventDefinition;
                    XPDLModel.TriggerEscalation xpdlEventDefanitionEscalation = new XPDLModel.TriggerEscalation();
                    if (bpmnEscalationEventDefinition.Escalation != null)
                    {
                        xpdlEventDefanitionEscalation.EscalationCode = bpmnEscalationEventDefinition.Escalation.EscalationCode;
                    }

                    return xpdlEventDefanitionEscalation;
                case EventDefinitionType.Multiple:
                    // Multiple and any unlisted type leave the switch and return null from the end
                    // of the method.
                    break;
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Loads the adapter the specified XPDL event definition; also loads in the referenced
        /// workflow model.
        /// </summary>
        /// <param name="xpdlEventDefinition">The XPDL event definition.</param>
        /// <returns>
        /// Returns the element loaded as the XPDL event definition
        /// </returns>
        public EventDefinition Load(object xpdlEventDefinition)
        {
            // These locals are used only by the timer branch to split a "count period" cycle.
            string[] time;
            string timeCount;
            string timeCountPeriod;
            // Types are tested in a fixed order with "is". A null input matches none of them and
            // reaches the final return null.
            if (xpdlEventDefinition is PrireNor.PM.BusinessEntities.XPDL.TriggerResultMessage)
            {
                PrireNor.PM.BusinessEntities.XPDL.TriggerResultMessage xpdlEventDefanitionMessage = (PrireNor.PM.BusinessEntities.XPDL.TriggerResultMessage)xpdlEventDefinition;
                // A message trigger without a Message element produces no definition and falls
                // through to return null.
                if (xpdlEventDefanitionMessage.Message != null)
                {
                    MessageEventDefinition bpmnEventDefanitionMessage = new MessageEventDefinition();
                    bpmnEventDefanitionMessage.Id = _elementIdAdapter.GetId(xpdlEventDefanitionMessage.Message.Id);
                    bpmnEventDefanitionMessage.DisplayName = xpdlEventDefanitionMessage.Message.Name;

                    return bpmnEventDefanitionMessage;
                }
            }
            else if (xpdlEventDefinition is PrireNor.PM.BusinessEntities.XPDL.TriggerTimer)
            {
                PrireNor.PM.BusinessEntities.XPDL.TriggerTimer xpdlEventDefanitionTimer = (PrireNor.PM.BusinessEntities.XPDL.TriggerTimer)xpdlEventDefinition;
                TimerEventDefinition bpmnEventDefanitionTimer = new TimerEventDefinition();
                // TimerDefinition is always created, so a timer with neither cycle nor date still
                // returns a definition, with an empty expression and the default timer type.
                bpmnEventDefanitionTimer.TimerDefinition = new Expression();
                if (!string.IsNullOrEmpty(xpdlEventDefanitionTimer.TimeCycle))
                {
                    // Converts the cycle in place on the XPDL object, so the source model is
                    // changed by loading. As on persist, only a cycle that does not start with "R"
                    // and contains a space is converted.
                    if (!xpdlEventDefanitionTimer.TimeCycle.StartsWith("R") && xpdlEventDefanitionTimer.TimeCycle.Contains(" "))
                    {
                        time = xpdlEventDefanitionTimer.TimeCycle.Split(' ');
                        timeCount = time[0];
                        timeCountPeriod = time[1];
                        // For "2 hours", timeCount is "2" and timeCountPeriod is "hours", and the
                        // converted value replaces TimeCycle before it is copied below.
                        xpdlEventDefanitionTimer.TimeCycle = BPMN20ModelUtil.GetISO8601TimeSpan(timeCount, timeCountPeriod);
                    } // support for iso repeatable date
                    
                        // Runs for both copied and converted cycles; only the "count period" form
                        // passes through the conversion first.
                        bpmnEventDefanitionTimer.TimerDefinition.Text = new string[] { xpdlEventDefanitionTimer.TimeCycle };
                        bpmnEventDefanitionTimer.TimerDefinitionType = TimerDefinitionType.timeCycle;
                    
                }
                else if (!string.IsNullOrEmpty(xpdlEventDefanitionTimer.TimeDate))
                {
                    // A date is only used when TimeCycle is empty, so a cycle wins when both are
                    // present.
                    bpmnEventDefanitionTimer.TimerDefinition.Text = new string[] { BPMN20ModelUtil.GetISO8601DateTime(xpdlEventDefanitionTimer.TimeDate) };
                    bpmnEventDefanitionTimer.TimerDefinitionType = TimerDefinitionType.timeDate;
                }

                return bpmnEventDefanitionTimer;
            }
            else if (xpdlEventDefinition is XPDLModel.TriggerConditional)
            {
                XPDLModel.TriggerConditional xpdlEventDefanitionConditional = (XPDLModel.TriggerConditional)xpdlEventDefinition;
                ConditionalEventDefinition bpmnEventDefanitionConditional = new ConditionalEventDefinition();
                // This mirrors Persist: the condition name becomes the display name, and a
                // Condition is built only when an Expression is present.
                bpmnEventDefanitionConditional.DisplayName = xpdlEventDefanitionConditional.ConditionName;
                if (xpdlEventDefanitionConditional.Expression != null)
                {
                    bpmnEventDefanitionConditional.Condition = new PrireNor.PM.BusinessEntities.BPMN20.Expression();
                    bpmnEventDefanitionConditional.Condition.Text = xpdlEventDefanitionConditional.Expression.Text;
                }

                return bpmnEventDefanitionConditional;
            }
            else if (xpdlEventDefinition is PrireNor.PM.BusinessEntities.XPDL.TriggerResultLink)
            {
                PrireNor.PM.BusinessEntities.XPDL.TriggerResultLink xpdlEventDefanitionLink = (PrireNor.PM.BusinessEntities.XPDL.TriggerResultLink)xpdlEventDefinition;
                LinkEventDefinition bpmnEventDefanitionLink = new LinkEventDefinition();
                bpmnEventDefanitionLink.DisplayName = string.IsNullOrEmpty(xpdlEventDefanitionLink.Name) ? string.Empty : xpdlEventDefanitionLink.Name;

                return bpmnEventDefanitionLink;
            }
            else if (xpdlEventDefinition is PrireNor.PM.BusinessEntities.XPDL.TriggerResultSignal)
            {
                PrireNor.PM.BusinessEntities.XPDL.TriggerResultSignal xpdlEventDefanitionSignal = (PrireNor.PM.BusinessEntities.XPDL.TriggerResultSignal)xpdlEventDefinition;
                SignalEventDefinition bpmnEventDefanitionSignal = new SignalEventDefinition();
                // CatchThrow is not read here, so a loaded signal definition carries no catch or
                // throw information.
                bpmnEventDefanitionSignal.DisplayName = xpdlEventDefanitionSignal.Name;

                return bpmnEventDefanitionSignal;
            }
            else if (xpdlEventDefinition is XPDLModel.TriggerResultCompensation)
            {
                XPDLModel.TriggerResultCompensation xpdlEventDefanitionCompensation = (XPDLModel.TriggerResultCompensation)xpdlEventDefinition;
                CompensateEventDefinition bpmnEventDefanitionCompensation = new CompensateEventDefinition();
                bpmnEventDefanitionCompensation.WaitForCompletion = xpdlEventDefanitionCompensation.WaitForCompletion;
                // The activity reference is set only for a non-empty id, while WaitForCompletion
                // is always copied.
                if (!string.IsNullOrEmpty(xpdlEventDefanitionCompensation.ActivityId))
                {
                    bpmnEventDefanitionCompensation.ActivityRef = new System.Xml.XmlQualifiedName(xpdlEventDefanitionCompensation.ActivityId);
                }

                return bpmnEventDefanitionCompensation;

            }
            else if (xpdlEventDefinition is XPDLModel.ResultError)
            {
                XPDLModel.ResultError xpdlEventDefanitionError = (XPDLModel.ResultError)xpdlEventDefinition;
                ErrorEventDefinition bpmnEventDefanitionError = new ErrorEventDefinition();
                // An Error is always created, even when ErrorCode is null. A BPMN definition
                // persisted without an Error therefore loads back with an empty Error object.
                bpmnEventDefanitionError.Error = new PrireNor.PM.BusinessEntities.BPMN20.Error();
                bpmnEventDefanitionError.Error.ErrorCode = xpdlEventDefanitionError.ErrorCode;

                return bpmnEventDefanitionError;

            }
            else if (xpdlEventDefinition is XPDLModel.TriggerEscalation)
            {
                XPDLModel.TriggerEscalation xpdlEventDefanitionEscalation = (XPDLModel.TriggerEscalation)xpdlEventDefinition;
                EscalationEventDefinition bpmnEventDefanitionEscalation = new EscalationEventDefinition();
                // As with errors, an Escalation object is always created here, whatever
                // EscalationCode holds.
                bpmnEventDefanitionEscalation.Escalation = new Escalation();
                bpmnEventDefanitionEscalation.Escalation.EscalationCode = xpdlEventDefanitionEscalation.EscalationCode;

                return bpmnEventDefanitionEscalation;
            }

            // Any XPDL object that matches none of the types above yields null.
            return null;
        }
    }
}
