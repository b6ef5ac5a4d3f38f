/*
 * Loads controls from render metadata in the database. getForm reads the render rows for a form
 * and builds one Control per row through getControl, which fetches that row's xml definition from
 * a second table. The result is a flat container whose own xml carries no properties.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA;

namespace PrireNor.Render.Old.Metadata
{
    /// <summary>
    /// Factory for creating controls from business metada
    /// </summary>
    class ControlFactory
    {
        /// <summary>
        /// Gets a Container that represent all controls vivible in a form
        /// </summary>
        /// <param name="idForm">form identifier</param>
        /// <returns>a control container for a form</returns>
        public static Container getForm(int idForm)
        {
            IDataProvider dp = CDatabaseFactory.getDatabaseFactory().createDataProvider();

            dp.AddParameter("idForm", idForm);
            System.Collections.IEnumerator ie = dp.RunQuery("SELECT r.* FROM RENDER r WHERE r.idForm = @idForm", "Render").Tables["Render"].Rows.GetEnumerator();

            Container container = new Container("<form></form>");

            while (ie.MoveNext())
            {
                int idRender = Convert.ToInt32(((System.Data.DataRow)ie.Current)["idRender"]);
                // Each render row costs one more query; every control is built and parsed from its
                // own xml.
                Control control = getControl(idRender);
                container.add(control);
            }

            return container;
        }

        /// <summary>
        /// Gets a client control from business metada
        /// </summary>
        /// <param name="idRender">render identifier</param>
        /// <returns>the control retrived</returns>
        public static Control getControl(int idRender)
        {

            IDataProvider dp = CDatabaseFactory.getDatabaseFactory().createDataProvider();

            dp.AddParameter("idRender", idRender);
            System.Collections.IEnumerator ie = dp.RunQuery("SELECT r.rdrxml FROM RENDEREX r WHERE r.idRender = @idRender", "Render").Tables["Render"].Rows.GetEnumerator();

            // Only the first matching row is used; when no row matches, the method returns null.
            if (ie.MoveNext())
            {
                System.Data.DataRow row = (System.Data.DataRow) ie.Current;
                return new Control(idRender, Convert.ToString(row["rdrxml"]));
            }
            return null;

        }

    }
}
