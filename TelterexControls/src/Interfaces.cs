using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelterexControls.Interfaces
{
    /// <summary>
    /// The tab strip as the form logic sees it.
    /// </summary>
    public interface ITabCtl
    {
        int SelectedIndex { get; set; }
        int Height { get; set; }
    }

    public interface IEnabledAble
    {
        bool Enabled { get; set; }
    }

    /// <summary>
    /// The soft input panel: the form shrinks by its height while it is enabled.
    /// </summary>
    public interface IInputPnl : IEnabledAble
    {
        Rectangle Bounds { get; }
    }

    /// <summary>
    /// A modal dialog that asks for an access point's key.
    /// </summary>
    public interface IEditBox : IDisposable
    {
        Form Owner { get; set; }
        string APName { get; set; }
        DialogResult ShowDialog();
        DialogResult DialogResult { get; }
        string EditText { get; }
    }

    public interface IDialogFactory
    {
        IEditBox GetNewEditBox();
    }

    public interface ICheckAble
    {
        bool Checked { get; set; }
        event KeyEventHandler KeyDown;
    }
}
