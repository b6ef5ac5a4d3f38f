using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.EntityManager.EntityManager.Entities;

namespace PrireNor.Render.JQuery.Model.Response.Ajax
{
	/// <summary> 
	/// This class is used to build the response to add a file relation
	/// </summary>
	internal class AddFileResponseBuilder : AjaxResponseBuilder
	{
		/// <summary>
		/// The Current Base Entity
		/// </summary>
		private PrireNor.EntityManager.Entities.BaseEntity baseEntity;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="requestInfo"></param>
		public AddFileResponseBuilder(RequestInfo requestInfo) : base(requestInfo)
		{
		}

		/// <summary> 
		/// Build the Response Value
		/// </summary>
		protected override void BuildResponseInfo()
		{
			this.ResponseInfo = new ResponseValueInfo();
		}

		/// <summary>
		/// Build the context to the response
		/// </summary>
		protected override void BuildContext()
		{
			// This cast requires a RelationRequestInfo; other request types throw an
			// InvalidCastException.
			this.baseEntity = ((RelationRequestInfo)RequestInfo).Entity;
		}
		/// <summary> 
		/// Build the Response Value
		/// </summary>
		protected override void BuildValue()
		{
			ComplexPropertyValue complexValue = new ComplexPropertyValue();
			//In this point we need to check if the entity type
			if(this.baseEntity is GenericBaseEntity)
				complexValue.AddProperty("id", this.baseEntity.GetGuid().ToString());
			else
				complexValue.AddProperty("id", this.baseEntity.id);
			// The file name is read from the entity by the xpath "fileName".
			complexValue.AddProperty("fileName", this.baseEntity.getXPath("fileName"));
			((ResponseValueInfo)this.ResponseInfo).Value = complexValue;
		}
	}
}
