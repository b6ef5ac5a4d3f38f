/*
 * Converts XPDL start and intermediate event elements into BPMN event objects for the adapter.
 * Each method reads the event's trigger kind and switches on it. It builds the matching event
 * detail objects, fills them from the trigger payload held in Item, and appends them to the new
 * event's Trigger list. Conditional, multiple and intermediate rule triggers yield details only
 * when ApplicationType is BPM, and compensation also needs either BPM or an attached event. Timer
 * conversion hands the cycle to SetTimeCycle and turns the fixed date into ISO 8601 text through
 * BPMN20ModelUtil.GetISO8601DateTime.
 */
using System;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN;
using XPDL = PrireNor.PM.BusinessEntities.XPDL;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    public partial class BPMNXPDLAdapter
    {
        /// <summary>
        /// Process event object
        /// </summary>
        /// <param name="eventActivity">activity xml tag</param>
        private FlowObject processStartEvent(PrireNor.PM.BusinessEntities.XPDL22.Event eventActivity)
        {
            // The start event is returned even when no detail is added. That happens for undefined
            // or auxiliary triggers, and for conditional or multiple triggers outside BPM mode, so
            // callers can get an event with no trigger details.
            StartEvent startEvent = new StartEvent();

            // Add Event Details (Trigger)
            XPDL.StartEvent startEvent_xpdl = eventActivity.Item as XPDL.StartEvent;
            // eventActivity.Item must hold an XPDL StartEvent; the as-cast above yields null for
            // any other type and reading Trigger then throws.
            switch (startEvent_xpdl.Trigger)
            {
                // Message starts only carry the implementation, mapped through
                // GetStartImplementation; no catch/throw flag is set because a start event can
                // only catch.
                case XPDL.StartEventTrigger.Message:
                    MessageEventDetail eventMessage = new MessageEventDetail();
                    eventMessage.Implementation = this.GetStartImplementation(startEvent_xpdl.Implementation);
                    startEvent.Trigger.Add(eventMessage);
                    break;

                case XPDL.StartEventTrigger.Timer:
                    TimerEventDetail timerEvent = new TimerEventDetail();
                    // Both the cycle and the date expressions are created before the payload is
                    // read, so a timer with no payload still carries two empty expressions.
                    timerEvent.TimeCycle = new TimeDateExpression();

                    if (startEvent_xpdl.Item != null) 
                    {
                        // For timer triggers a non-null Item is expected to be a TriggerTimer; the
                        // direct cast throws InvalidCastException for any other payload type.
                        SetTimeCycle(timerEvent, (XPDL.TriggerTimer)startEvent_xpdl.Item);
                    }

                    timerEvent.TimeDate = new TimeDateExpression();
                    if (startEvent_xpdl.Item != null)
                    {
                        XPDL.TriggerTimer triggerTimer = (XPDL.TriggerTimer)startEvent_xpdl.Item;
                        if (triggerTimer.TimeDate != null)
                        {
                            // The date expression body is filled only when the timer has a fixed
                            // date; otherwise it stays as the empty expression created above.
                            timerEvent.TimeDate.ExpressionBody = BPMN20ModelUtil.GetISO8601DateTime(triggerTimer.TimeDate);
                        }
                    }
                    startEvent.Trigger.Add(timerEvent);
                    break;

                case XPDL.StartEventTrigger.Conditional:
                    // Conditional starts are kept only for the BPM application type; for other
                    // types the case adds nothing.
                    if (this.ApplicationType == ApplicationType.BPM)
                    {
                        ConditionalEventDetail conditionalEvent = new ConditionalEventDetail();
                        PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional conditionalTrigger = startEvent_xpdl.Item as PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional;
                        if (conditionalTrigger != null)
                        {
                            conditionalEvent.ConditionRef = new Condition();
                            conditionalEvent.ConditionRef.Name = conditionalTrigger.ConditionName;
                            PrireNor.PM.BusinessEntities.XPDL22.ExpressionType expr = conditionalTrigger.Expression;
                            // Only the first element of Text becomes the expression body. For
                            // example Text {"a > 1", "b < 2"} yields "a > 1", unlike the
                            // intermediate Rule case, which joins every line.
                            if ((expr != null) && (expr.Text != null) && (expr.Text.Length > 0))
                            {
                                conditionalEvent.ConditionRef.ConditionExpression = new Expression();
                                conditionalEvent.ConditionRef.ConditionExpression.ExpressionBody = expr.Text[0];
                            }
                        }
                        // The detail is added even when Item is not a TriggerConditional, in which
                        // case its ConditionRef is left unset.
                        startEvent.Trigger.Add(conditionalEvent);
                    }
                    break;

                case XPDL.StartEventTrigger.Rule:
                    // Rule triggers map to a conditional detail with no ApplicationType check:
                    // RuleName becomes the condition name and RuleBody is copied verbatim as the
                    // expression body.
                    ConditionalEventDetail ruleEvent = new ConditionalEventDetail();
                    PrireNor.PM.BusinessEntities.XPDL22.TriggerRule ruleTrigger = startEvent_xpdl.Item as PrireNor.PM.BusinessEntities.XPDL22.TriggerRule;
                    if (ruleTrigger != null)
                    {
                        ruleEvent.ConditionRef = new Condition();
                        ruleEvent.ConditionRef.Name = ruleTrigger.RuleName;
                        ruleEvent.ConditionRef.ConditionExpression = new Expression();
                        ruleEvent.ConditionRef.ConditionExpression.ExpressionBody = ruleTrigger.RuleBody;
                    }
                    startEvent.Trigger.Add(ruleEvent);
                    break;

                case XPDL.StartEventTrigger.ResultSignal:
                    SignalEventDetail signalEvent = new SignalEventDetail();
                    // A result-signal trigger may carry either a TriggerResultSignal or a
                    // TriggerResultLink payload; the signal form is tried first.
                    XPDL.TriggerResultSignal trs = startEvent_xpdl.Item as XPDL.TriggerResultSignal;
                    if (trs != null)
                    {
                        signalEvent.SignalRef.Name = trs.Name;
                        // IsThrow is raised only for THROW; a CATCH signal leaves the flag as the
                        // new detail holds it.
                        if (trs.CatchThrow == XPDL.TriggerResultSignalCatchThrow.THROW)
                            signalEvent.IsThrow = true;
                    }
                    else
                    {
                        XPDL.TriggerResultLink trl = startEvent_xpdl.Item as XPDL.TriggerResultLink;
                        if (trl != null)
                        {
                            // With a link payload the referenced process becomes the signal name.
                            signalEvent.SignalRef.Name = trl.ProcessRef;
                            // The throw flag is copied only when the XML actually specified it, so
                            // an absent attribute keeps the detail's own value.
                            if (trl.IsThrowSpecified)
                                signalEvent.IsThrow = trl.IsThrow;
                        }
                    }
                    // The signal detail is appended even when neither payload type matched,
                    // leaving its name unset.
                    startEvent.Trigger.Add(signalEvent);
                    break;

                case XPDL.StartEventTrigger.Multiple:
                    // Multiple starts exist only in BPM mode. Each sub-trigger present adds its
                    // own detail, so one start event can carry up to four: message, timer,
                    // condition or rule, and signal or link.
                    if (this.ApplicationType == ApplicationType.BPM)
                    {
                        XPDL.TriggerMultiple multipleTrigger = startEvent_xpdl.Item as XPDL.TriggerMultiple;
                        if (multipleTrigger != null)
                        {
                            if (multipleTrigger.TriggerResultMessage != null)
                            {
                                // The message detail inside a multiple trigger gets no
                                // implementation, unlike a single message start.
                                MessageEventDetail messageEvent = new MessageEventDetail();
                                startEvent.Trigger.Add(messageEvent);
                            }

                            if (multipleTrigger.TriggerTimer != null)
                            {
                                // Same timer handling as the single Timer case: empty cycle and
                                // date first, then SetTimeCycle and the optional ISO 8601 date.
                                TimerEventDetail multipleTimerEvent = new TimerEventDetail();
                                multipleTimerEvent.TimeCycle = new TimeDateExpression();
                                multipleTimerEvent.TimeDate = new TimeDateExpression();

                                if (multipleTrigger.TriggerTimer != null)
                                {
                                    SetTimeCycle(multipleTimerEvent, multipleTrigger.TriggerTimer);

                                    if (multipleTrigger.TriggerTimer.TimeDate != null)
                                    {
                                        multipleTimerEvent.TimeDate.ExpressionBody = BPMN20ModelUtil.GetISO8601DateTime(multipleTrigger.TriggerTimer.TimeDate);
                                    }
                                }
                                startEvent.Trigger.Add(multipleTimerEvent);
                            }

                            // A conditional sub-trigger wins over a rule sub-trigger; with both
                            // present only the condition is converted. As with the single case,
                            // only the first expression line is used.
                            if (multipleTrigger.TriggerConditional != null)
                            {
                                ConditionalEventDetail conditionalEvent = new ConditionalEventDetail();
                                conditionalEvent.ConditionRef = new Condition();
                                conditionalEvent.ConditionRef.Name = multipleTrigger.TriggerConditional.ConditionName;
                                PrireNor.PM.BusinessEntities.XPDL22.ExpressionType expr = multipleTrigger.TriggerConditional.Expression;
                                if ((expr != null) && (expr.Text != null) && (expr.Text.Length > 0))
                                {
                                    conditionalEvent.ConditionRef.ConditionExpression = new Expression();
                                    conditionalEvent.ConditionRef.ConditionExpression.ExpressionBody = expr.Text[0];
                                }
                                startEvent.Trigger.Add(conditionalEvent);
                            }
                            else if (multipleTrigger.TriggerRule != null)
                            {
                                // The rule fallback maps RuleName and RuleBody the same way as the
                                // single Rule case.
                                ConditionalEventDetail conditionalEvent = new ConditionalEventDetail();
                                conditionalEvent.ConditionRef = new Condition();
                                conditionalEvent.ConditionRef.Name = multipleTrigger.TriggerRule.RuleName;
                                conditionalEvent.ConditionRef.ConditionExpression = new Expression();
                                conditionalEvent.ConditionRef.ConditionExpression.ExpressionBody = multipleTrigger.TriggerRule.RuleBody;
                                startEvent.Trigger.Add(conditionalEvent);
                            }

                            // A signal sub-trigger wins over a link one. Here SignalRef is created
                            // explicitly before naming it, and no throw flag is copied for either
                            // form.
                            if (multipleTrigger.TriggerResultSignal != null)
                            {
                                SignalEventDetail multipleSignalEvent = new SignalEventDetail();
                                multipleSignalEvent.SignalRef = new Signal();
                                multipleSignalEvent.SignalRef.Name = multipleTrigger.TriggerResultSignal.Name;
                                startEvent.Trigger.Add(multipleSignalEvent);
                            }
                            else if (multipleTrigger.TriggerResultLink != null)
                            {
                                SignalEventDetail multipleSignalEvent = new SignalEventDetail();
                                multipleSignalEvent.SignalRef = new Signal();
                                multipleSignalEvent.SignalRef.Name = multipleTrigger.TriggerResultLink.ProcessRef;
                                startEvent.Trigger.Add(multipleSignalEvent);
                            }
                        }
                    }
                    break;

                // Undefined and auxiliary triggers leave the start event with no trigger detail.
                case XPDL.StartEventTrigger.UndefinedTrigger:
                    break;
                case XPDL.StartEventTrigger.Auxiliar:
                    break;
            }

            // The caller receives the event typed as FlowObject.
            return startEvent;
        }

        /// <summary>
        /// Process the intermediate event
        /// </summary>
        /// <param name="eventActivity">event activity xml tag</param>
        private FlowObject processIntermediateEvent(PrireNor.PM.BusinessEntities.XPDL22.Event eventActivity)
        {
            // eventActivity.Item must hold an XPDL IntermediateEvent; otherwise activityEvent is
            // null and the switch throws.
            XPDL.IntermediateEvent activityEvent = eventActivity.Item as XPDL.IntermediateEvent;
            IntermediateEvent intermediateEvent = new IntermediateEvent();

            switch (activityEvent.Trigger)
            {
                case XPDL.IntermediateEventTrigger.Message:
                        // The payload is optional here; without a TriggerResultMessage the detail
                        // is still built, only the throw flag stays unset.
                        XPDL.TriggerResultMessage trm = activityEvent.Item as XPDL.TriggerResultMessage;
                        MessageEventDetail eventMessage = new MessageEventDetail();
                        // Intermediate messages use GetIntermediateImplementation rather than the
                        // start variant.
                        eventMessage.Implementation = GetIntermediateImplementation(activityEvent.Implementation);
                        // Only an explicit THROW marks the message as thrown; CATCH or a missing
                        // payload leaves it catching.
                        if ((trm != null) && (trm.CatchThrow == XPDL.TriggerResultMessageCatchThrow.THROW))
                        {
                            eventMessage.IsThrow = true;
                        }
                    intermediateEvent.Trigger.Add(eventMessage);
                    break;

                case XPDL.IntermediateEventTrigger.Timer:

                    // Timer handling matches the start case: both expressions exist even without a
                    // payload, and a non-null Item must be a TriggerTimer for the cast.
                    TimerEventDetail timerEvent = new TimerEventDetail();
                    timerEvent.TimeCycle = new TimeDateExpression();

                    if (activityEvent.Item != null)
                    {
                        SetTimeCycle(timerEvent, (XPDL.TriggerTimer)activityEvent.Item);
                    }

                    timerEvent.TimeDate = new TimeDateExpression();
                    if (activityEvent.Item != null)
                    {
                        XPDL.TriggerTimer triggerTimer = (XPDL.TriggerTimer)activityEvent.Item;
                        if (triggerTimer.TimeDate != null)
                        {
                            timerEvent.TimeDate.ExpressionBody = BPMN20ModelUtil.GetISO8601DateTime(triggerTimer.TimeDate);
                        }
                    }
                    intermediateEvent.Trigger.Add(timerEvent);
                    break;

                case XPDL.IntermediateEventTrigger.Error:
                        ErrorEventDetail errorEvent = new ErrorEventDetail();

                        // A non-null Item must be a ResultError for this cast; with no payload the
                        // detail carries no error code.
                        if (activityEvent.Item != null)
                        {
                            errorEvent.ErrorCode = ((PrireNor.PM.BusinessEntities.XPDL22.ResultError)activityEvent.Item).ErrorCode;
                        }

                    intermediateEvent.Trigger.Add(errorEvent);
                    break;

                case XPDL.IntermediateEventTrigger.Compensation:
                    // Compensation is converted when the event is attached to an activity or the
                    // application is BPM. For example a non-BPM, unattached compensation event
                    // gets no detail.
                    if ((activityEvent.IsAttachedSpecified && activityEvent.IsAttached) || (this.ApplicationType == ApplicationType.BPM))
                    {
                        CompensateEventDetail compensateEvent = new CompensateEventDetail();
                        intermediateEvent.Trigger.Add(compensateEvent);
                    }
                    break;

                case XPDL.IntermediateEventTrigger.Conditional:
                    // Conditional intermediates are BPM-only. As in the start case, only the first
                    // expression line is used and ConditionRef stays unset without a
                    // TriggerConditional payload.
                    if (this.ApplicationType == ApplicationType.BPM)
                    {
                        PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional condTrigger = activityEvent.Item as PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional;
                        ConditionalEventDetail conditionalEvent = new ConditionalEventDetail();
                        if (condTrigger != null)
                        {
                            conditionalEvent.ConditionRef = new Condition();
                            conditionalEvent.ConditionRef.Name = condTrigger.ConditionName;
                            PrireNor.PM.BusinessEntities.XPDL22.ExpressionType expr = condTrigger.Expression;
                            if ((expr != null) && (expr.Text != null) && (expr.Text.Length > 0))
                            {
                                conditionalEvent.ConditionRef.ConditionExpression = new Expression();
                                conditionalEvent.ConditionRef.ConditionExpression.ExpressionBody = expr.Text[0];
                            }
                        }
                        intermediateEvent.Trigger.Add(conditionalEvent);
                    }
                    break;

                case XPDL.IntermediateEventTrigger.Rule:
                    // In BPM mode a rule event accepts either a TriggerRule or a
                    // TriggerConditional payload; the type checks below choose which one fills the
                    // condition.
                    if (this.ApplicationType == ApplicationType.BPM)
                    {
                        PrireNor.PM.BusinessEntities.XPDL22.TriggerRule rule = null;
                        PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional cond = null;
                        if (activityEvent.Item is PrireNor.PM.BusinessEntities.XPDL22.TriggerRule)
                        {
                            rule = activityEvent.Item as PrireNor.PM.BusinessEntities.XPDL22.TriggerRule;
                        }
                        else if (activityEvent.Item is PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional)
                        {
                            cond = activityEvent.Item as PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional;
                        }
                        ConditionalEventDetail ruleEvent = new ConditionalEventDetail();
                        if (rule != null)
                        {
                            ruleEvent.ConditionRef = new Condition();
                            ruleEvent.ConditionRef.Name = rule.RuleName;
                            ruleEvent.ConditionRef.ConditionExpression = new Expression();
                            // Rule payloads copy RuleBody verbatim, like the start Rule case.
                            ruleEvent.ConditionRef.ConditionExpression.ExpressionBody = rule.RuleBody;
                        }
                        else if (cond != null)
                        {
                            ruleEvent.ConditionRef = new Condition();
                            ruleEvent.ConditionRef.Name = cond.ConditionName;
                            // The expression object is created even when the condition has no
                            // text, so the body may stay empty.
                            ruleEvent.ConditionRef.ConditionExpression = new Expression();
                            if ((cond.Expression != null) && (cond.Expression.Text != null) && (cond.Expression.Text.Length > 0))
                            {
                                // Every line of the condition text is joined with CRLF, not just
                                // the first. For example {"a > 1", "b < 2"} builds "a > 1\r\nb <
                                // 2\r\n".
                                string text = "";
                                foreach (string line in cond.Expression.Text)
                                {
                                    text += line + "\r\n";
                                }
                                // At least one line was appended, so the text always ends with
                                // CRLF here; trimming two characters gives "a > 1\r\nb < 2" for
                                // the example above.
                                if (text.EndsWith("\r\n"))
                                {
                                    text = text.Substring(0, text.Length - 2);
                                }
                                ruleEvent.ConditionRef.ConditionExpression.ExpressionBody = text;
                            }
                        }
                        // The detail is added even if Item matched neither type, leaving
                        // ConditionRef unset.
                        intermediateEvent.Trigger.Add(ruleEvent);
                    }
                    break;

                case XPDL.IntermediateEventTrigger.Cancel:
                    // Cancel events read no payload; the detail marks the trigger kind only.
                    CancelEventDetail cancelEvent = new CancelEventDetail();
                    intermediateEvent.Trigger.Add(cancelEvent);
                    break;

                case XPDL.IntermediateEventTrigger.Link:
                    XPDL.TriggerResultLink linkTrigger = activityEvent.Item as XPDL.TriggerResultLink;
                    LinkEventDetail linkEvent = new LinkEventDetail();
                    if (linkTrigger != null)
                    {
                        // The link name comes from Name; when that is null the LinkId is used
                        // instead.
                        linkEvent.Name = linkTrigger.Name;
                        if (linkEvent.Name == null)
                            linkEvent.Name = linkTrigger.LinkId;
                        // IsThrow is assigned outright: THROW gives true and any other value gives
                        // false.
                        linkEvent.IsThrow = linkTrigger.CatchThrow == XPDL.TriggerResultLinkCatchThrow.THROW;
                    }
                    intermediateEvent.Trigger.Add(linkEvent);
                    break;

                case XPDL.IntermediateEventTrigger.Signal:
                    SignalEventDetail signalEvent = new SignalEventDetail();
                    // Signal intermediates follow the same two payload forms as the start
                    // ResultSignal case: a signal name, or a link's process reference, with the
                    // throw flag taken from each form's own attribute.
                    XPDL.TriggerResultSignal signal = activityEvent.Item as XPDL.TriggerResultSignal;
                    if (signal != null)
                    {
                        signalEvent.SignalRef.Name = signal.Name;
                        if (signal.CatchThrow == XPDL.TriggerResultSignalCatchThrow.THROW)
                            signalEvent.IsThrow = true;
                    }
                    else
                    {
                        XPDL.TriggerResultLink trl = activityEvent.Item as XPDL.TriggerResultLink;
                        if (trl != null)
                        {
                            signalEvent.SignalRef.Name = trl.ProcessRef;
                            if (trl.IsThrowSpecified)
                                signalEvent.IsThrow = trl.IsThrow;
                        }
                    }
                    // The signal detail is added even when no payload matched.
                    intermediateEvent.Trigger.Add(signalEvent);
                    break;

                case XPDL.IntermediateEventTrigger.Multiple:
                    if (this.ApplicationType == ApplicationType.BPM)
                    {
                        // Multiple intermediates are BPM-only and can produce up to six details:
                        // message, timer, error, compensation, condition or rule, and signal or
                        // link.
                        XPDL.TriggerIntermediateMultiple multipleTrigger = activityEvent.Item as XPDL.TriggerIntermediateMultiple;
                        if (multipleTrigger != null)
                        {
                            // The event's own throw flag must be set before the sub-details,
                            // because the message detail below copies it; when not specified the
                            // event keeps its initial value.
                            if (multipleTrigger.IsThrowSpecified)
                            {
                                intermediateEvent.IsThrow = multipleTrigger.IsThrow;
                            }

                            if (multipleTrigger.TriggerResultMessage != null)
                            {
                                MessageEventDetail messageEvent = new MessageEventDetail();
                                // The message detail inherits the event-level flag rather than
                                // reading the payload.
                                messageEvent.IsThrow = intermediateEvent.IsThrow;
                                intermediateEvent.Trigger.Add(messageEvent);
                            }

                            if (multipleTrigger.TriggerTimer != null)
                            {
                                TimerEventDetail multipleTimerEvent = new TimerEventDetail();
                                multipleTimerEvent.TimeCycle = new TimeDateExpression();
                                multipleTimerEvent.TimeDate = new TimeDateExpression();

                                if (multipleTrigger.TriggerTimer != null)
                                {
                                    // Timer sub-triggers are converted the same way as the single
                                    // Timer case.
                                    SetTimeCycle(multipleTimerEvent, multipleTrigger.TriggerTimer);

                                    if (multipleTrigger.TriggerTimer.TimeDate != null)
                                    {
                                        multipleTimerEvent.TimeDate.ExpressionBody = BPMN20ModelUtil.GetISO8601DateTime(multipleTrigger.TriggerTimer.TimeDate);
                                    }
                                }

                                intermediateEvent.Trigger.Add(multipleTimerEvent);
                            }

                            if (multipleTrigger.ResultError != null)
                            {
                                ErrorEventDetail multipleErrorEvent = new ErrorEventDetail();
                                // The error code is copied straight from the ResultError
                                // sub-element.
                                multipleErrorEvent.ErrorCode = multipleTrigger.ResultError.ErrorCode;
                                intermediateEvent.Trigger.Add(multipleErrorEvent);
                            }

                            // Either compensation element yields one compensate detail; only one
                            // is added when both appear.
                            if (multipleTrigger.TriggerResultCompensation != null)
                            {
                                CompensateEventDetail compensateEvent = new CompensateEventDetail();
                                intermediateEvent.Trigger.Add(compensateEvent);
                            }
                            else if (multipleTrigger.ResultCompensation != null)
                            {
                                CompensateEventDetail compensateEvent = new CompensateEventDetail();
                                intermediateEvent.Trigger.Add(compensateEvent);
                            }

                            // Condition wins over rule, and only the first line of the condition
                            // text is used, as in the single conditional case.
                            if (multipleTrigger.TriggerConditional != null)
                            {
                                ConditionalEventDetail conditionalEvent = new ConditionalEventDetail();

                                if (multipleTrigger.TriggerConditional != null)
                                {
                                    conditionalEvent.ConditionRef = new Condition();
                                    conditionalEvent.ConditionRef.Name = multipleTrigger.TriggerConditional.ConditionName;
                                    PrireNor.PM.BusinessEntities.XPDL22.ExpressionType expr = multipleTrigger.TriggerConditional.Expression;
                                    if ((expr != null) && (expr.Text != null) && (expr.Text.Length > 0))
                                    {
                                        conditionalEvent.ConditionRef.ConditionExpression = new Expression();
                                        conditionalEvent.ConditionRef.ConditionExpression.ExpressionBody = expr.Text[0];
                                    }
                                }
                                intermediateEvent.Trigger.Add(conditionalEvent);
                            }
                            else if (multipleTrigger.TriggerRule != null)
                            {
                                ConditionalEventDetail conditionalEvent = new ConditionalEventDetail();
                                conditionalEvent.ConditionRef = new Condition();
                                conditionalEvent.ConditionRef.Name = multipleTrigger.TriggerRule.RuleName;
                                conditionalEvent.ConditionRef.ConditionExpression = new Expression();
                                conditionalEvent.ConditionRef.ConditionExpression.ExpressionBody = multipleTrigger.TriggerRule.RuleBody;
                                intermediateEvent.Trigger.Add(conditionalEvent);
                            }

                            // Signal wins over link. Both forms read multipleTrigger.IsThrow
                            // directly, even when IsThrowSpecified is false, unlike the message
                            // detail.
                            if (multipleTrigger.TriggerResultSignal != null)
                            {
                                SignalEventDetail multipleSignalEvent = new SignalEventDetail();
                                multipleSignalEvent.SignalRef.Name = multipleTrigger.TriggerResultSignal.Name;
                                multipleSignalEvent.IsThrow = multipleTrigger.IsThrow;
                                intermediateEvent.Trigger.Add(multipleSignalEvent);
                            }
                            else if ((multipleTrigger.TriggerResultLink != null) && (multipleTrigger.TriggerResultLink.ProcessRef != null))
                            {
                                SignalEventDetail multipleSignalEvent = new SignalEventDetail();
                                multipleSignalEvent.SignalRef.Name = multipleTrigger.TriggerResultLink.ProcessRef;
                                multipleSignalEvent.IsThrow = multipleTrigger.IsThrow;
                                intermediateEvent.Trigger.Add(multipleSignalEvent);
                            }                        
                        }
                    }
                    break;

                // Undefined intermediates get no trigger detail, but the attachment flag below is
                // still applied.
                case XPDL.IntermediateEventTrigger.UndefinedTrigger:
                    break;
            }
            
            // Attachment is copied for every trigger kind, and only when the XML both specified it
            // and set it true.
            if (activityEvent.IsAttachedSpecified && activityEvent.IsAttached)
            {
                intermediateEvent.IsAttached = true;
            }
            // The intermediate event is returned as a FlowObject, with its trigger list possibly
            // empty.
            return intermediateEvent;
        }
    }
}
