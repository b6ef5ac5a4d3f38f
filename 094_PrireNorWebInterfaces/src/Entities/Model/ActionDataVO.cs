/*
 * Holds action data that is serialized to JSON, and leaves out each nullable property whose value
 * is null. The three constructors fill different subsets of the properties.
 */
using System;
using Newtonsoft.Json;

namespace PrireNor.Web.Interfaces.Entities.Model
{
	public class ActionDataVO
	{
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? HasStartForm { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public Guid? Guid { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public Guid? GuidEntity { get; set; }

		/// <summary>
		/// No constructor sets this property, so it stays null and is left out of the JSON unless
		/// it is assigned afterwards.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public Guid? GuidRigthEntity { get; set; }

		/// <summary>
		/// The property is private, but JsonProperty opts it in to serialization. Only the
		/// five-argument constructor sets it, as it does XpathContext.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		private int? Id { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		private string XpathContext { get; set; }

		public ActionDataVO(Guid? guidEntity)
		{
			GuidEntity = guidEntity;
		}
		public ActionDataVO(bool? hasStartForm, Guid guid, Guid? guidEntity, int? id, string xpathContext)
		{
			HasStartForm = hasStartForm;
			Guid = guid;
			GuidEntity = guidEntity;
			Id = id;
			XpathContext = xpathContext;
		}

		/// <summary>
		/// HasStartForm stays null here, so the serialized object carries only Guid and GuidEntity.
		/// </summary>
		public ActionDataVO(Guid guid, Guid? guidEntity)
		{
			Guid = guid;
			GuidEntity = guidEntity;
		}
	}
}
