/*
 * Loads and saves the timer definition of a timer event in the properties panel.
 * SetEventDetailProperties copies the definition text into the timer editor, as a cycle or as a
 * date depending on its type, and puts the editor's group first in the BPMN properties panel.
 * UpdateEventDetailProperties writes the editor's type and matching text back. Both do nothing
 * unless the element is an Event with a timer definition and the editor control exists.
 */
using System.Linq;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls.Property.BPMNProperties;

namespace PrireNor.PM.UI.Controls.Property
{
    /// <summary>
    /// Event details of the properties panel: the timer definition of a timer event, edited with
    /// the timer editor (a date or a cycle).
    /// </summary>
    public partial class ElementProperties
    {
        private TimerEventDefinition GetTimerEventDefinition()
        {
            Event element = this._element as Event;
            // Only the first TimerEventDefinition of the event is used, and any others are
            // ignored. A non-Event element gives null.
            return element == null ? null : element.EventDefinitions.OfType<TimerEventDefinition>().FirstOrDefault();
        }

        private void SetEventDetailProperties()
        {
            TimerEventDefinition timer = this.GetTimerEventDefinition();
            var timerProperties = this.GetControl(PROPERTY_TIMEREVENTDETAIL) as TimerEventDetailProperties;
            if (timer == null || timerProperties == null)
            {
                return;
            }

            // Both the timeCycle and TimeCycle values load as a cycle. Every other type loads into
            // the date field.
            if (timer.TimerDefinitionType == TimerDefinitionType.timeCycle || timer.TimerDefinitionType == TimerDefinitionType.TimeCycle)
            {
                timerProperties.TimeCycle = timer.TimerDefinition;
            }
            else
            {
                timerProperties.TimeDate = timer.TimerDefinition;
            }

            var expandibleGroup = this.CreateExpandableGroup(timerProperties);
            this.panelExBPMNProperties.Controls.Add(expandibleGroup);
            this.panelExBPMNProperties.Controls.SetChildIndex(expandibleGroup, 0);
        }

        private void UpdateEventDetailProperties()
        {
            TimerEventDefinition timer = this.GetTimerEventDefinition();
            var timerProperties = this.GetControl(PROPERTY_TIMEREVENTDETAIL) as TimerEventDetailProperties;
            if (timer == null || timerProperties == null)
            {
                return;
            }

            // The text comes from the editor field that matches the type: TimeCycle when the type
            // is timeCycle, TimeDate for any other type.
            timer.TimerDefinitionType = timerProperties.TimerType;
            timer.TimerDefinition = timerProperties.TimerType == TimerDefinitionType.timeCycle
                ? timerProperties.TimeCycle
                : timerProperties.TimeDate;
        }
    }
}
