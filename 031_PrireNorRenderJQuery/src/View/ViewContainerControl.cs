/*
 * Declares a view container that collects inner controls, buttons and a transitions object, and
 * holds a read-write process path.
 */
using PrireNor.Render.JQuery.Model.Controls;

namespace PrireNor.Render.JQuery.View
{
    public interface ViewContainerControl
    {
        void AddInnerControl(ViewControl innerControl);

        /// <summary>
        /// add a button to render
        /// </summary>
        void AddButton(ViewControl button);

        void AddTransition(Model.Controls.Transitions transitions);

        string ProcessPath { get; set; }
    }
}
