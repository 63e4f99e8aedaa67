/*
 * Per-control callback with two ref bools, enumerateChildren and cancel, that it can write back.
 */
namespace Nemesis.UI.Tools
{
	using System.Windows.Forms;
	
	public delegate void EnumerateControlsHandler(Control control, ref bool enumerateChildren, ref bool cancel);
}
