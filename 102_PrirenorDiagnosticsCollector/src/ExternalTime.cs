/*
 * An event whose whole duration counts as external time. The implicit conversion lets a string
 * name start one, and finishing stores elapsed time minus TimeBA and TimeDB as TimeExternal before
 * leaving the context.
 */
using System;

namespace Prirenor.Diagnostics.Collector
{
    public class ExternalTime : DiagnosticEvent
    {
        public override bool IsControlEvent
        {
            get
            {
                return false;
            }
        }

        public static implicit operator ExternalTime(string eventTypeName)
        {
            return new ExternalTime(eventTypeName);
        }

        public ExternalTime(string eventType):base(eventType){}

        protected override void OnFinish()
        {
            EndTime = DateTime.Now;
            TimeExternal = TotalTime- TimeBA-TimeDB;
            Context?.Leave(this);
        }
    }
}
