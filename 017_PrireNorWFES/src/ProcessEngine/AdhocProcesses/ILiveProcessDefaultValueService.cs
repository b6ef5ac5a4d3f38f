/*
 * Declares one lookup that returns default values for an xpath and value, given a credential and
 * an entity guid.
 */
using PrireNor.Defs;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using System;
using System.Collections.Generic;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
    public interface ILiveProcessDefaultValueService
    {
        List<AdhocDefaultValueVO> GetDefaultValueList(string xpath, string value, ICredential credential, Guid guidEntity);
    }
}
