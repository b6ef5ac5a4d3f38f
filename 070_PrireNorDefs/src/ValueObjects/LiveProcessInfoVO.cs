/*
 * Describes one live-process leaf for JSON; Type defaults to LiveProcess and is written as its
 * enum name, and ProcessId may be null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace PrireNor.Defs.ValueObjects
{
	public class LiveProcessInfoVO
	{
		public String DisplayName { get; set; }
		public Guid ProcessGroup { get; set; }
		public String State { get; set; }
		public Boolean Disabled { get; set; }
		
		[JsonConverter(typeof(StringEnumConverter))]
		public TreeNodeType Type { get; set; } = TreeNodeType.LiveProcess;

		public Guid? ProcessId { get; set; }
	}
}
