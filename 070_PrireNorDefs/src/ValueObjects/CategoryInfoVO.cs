/*
 * Describes one category node for JSON output; it nests child categories recursively and writes
 * its node type as the enum's name instead of a number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace PrireNor.Defs.ValueObjects
{
	public class CategoryInfoVO
	{
		public String DisplayName { get; set; }
		public Guid? Guid { get; set; }
		[JsonConverter(typeof(StringEnumConverter))]
		public TreeNodeType Type { get; set; }

		public List<CategoryInfoVO> Categories { get; set; }

		/// <summary>
		/// Writes LiveProcesses as an explicit null even when serializer settings drop null values.
		/// </summary>
		[JsonProperty(NullValueHandling=NullValueHandling.Include)]
		public IEnumerable<LiveProcessInfoVO> LiveProcesses { get; set; }
	}
}
