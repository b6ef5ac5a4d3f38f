using System.Collections;
using PrireNor.EntityManager.Entities;
using PrireNor.Render.Controls;
using PrireNor.Render.View;

namespace PrireNor.Render.Model
{
    /// <summary>
    /// Reads the rows of a grid from the entities of its relation.
    /// </summary>
    public class GridHandler
    {
        private JoinGridSM _grid;

        /// <summary>
        /// Binds the handler to the grid. The values are read as the entities hold them, whatever
        /// the language.
        /// </summary>
        public void CreateGridHandler(JoinGridSM grid, int idLanguage)
        {
            this._grid = grid;
        }

        /// <summary>
        /// Gets one row per entity of the grid's relation, in the relation's order.
        /// </summary>
        public IList GetValuesTO()
        {
            ArrayList rows = new ArrayList();
            if (this._grid.Value != null)
            {
                foreach (BaseEntity entity in this._grid.Value)
                {
                    rows.Add(new RowItemValueTO(entity));
                }
            }
            return rows;
        }
    }
}
