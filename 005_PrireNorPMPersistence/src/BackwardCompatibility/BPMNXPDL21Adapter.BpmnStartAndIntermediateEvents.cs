/*
 * Converts XPDL event activities into BPMN start and intermediate event objects. Each method takes
 * the XPDL payload from eventActivity.Item, switches on its Trigger value, and appends one or more
 * event-detail objects to the new BPMN event's Trigger collection. The trigger-specific data sits
 * in a second Item on the XPDL event, and its runtime type is tested with as or is before it is
 * read. Several trigger kinds are translated only when the adapter's ApplicationType is Modeler,
 * so other application types get an event without that detail. Trigger values the switch does not
 * handle fall to default and return the event with no detail added.
 */
using System;

using PrireNor.PM.BusinessEntities.XPDL;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN;
using ResultError = PrireNor.PM.BusinessEntities.XPDL22.ResultError;
using TriggerConditional = PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional;
using TriggerRule = PrireNor.PM.BusinessEntities.XPDL22.TriggerRule;
using Condition = PrireNor.PM.BusinessEntities.BPMN.Condition;
using ApplicationType = PrireNor.PM.BusinessEntities.ApplicationType;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    public partial class BPMNXPDL21Adapter
    {
        /// <summary>
        /// Builds a BPMN StartEvent, returned as a FlowObject, from an XPDL22 Event whose Item is
        /// expected to be an XPDL StartEvent. The trigger's own data is read from xev.Item, whose
        /// expected type depends on the Trigger value.
        /// </summary>
        private PrireNor.PM.BusinessEntities.BPMN.FlowObject processStartEvent(PrireNor.PM.BusinessEntities.XPDL22.Event eventActivity)
        {
            PrireNor.PM.BusinessEntities.BPMN.StartEvent sev = new PrireNor.PM.BusinessEntities.BPMN.StartEvent();
            PrireNor.PM.BusinessEntities.XPDL.StartEvent xev = eventActivity.Item as PrireNor.PM.BusinessEntities.XPDL.StartEvent;
            switch (xev.Trigger)
            {
                case StartEventTrigger.Message:
                    MessageEventDetail med = new MessageEventDetail();
                    // The message implementation is mapped by GetStartImplementation. Nothing is
                    // read from xev.Item for a message start.
                    med.Implementation = GetStartImplementation(xev.Implementation);
                    sev.Trigger.Add(med);
                    break;

                case StartEventTrigger.Timer:
                    // Both TimeCycle and TimeDate expression objects are always created, even when
                    // Item is null, so readers of the detail find two expression objects. Only
                    // their bodies come from the TriggerTimer. For example, a timer with only
                    // TimeCycle set yields a TimeDate expression whose body is copied from the
                    // unset TimeDate field.
                    TimerEventDetail ted = new TimerEventDetail();
                    ted.TimeCycle = new TimeDateExpression();
                    if (xev.Item != null)
                    {
                        ted.TimeCycle.ExpressionBody = (xev.Item as TriggerTimer).TimeCycle;
                    }
                    ted.TimeDate = new TimeDateExpression();
                    if (xev.Item != null)
                    {
                        ted.TimeDate.ExpressionBody = (xev.Item as TriggerTimer).TimeDate;
                    }
                    sev.Trigger.Add(ted);
                    break;

                case StartEventTrigger.Conditional:
                    // Conditional start triggers are converted only for the Modeler application
                    // type. For any other type this case adds nothing, and the start event carries
                    // no conditional detail.
                    if (ApplicationType == ApplicationType.Modeler)
                    {
                        ConditionalEventDetail ced = new ConditionalEventDetail();
                        TriggerConditional tc = xev.Item as TriggerConditional;
                        // If Item is not a TriggerConditional, the detail is still added, but
                        // without a ConditionRef.
                        if (tc != null)
                        {
                            ced.ConditionRef = new Condition();
                            ced.ConditionRef.Name = tc.ConditionName;
                            PrireNor.PM.BusinessEntities.XPDL22.ExpressionType xet = tc.Expression;
                            if (xet != null)
                            {
                                // Only the first Text entry becomes the expression body. For
                                // example, Text = {"a > 1", "b < 2"} gives the body "a > 1". The
                                // intermediate Rule case below joins every entry instead.
                                if (xet.Text != null && xet.Text.Length > 0)
                                {
                                    ced.ConditionRef.ConditionExpression = new Expression();
                                    ced.ConditionRef.ConditionExpression.ExpressionBody = xet.Text[0];
                                }
                            }
                        }
                        sev.Trigger.Add(ced);
                    }
                    break;

                // Rule start triggers are not gated by ApplicationType. The rule's name and body
                // are carried in a ConditionalEventDetail, the same detail type used for
                // conditional triggers.
                case StartEventTrigger.Rule:
                    {
                        ConditionalEventDetail ced = new ConditionalEventDetail();
                        TriggerRule tr = xev.Item as TriggerRule;
                        if (tr != null)
                        {
                            ced.ConditionRef = new Condition();
                            ced.ConditionRef.Name = tr.RuleName;
                            ced.ConditionRef.ConditionExpression = new Expression();
                            ced.ConditionRef.ConditionExpression.ExpressionBody = tr.RuleBody;
                        }
                        sev.Trigger.Add(ced);
                    }
                    break;

                // The signal data may be a TriggerResultSignal or, failing that, a
                // TriggerResultLink whose ProcessRef becomes the signal name. IsThrow is set to
                // true only for a Throw signal. For a link it is copied only when IsThrowSpecified
                // is true, and otherwise left at the detail's default.
                case StartEventTrigger.Signal:
                    {
                        SignalEventDetail sed = new SignalEventDetail();
                        TriggerResultSignal trs = xev.Item as TriggerResultSignal;
                        if (trs != null)
                        {
                            sed.SignalRef.Name = trs.Name;
                            if (trs.CatchThrow == TriggerResultSignalCatchThrow.Throw)
                            {
                                sed.IsThrow = true;
                            }
                        }
                        else
                        {
                            TriggerResultLink trl = xev.Item as TriggerResultLink;
                            if (trl != null)
                            {
                                sed.SignalRef.Name = trl.ProcessRef;
                                if (trl.IsThrowSpecified)
                                {
                                    sed.IsThrow = trl.IsThrow;
                                }
                            }
                        }
                        sev.Trigger.Add(sed);
                    }
                    break;

                // For the Modeler type, one detail is added for each populated sub-trigger, in
                // this order: message, timer, conditional or rule, then signal or link.
                // Conditional wins over Rule, and Signal wins over Link, when both are set. For
                // example, a TriggerMultiple holding a timer and a signal yields two details,
                // timer first.
                case StartEventTrigger.Multiple:
                    if (ApplicationType == ApplicationType.Modeler)
                    {
                        TriggerMultiple trm = xev.Item as TriggerMultiple;
                        if (trm != null)
                        {
                            if (trm.TriggerResultMessage != null)
                            {
                                // Unlike the single Message case, this detail gets no
                                // Implementation.
                                MessageEventDetail multiMed = new MessageEventDetail();
                                sev.Trigger.Add(multiMed);
                            }
                            if (trm.TriggerTimer != null)
                            {
                                // No Item null check is needed here, because TriggerTimer was
                                // already tested.
                                TimerEventDetail multiTed = new TimerEventDetail();
                                multiTed.TimeCycle = new TimeDateExpression();
                                multiTed.TimeCycle.ExpressionBody = trm.TriggerTimer.TimeCycle;
                                multiTed.TimeDate = new TimeDateExpression();
                                multiTed.TimeDate.ExpressionBody = trm.TriggerTimer.TimeDate;
                                sev.Trigger.Add(multiTed);
                            }
                            if (trm.TriggerConditional != null)
                            {
                                ConditionalEventDetail tce = new ConditionalEventDetail();
                                tce.ConditionRef = new Condition();
                                tce.ConditionRef.Name = trm.TriggerConditional.ConditionName;
                                PrireNor.PM.BusinessEntities.XPDL22.ExpressionType xet = trm.TriggerConditional.Expression;
                                if (xet != null)
                                {
                                    if (xet.Text != null && xet.Text.Length > 0)
                                    {
                                        tce.ConditionRef.ConditionExpression = new Expression();
                                        tce.ConditionRef.ConditionExpression.ExpressionBody = xet.Text[0];
                                    }
                                }
                                sev.Trigger.Add(tce);
                            }
                            else if (trm.TriggerRule != null)
                            {
                                ConditionalEventDetail tce = new ConditionalEventDetail();
                                tce.ConditionRef = new Condition();
                                tce.ConditionRef.Name = trm.TriggerRule.RuleName;
                                tce.ConditionRef.ConditionExpression = new Expression();
                                tce.ConditionRef.ConditionExpression.ExpressionBody = trm.TriggerRule.RuleBody;
                                sev.Trigger.Add(tce);
                            }
                            if (trm.TriggerResultSignal != null)
                            {
                                // Here SignalRef is created explicitly and IsThrow is left
                                // untouched, unlike the single Signal case.
                                SignalEventDetail sed = new SignalEventDetail();
                                sed.SignalRef = new Signal();
                                sed.SignalRef.Name = trm.TriggerResultSignal.Name;
                                sev.Trigger.Add(sed);
                            }
                            else if (trm.TriggerResultLink != null)
                            {
                                SignalEventDetail sed = new SignalEventDetail();
                                sed.SignalRef = new Signal();
                                sed.SignalRef.Name = trm.TriggerResultLink.ProcessRef;
                                sev.Trigger.Add(sed);
                            }
                        }
                    }
                    break;

                // None, Link and any unlisted start trigger return the start event with no trigger
                // detail.
                case StartEventTrigger.None:
                    break;

                case StartEventTrigger.Link:
                    break;

                default:
                    break;
            }
            return sev;
        }

        /// <summary>
        /// Builds a BPMN IntermediateEvent from an XPDL22 Event whose Item is expected to be an
        /// XPDL IntermediateEvent. The switch fills the Trigger collection, and the attachment flag
        /// is then copied after the switch for every trigger kind.
        /// </summary>
        private PrireNor.PM.BusinessEntities.BPMN.FlowObject processIntermediateEvent(PrireNor.PM.BusinessEntities.XPDL22.Event eventActivity)
        {
            PrireNor.PM.BusinessEntities.XPDL.IntermediateEvent xev = eventActivity.Item as PrireNor.PM.BusinessEntities.XPDL.IntermediateEvent;
            PrireNor.PM.BusinessEntities.BPMN.IntermediateEvent bev = new PrireNor.PM.BusinessEntities.BPMN.IntermediateEvent();
            switch (xev.Trigger)
            {
                case IntermediateEventTrigger.Message:
                    // The direction comes from the TriggerResultMessage. If Item is of another
                    // type, the detail is still added with its implementation, and IsThrow keeps
                    // its default.
                    TriggerResultMessage trm = xev.Item as TriggerResultMessage;
                    MessageEventDetail med = new MessageEventDetail();
                    med.Implementation = GetIntermediateImplementation(xev.Implementation);
                    if (trm != null)
                    {
                        if (trm.CatchThrow == TriggerResultMessageCatchThrow.Throw)
                        {
                            med.IsThrow = true;
                        }
                    }
                    bev.Trigger.Add(med);
                    break;

                case IntermediateEventTrigger.Timer:
                    // This is the same timer mapping as for start events: both expression objects
                    // are always created, and their bodies are filled only when Item is present.
                    TimerEventDetail ted = new TimerEventDetail();
                    ted.TimeCycle = new TimeDateExpression();
                    if (xev.Item != null)
                    {
                        ted.TimeCycle.ExpressionBody = (xev.Item as TriggerTimer).TimeCycle;
                    }
                    ted.TimeDate = new TimeDateExpression();
                    if (xev.Item != null)
                    {
                        ted.TimeDate.ExpressionBody = (xev.Item as TriggerTimer).TimeDate;
                    }
                    bev.Trigger.Add(ted);
                    break;

                case IntermediateEventTrigger.Error:
                    ErrorEventDetail eed = new ErrorEventDetail();
                    // ErrorCode is copied from the XPDL22 ResultError. When Item is null, an error
                    // detail without a code is still added.
                    if (xev.Item != null)
                    {
                        eed.ErrorCode = (xev.Item as ResultError).ErrorCode;
                    }
                    bev.Trigger.Add(eed);
                    break;

                case IntermediateEventTrigger.Compensation:
                    // A compensation detail is added when the event is attached, or always for the
                    // Modeler type. IsAttached counts only when IsAttachedSpecified is also true.
                    // A detached compensation event outside Modeler gets no detail.
                    if ((xev.IsAttachedSpecified && xev.IsAttached) || ApplicationType == ApplicationType.Modeler)
                    {
                        CompensateEventDetail ced = new CompensateEventDetail();
                        bev.Trigger.Add(ced);
                    }
                    break;

                case IntermediateEventTrigger.Conditional:
                    // Modeler only, and the mapping matches the conditional start trigger. Only
                    // the first Text entry is kept, and a non-TriggerConditional Item leaves
                    // ConditionRef unset.
                    if (ApplicationType == ApplicationType.Modeler)
                    {
                        TriggerConditional tc = xev.Item as TriggerConditional;
                        ConditionalEventDetail tced = new ConditionalEventDetail();
                        if (tc != null)
                        {
                            tced.ConditionRef = new Condition();
                            tced.ConditionRef.Name = tc.ConditionName;
                            PrireNor.PM.BusinessEntities.XPDL22.ExpressionType xet = tc.Expression;
                            if (xet != null)
                            {
                                if (xet.Text != null && xet.Text.Length > 0)
                                {
                                    tced.ConditionRef.ConditionExpression = new Expression();
                                    tced.ConditionRef.ConditionExpression.ExpressionBody = xet.Text[0];
                                }
                            }
                        }
                        bev.Trigger.Add(tced);
                    }
                    break;

                case IntermediateEventTrigger.Rule:
                    // For intermediate events, Rule is gated to Modeler, unlike the start-event
                    // Rule case. Item may be a TriggerRule or a TriggerConditional. If it is
                    // neither, a ConditionalEventDetail with no ConditionRef is added.
                    if (ApplicationType == ApplicationType.Modeler)
                    {
                        TriggerRule tr = null;
                        TriggerConditional tc = null;
                        if (xev.Item is TriggerRule)
                        {
                            tr = xev.Item as TriggerRule;
                        }
                        else if (xev.Item is TriggerConditional)
                        {
                            tc = xev.Item as TriggerConditional;
                        }
                        ConditionalEventDetail tced = new ConditionalEventDetail();
                        if (tr != null)
                        {
                            tced.ConditionRef = new Condition();
                            tced.ConditionRef.Name = tr.RuleName;
                            tced.ConditionRef.ConditionExpression = new Expression();
                            tced.ConditionRef.ConditionExpression.ExpressionBody = tr.RuleBody;
                        }
                        else if (tc != null)
                        {
                            tced.ConditionRef = new Condition();
                            tced.ConditionRef.Name = tc.ConditionName;
                            // For a TriggerConditional, the expression object exists even when
                            // there is no text, and its body then stays unset.
                            tced.ConditionRef.ConditionExpression = new Expression();
                            if (tc.Expression != null && tc.Expression.Text != null && tc.Expression.Text.Length > 0)
                            {
                                // Every Text entry is appended followed by CRLF, and the final
                                // CRLF is then cut off. Trace: {"x > 1", "y < 2"} becomes "x >
                                // 1\r\ny < 2\r\n", which becomes "x > 1\r\ny < 2". A single entry
                                // "x > 1" ends as "x > 1".
                                string exp = "";
                                foreach (string xmlexp in tc.Expression.Text)
                                {
                                    exp += xmlexp + "\r\n";
                                }
                                if (exp.EndsWith("\r\n"))
                                {
                                    exp = exp.Substring(0, exp.Length - 2);
                                }
                                tced.ConditionRef.ConditionExpression.ExpressionBody = exp;
                            }
                        }
                        bev.Trigger.Add(tced);
                    }
                    break;

                case IntermediateEventTrigger.Cancel:
                    // A cancel trigger carries no data, so an empty CancelEventDetail is added.
                    CancelEventDetail ced2 = new CancelEventDetail();
                    bev.Trigger.Add(ced2);
                    break;

                case IntermediateEventTrigger.Link:
                    TriggerResultLink trli = xev.Item as TriggerResultLink;
                    LinkEventDetail led = new LinkEventDetail();
                    if (trli != null)
                    {
                        // The link name falls back to LinkId only when Name is null. An
                        // empty-string Name is kept as it is.
                        led.Name = trli.Name;
                        if (led.Name == null)
                        {
                            led.Name = trli.LinkId;
                        }
                        // IsThrow is always assigned here: true for Throw and false otherwise. If
                        // Item is not a TriggerResultLink, an unnamed detail with default IsThrow
                        // is added.
                        led.IsThrow = trli.CatchThrow == TriggerResultLinkCatchThrow.Throw ? true : false;
                    }
                    bev.Trigger.Add(led);
                    break;

                case IntermediateEventTrigger.Signal:
                    // This is the same signal mapping as for start events, with the
                    // TriggerResultLink fallback supplying the name from ProcessRef.
                    SignalEventDetail sed = new SignalEventDetail();
                    TriggerResultSignal trs = xev.Item as TriggerResultSignal;
                    if (trs != null)
                    {
                        sed.SignalRef.Name = trs.Name;
                        if (trs.CatchThrow == TriggerResultSignalCatchThrow.Throw)
                        {
                            sed.IsThrow = true;
                        }
                    }
                    else
                    {
                        TriggerResultLink trl = xev.Item as TriggerResultLink;
                        if (trl != null)
                        {
                            sed.SignalRef.Name = trl.ProcessRef;
                            if (trl.IsThrowSpecified)
                            {
                                sed.IsThrow = trl.IsThrow;
                            }
                        }
                    }
                    bev.Trigger.Add(sed);
                    break;

                case IntermediateEventTrigger.Multiple:
                    // For the Modeler type, one detail is added per populated sub-trigger, in this
                    // order: message, timer, error, compensation, conditional or rule, then signal
                    // or link.
                    if (ApplicationType == ApplicationType.Modeler)
                    {
                        TriggerIntermediateMultiple tm = xev.Item as TriggerIntermediateMultiple;
                        if (tm != null)
                        {
                            if (tm.IsThrowSpecified)
                            {
                                // The event-level IsThrow changes only when the XPDL value is
                                // specified. Otherwise bev keeps the value it had when
                                // constructed.
                                bev.IsThrow = tm.IsThrow;
                            }
                            if (tm.TriggerResultMessage != null)
                            {
                                MessageEventDetail multiMed = new MessageEventDetail();
                                // The message detail copies the event's IsThrow after the update
                                // above. So it follows tm.IsThrow only when IsThrowSpecified is
                                // true.
                                multiMed.IsThrow = bev.IsThrow;
                                bev.Trigger.Add(multiMed);
                            }
                            if (tm.TriggerTimer != null)
                            {
                                TimerEventDetail multiTed = new TimerEventDetail();
                                multiTed.TimeCycle = new TimeDateExpression();
                                if (tm.TriggerTimer != null) {
                                    multiTed.TimeCycle.ExpressionBody = tm.TriggerTimer.TimeCycle;
                                }
                                multiTed.TimeDate = new TimeDateExpression();
                                if (tm.TriggerTimer != null) {
                                    multiTed.TimeDate.ExpressionBody = tm.TriggerTimer.TimeDate;
                                }
                                bev.Trigger.Add(multiTed);
                            }
                            if (tm.ResultError != null)
                            {
                                ErrorEventDetail multiEed = new ErrorEventDetail();
                                multiEed.ErrorCode = tm.ResultError.ErrorCode;
                                bev.Trigger.Add(multiEed);
                            }
                            // Either compensation property yields exactly one
                            // CompensateEventDetail, even if both are set.
                            if (tm.TriggerResultCompensation != null)
                            {
                                CompensateEventDetail ced = new CompensateEventDetail();
                                bev.Trigger.Add(ced);
                            }
                            else if (tm.ResultCompensation != null)
                            {
                                CompensateEventDetail ced = new CompensateEventDetail();
                                bev.Trigger.Add(ced);
                            }
                            // When both TriggerConditional and TriggerRule are set, only the
                            // conditional is converted, using the first Text entry as its body.
                            if (tm.TriggerConditional != null)
                            {
                                ConditionalEventDetail tce = new ConditionalEventDetail();
                                if (tm.TriggerConditional != null)
                                {
                                    tce.ConditionRef = new Condition();
                                    tce.ConditionRef.Name = tm.TriggerConditional.ConditionName;
                                    PrireNor.PM.BusinessEntities.XPDL22.ExpressionType xet = tm.TriggerConditional.Expression;
                                    if (xet != null)
                                    {
                                        if (xet.Text != null && xet.Text.Length > 0)
                                        {
                                            tce.ConditionRef.ConditionExpression = new Expression();
                                            tce.ConditionRef.ConditionExpression.ExpressionBody = xet.Text[0];
                                        }
                                    }
                                }
                                bev.Trigger.Add(tce);
                            }
                            else if (tm.TriggerRule != null)
                            {
                                ConditionalEventDetail tce = new ConditionalEventDetail();
                                tce.ConditionRef = new Condition();
                                tce.ConditionRef.Name = tm.TriggerRule.RuleName;
                                tce.ConditionRef.ConditionExpression = new Expression();
                                tce.ConditionRef.ConditionExpression.ExpressionBody = tm.TriggerRule.RuleBody;
                                bev.Trigger.Add(tce);
                            }
                            if (tm.TriggerResultSignal != null)
                            {
                                SignalEventDetail multiSed = new SignalEventDetail();
                                multiSed.SignalRef.Name = tm.TriggerResultSignal.Name;
                                // The signal detail takes tm.IsThrow directly, without checking
                                // IsThrowSpecified, unlike the event-level flag above.
                                multiSed.IsThrow = tm.IsThrow;
                                bev.Trigger.Add(multiSed);
                            }
                            else if (tm.TriggerResultLink != null)
                            {
                                // The link fallback is used only when there is no signal, and it
                                // adds nothing when ProcessRef is null.
                                if (tm.TriggerResultLink.ProcessRef != null)
                                {
                                    SignalEventDetail multiSed = new SignalEventDetail();
                                    multiSed.SignalRef.Name = tm.TriggerResultLink.ProcessRef;
                                    multiSed.IsThrow = tm.IsThrow;
                                    bev.Trigger.Add(multiSed);
                                }
                            }
                        }
                    }
                    break;

                // None and any unlisted intermediate trigger leave the Trigger collection without
                // a detail from this switch.
                case IntermediateEventTrigger.None:
                    break;

                default:
                    break;
            }

            // This runs after every case, including those that added no detail. IsAttached is only
            // ever set to true here, and it needs both the specified flag and the value.
            if (xev.IsAttachedSpecified && xev.IsAttached)
            {
                bev.IsAttached = true;
            }

            return bev;
        }
    }
}
