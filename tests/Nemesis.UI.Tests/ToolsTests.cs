/*
 * Tests for the layout helpers. TabOrderManager numbers tab indexes by position,
 * UIHelper.EnumerateControls walks the control tree, and DynamicBindingItemCollection.Add builds
 * items. At makes 20×20 panels at given positions with optional children, and Order lists controls
 * by their resulting TabIndex, so each expected string reads as the tab sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Nemesis.UI.Tools;
using Xunit;

namespace Nemesis.UI.Tests
{
    public class ToolsTests
    {
        private static Control At(string name, int left, int top, params Control[] children)
        {
            Panel control = new Panel { Name = name, Left = left, Top = top, Width = 20, Height = 20 };
            control.Controls.AddRange(children);
            return control;
        }

        private static string Order(params Control[] controls)
        {
            // Each entry joins the name and the TabIndex, e.g. "c12" is c1 with index 2.
            return string.Join(" ", controls.OrderBy(c => c.TabIndex).Select(c => c.Name + c.TabIndex));
        }

        [Fact]
        public void SetTabOrder_NumbersByPositionDepthFirstWithOverrides()
        {
            Control c1 = At("c1", 40, 5), c2 = At("c2", 5, 20);
            Control a = At("a", 50, 10), b = At("b", 10, 60), c = At("c", 30, 30, c1, c2);
            Control form = At("form", 0, 0, a, b, c);

            // By default, siblings are ordered by Top, then Left, and each container's children
            // are numbered right after it. a (top 10), then c (top 30) with c1 (top 5) and c2 (top
            // 20), then b (top 60). The return value 5 is the next free index.
            Assert.Equal(5, TabOrderManager.SetTabOrder(form));
            Assert.Equal("a0 c1 c12 c23 b4", Order(a, b, c, c1, c2));

            Assert.Equal(5, TabOrderManager.SetTabOrder(form, TabOrderingScheme.DownFirst));
            // DownFirst orders by Left instead: b (10), c (30) with c2 (5) before c1 (40), then a
            // (50).
            Assert.Equal("b0 c1 c22 c13 a4", Order(a, b, c, c1, c2));

            Hashtable overrides = new Hashtable { { c, TabOrderingScheme.DownFirst } };
            // Numbering starts at 10. The override makes only c's children use DownFirst, so the
            // top level keeps the default order while c2 comes before c1. The next free index is
            // 15.
            Assert.Equal(15, TabOrderManager.SetTabOrder(form, 10, overrides));
            Assert.Equal("a10 c11 c212 c113 b14", Order(a, b, c, c1, c2));
        }

        [Fact]
        public void EnumerateControls_WalksDepthFirstAndHonoursSkipAndCancel()
        {
            Control inner = At("inner", 0, 0);
            Control form = At("form", 0, 0, At("x", 0, 0, inner), At("y", 0, 0, At("y1", 0, 0)), At("z", 0, 0));
            List<string> seen = new List<string>();

#pragma warning disable 618
            UIHelper.EnumerateControls(form, (UIHelper.EnumerateHandler)(c => seen.Add(c.Name)));
#pragma warning restore 618
            // The root itself is not reported. Each child is visited before its own children, then
            // its siblings.
            Assert.Equal(new[] { "x", "inner", "y", "y1", "z" }, seen);

            seen.Clear();
            UIHelper.EnumerateControls(form, (Control c, ref bool children, ref bool cancel) =>
            {
                seen.Add(c.Name);
                // Setting children false for x skips inner. Setting cancel at y ends the walk
                // before y1 and z.
                children = c.Name != "x";
                cancel = c.Name == "y";
            });
            Assert.Equal(new[] { "x", "y" }, seen);
        }

        [Fact]
        public void DynamicBindings_AddCreatesItemsThatCanBeParents()
        {
            DynamicBindingItemCollection bindings = new DynamicBindingItemCollection();
            TextBox first = new TextBox(), second = new TextBox();
            Func<bool> policy = () => true;

            DynamicBindingItem parent = bindings.Add(first, policy);
            DynamicBindingItem child = bindings.Add(second, policy, parent);
            DynamicBindingItem last = bindings.Add(second, policy, child, 2, 300);

            Assert.Equal(new[] { parent, child, last }, bindings);
            // Without the extra arguments, an item has no parent, BindingStartsFrom 1 and
            // TimerStart 1500. The last Add overrides these with 2 and 300.
            Assert.Equal(new object[] { first, policy, null, 1, 1500 }, new object[] { parent.Control, parent.Method, parent.Parent, parent.BindingStartsFrom, parent.TimerStart });
            Assert.Same(parent, child.Parent);
            Assert.Equal(new object[] { child, 2, 300 }, new object[] { last.Parent, last.BindingStartsFrom, last.TimerStart });
        }
    }
}
