/*
 * Declares create, read, modify and remove operations on trace records, with GetTrace overloads by
 * id, with no argument or with a validate flag. Implementers must also be disposed.
 */
using System;

namespace Prirenor.Trace.DA
{
    internal interface ITraceSourceManager : IDisposable
    {
        TraceVO CreateTrace(TraceVO oTrace);
        bool ExistsTrace();
        TraceVO GetTrace(int iTraceId);
        TraceVO GetTrace();
        TraceVO GetTrace(bool validate);
        TraceSettingsObject GetTraceRowType(string sName);
        TraceVO ModifyTrace(int iIdTrace, TraceVO oTrace);
        void RemoveTrace(int iTraceId);
    }
}
