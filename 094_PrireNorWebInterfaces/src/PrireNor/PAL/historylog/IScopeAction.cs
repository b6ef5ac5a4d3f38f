using System;
using Prirenor.UtilCommon.JSON;
using PrireNor.EntityManager.Persistence;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Interface ScopeAction
    /// </summary>
    public interface IScopeAction : ICloneable
    {
        #region Getters And Setters

        /// <summary>
        /// Gets the order.
        /// </summary>
        /// <returns>int order</returns>
        int getOrder();

        /// <summary>
        /// Sets the order.
        /// </summary>
        /// <param name="order">The order.</param>
        void setOrder(int order);

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <returns>int idAction</returns>
        int getId();

        /// <summary>
        /// Sets the id.
        /// </summary>
        /// <param name="id">The id.</param>
        void setId(int id);

        /// <summary>
        /// Gets the persisted.
        /// </summary>
        /// <returns>bool persisted</returns>
        bool getPersisted();

        /// <summary>
        /// Sets the persisted.
        /// </summary>
        /// <param name="persisted">if set to <c>true</c> [persisted].</param>
        void setPersisted(bool persisted);

        /// <summary>
        /// Sets the id scope.
        /// </summary>
        /// <param name="idScope">The id scope.</param>
        void setIdScope(long idScope);

        /// <summary>
        /// Gets the id scope.
        /// </summary>
        /// <returns>long idScope</returns>
        long getIdScope();

        #endregion Getters And Setters

        /// <summary>
        /// Sets the disabled.
        /// </summary>
        /// <param name="disabled">if set to <c>true</c> (is) [disabled].</param>
        void setDisabled(bool disabled);

        /// <summary>
        /// Determines whether this instance is disabled.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is disabled; otherwise, <c>false</c>.
        /// </returns>
        bool isDisabled();

        // method used to store actions
        String ToJSON();
        /// <summary>
        /// Writes this action's values into the supplied JSON object; it is passed by reference, so
        /// an implementation may replace the object the caller holds.
        /// </summary>
        void AddJSONValues(ref JSONObject valuesobject);
    }
}
