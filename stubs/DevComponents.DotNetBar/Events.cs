// Stand-in for DotNetBar's event arguments of the super tab strip, dock tabs and check-box items
// (DevComponents DotNetBar is not served by any registry): the values the program reads and sets.
using System;
using System.ComponentModel;

namespace DevComponents.DotNetBar
{
    public class SuperTabStripSelectedTabChangedEventArgs : EventArgs
    {
        public SuperTabStripSelectedTabChangedEventArgs(BaseItem oldValue, BaseItem newValue) { OldValue = oldValue; NewValue = newValue; }
        public BaseItem OldValue { get; }
        public BaseItem NewValue { get; }
    }

    public class SuperTabStripSelectedTabChangingEventArgs : CancelEventArgs
    {
        public SuperTabStripSelectedTabChangingEventArgs(BaseItem oldValue, BaseItem newValue) { OldValue = oldValue; NewValue = newValue; }
        public BaseItem OldValue { get; }
        public BaseItem NewValue { get; }
    }

    public class SuperTabStripTabMovingEventArgs : CancelEventArgs
    {
        public SuperTabStripTabMovingEventArgs(BaseItem moveTab, BaseItem insertTab) { MoveTab = moveTab; InsertTab = insertTab; }
        public BaseItem MoveTab { get; }
        public BaseItem InsertTab { get; }
        public bool CanMove { get; set; } = true;
    }

    public class DockTabClosingEventArgs : CancelEventArgs
    {
        public DockTabClosingEventArgs(DockContainerItem item) { DockContainerItem = item; }
        public DockContainerItem DockContainerItem { get; }
        /// <summary>Whether the closed tab's neighbour is selected afterwards.</summary>
        public bool ShowSelected { get; set; }
        public bool Value { get; set; }
    }

    public class CheckBoxChangeEventArgs : EventArgs
    {
        public CheckBoxChangeEventArgs(CheckBoxItem item) { Item = item; }
        public CheckBoxItem Item { get; }
    }

    /// <summary>The ribbon's application button (shown or hidden only).</summary>
    public class Office2007StartButton : ButtonItem
    {
        public void Pulse(int count) { }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    /// <summary>ProgressBarX: a WinForms ProgressBar with a background style.</summary>
    public class ProgressBarX : System.Windows.Forms.ProgressBar, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
    }
}
