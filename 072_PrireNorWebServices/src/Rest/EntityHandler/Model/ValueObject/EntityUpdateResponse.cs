#region Header

// <summary>Entity Handler Update Response Model</summary>

#endregion

#region Using

using System;

#endregion

namespace PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject
{
    [Serializable]
    public class EntityUpdateResponse
    {
        #region Properties

        public Boolean Result { get; set; }        
        public String Message { get; set; }
        public String Detail { get; set; }
       
        #endregion

        #region Overrides

        /// <summary>
        /// Two responses are equal when their runtime types match and their Result and Message
        /// values agree. Detail is not compared, so responses that differ only in Detail count as
        /// equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !this.GetType().Equals(obj.GetType()))
                return false;

            EntityUpdateResponse EntityUpdateResponse = (EntityUpdateResponse)obj;
            return this.Result == EntityUpdateResponse.Result && this.Message == EntityUpdateResponse.Message;
        }

        /// <summary>
        /// Hashing only Result keeps equal objects at equal hash codes, since Equals requires equal
        /// Result values.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Result.GetHashCode();
        }

        #endregion
    }
}
