/*
 * Contract for the host object behind a dockable form. It exposes a Guid, title image and text,
 * tooltip, and flags that allow closing, collapsing, floating and docking to each side or the
 * centre. It also has read-only state queries and Activate, Open and Close. Closing takes a
 * CancelEventHandler, so handlers can cancel it.
 */
using System;
using System.Drawing;

using Nemesis.UI.Forms;

namespace Nemesis.UI
{
    public interface IDockableFormImplementation
    {
        Guid Guid { get; set; }
        Image TitleImage { get; set; }
        string TitleText { get; set; }
        string ToolTipText { get; set; }
        bool AllowClose { get; set; }
        bool AllowCollapse { get; set; }
        bool AllowDockTop { get; set; }
        bool AllowDockBottom { get; set; }
        bool AllowDockLeft { get; set; }
        bool AllowDockRight { get; set; }
        bool AllowDockCenter { get; set; }
        bool AllowFloat { get; set; }
        bool ShowOptions { get; set; }
        bool IsOpen { get; }
        bool IsFloating { get; }
        bool IsDocked { get; }
        bool IsCollapsed { get; }

        void Activate();
        bool Close();
        void Open();

        event EventHandler Closed;
        event System.ComponentModel.CancelEventHandler Closing;
        event EventHandler DockSituationChanged;
    }
}
