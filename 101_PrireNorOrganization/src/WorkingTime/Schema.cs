/*
 * Carries only the guid that identifies a working-time schema.
 */
using System;

namespace PrireNor.Organization.WorkingTime
{
    public class Schema
    {

        public Guid GuidWorkingTimeSchema { get; set; }

    }
}
