/*
 * Turns plain method calls into .NET events: its class is ComVisible, so COM callers can invoke
 * its public methods. The cancel and accept methods go through protected raisers, and ResizeWindow
 * packs its two integers into a Size. Each event is raised only when at least one handler is
 * attached.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.Commons.DependencyInjection;
using System.Drawing;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.Presenter.WebBrowserEventHandling
{
    [ComVisible(true)]
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class ProbabilityEditorEvents : IProbabilityEditorEvents
    {
        public event EventHandler CancelButtonClicked;
        public event EventHandler AcceptButtonClicked;
        public event EventHandler<ItemEventArgs<Size>> ResizingWindow; 

        public void CancelProbabilityEditor()
        {
            this.OnCancelProbabilityEditor(this, new EventArgs());
        }

        public void AcceptProbabilityEditor()
        {
            this.OnAcceptProbabilityEditor(this, new EventArgs());
        }

        /// <summary>
        /// For example, ResizeWindow(400, 300) raises ResizingWindow with a Size of width 400 and
        /// height 300; with no subscriber the call does nothing.
        /// </summary>
        public void ResizeWindow(int width, int height)
        {
            if (ResizingWindow != null)
            {
                ResizingWindow(this, new ItemEventArgs<Size>(
                    new Size(width, height)));
            }
        }

        /// <summary>
        /// The null check skips the call when no handler is attached, which would otherwise throw a
        /// NullReferenceException.
        /// </summary>
        protected void OnCancelProbabilityEditor(object sender, EventArgs args) 
        {
            if (CancelButtonClicked != null)
                CancelButtonClicked(sender, args);
        }

        /// <summary>
        /// Accept mirrors cancel: this instance is the sender, and the arguments are empty
        /// EventArgs.
        /// </summary>
        protected void OnAcceptProbabilityEditor(object sender, EventArgs args)
        {
            if (AcceptButtonClicked != null)
                AcceptButtonClicked(sender, args);
        }
    }
}
