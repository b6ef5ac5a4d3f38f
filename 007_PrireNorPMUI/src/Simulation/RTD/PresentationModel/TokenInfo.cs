/*
 * Pairs a token's string id with an optional id of its current element.
 */
using System;

namespace PrireNor.PM.UI.Simulation.RTD.PresentationModel
{
    public class TokenInfo
    {
        public string Id { get; set; }
        public Guid? CurrentElementId { get; set; }
    }
}
