/*
 * Assigns TabIndex values to a container's controls in order of their position on screen. It
 * recurses into every control that has children and carries one running counter, so nested
 * controls are numbered right after their parent. A Hashtable of per-control overrides can switch
 * the scheme used inside a given control. Each call returns the next unused index.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;

namespace Nemesis.UI.Tools
{
    #region class TabOrderManager
    public static class TabOrderManager
    {
        #region class TabSchemeComparer
        /// <summary>
        /// The Default scheme orders controls by Top and then by Left, in rows. Any other scheme
        /// orders by Left and then by Top, in columns.
        /// </summary>
        private class TabSchemeComparer : IComparer
        {
            private TabOrderingScheme comparisonScheme;

            public int Compare(object x,object y)
            {
                Control ctlX = x as Control;
                Control ctlY = y as Control;

                // Anything that is not a control compares as equal to everything else.
                if((ctlX == null) || (ctlY == null))
                {
                    Debug.Assert(false,"Attempting to compare a non-control");
                    return 0;
                }

                if(comparisonScheme == TabOrderingScheme.Default)
				{
					if(ctlX.Top < ctlY.Top)
                        return -1;

                    if(ctlX.Top > ctlY.Top)
                        return 1;

					return ctlX.Left.CompareTo(ctlY.Left);
				}
				else
				{
					if(ctlX.Left < ctlY.Left)
						return -1;

					if(ctlX.Left > ctlY.Left)
						return 1;

                    return ctlX.Top.CompareTo(ctlY.Top);
				}
            }

            public TabSchemeComparer(TabOrderingScheme scheme)
            {
                comparisonScheme = scheme;
            }
        }
        #endregion

        public static int SetTabOrder(Control container)
        {
            // The public overloads start at index 0, and some also start with an empty override
            // table.
            return SetTabOrder(container,TabOrderingScheme.Default,0,new Hashtable());
        }
        public static int SetTabOrder(Control container,TabOrderingScheme scheme)
        {
            return SetTabOrder(container,scheme,0,new Hashtable());
        }

        public static int SetTabOrder(Control container,int curTabIndex,Hashtable schemeOverrides)
        {
            return SetTabOrder(container,TabOrderingScheme.Default,curTabIndex,schemeOverrides);
        }

        public static int SetTabOrder(Control container,TabOrderingScheme scheme,int curTabIndex,Hashtable schemeOverrides)
        {
            ArrayList controls = new ArrayList();

            controls.AddRange(container.Controls);
            // ArrayList.Sort is not stable, so controls at exactly the same position may come out
            // in either order.
            controls.Sort(new TabSchemeComparer(scheme));

            foreach(Control ctl in controls)
            {
                // A parent takes its index before its children. For example, B(Top 10, Left 5),
                // A(Top 10, Left 50) and C(Top 40) become B=0 and A=1. If A has two children they
                // get 2 and 3, C gets 4, and the call returns 5.
                ctl.TabIndex = curTabIndex++;

                if(ctl.Controls.Count > 0)
                {
                    TabOrderingScheme childScheme = scheme;

                    // Overrides are keyed by control instance. An override applies to that
                    // control's children and, through the recursion, to their descendants unless
                    // one of them has its own override.
                    if(schemeOverrides.Contains(ctl))
                    {
                        childScheme = (TabOrderingScheme)schemeOverrides[ctl];
                    }

                    curTabIndex = SetTabOrder(ctl,childScheme,curTabIndex,schemeOverrides);
                }
            }

            return curTabIndex;
        }
    }
    #endregion
}
