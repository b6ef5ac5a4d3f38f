/*
 * Plain holder for the What-If view's button captions and enabled flags, with no logic of its own;
 * whoever sets it decides every value.
 */
namespace PrireNor.PM.UI.Simulation.WhatIf.PresentationModel
{
    internal class ViewState
    {
        public string CancelStopButtonText
        {
            get;
            set;
        }

        public bool IsScenariosListEnabled
        {
            get;
            set;
        }

        public bool IsStartButtonEnabled
        {
            get;
            set;
        }

        public string StartButtonText
        {
            get;
            set;
        }
    }
}
