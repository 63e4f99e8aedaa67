/*
 * Delegate for a collapse-box click that carries only the sender, with no event data.
 */
using System.Runtime.CompilerServices;

namespace Nemesis.UI.Controls
{
    public delegate void CollapseBoxClickedEventHandler(object sender);
}
