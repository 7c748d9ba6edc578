/*
 * Orders components by their on-screen position for sorting, honouring right-to-left layout.
 * Compare tries cases in a fixed order: siblings in the same tab control are ordered by
 * ControlOrder.GetLeft on that parent, siblings in the same ToolStripContainer by
 * ToolStripOrder.GetTop, then a component wholly above another comes first, partly overlapping
 * ones go by their top and lower edges, horizontally separate ones left first, and the rest by
 * top, then left, then an index. Only RightToLeft.Yes flips horizontal results; any other value
 * orders left to right.
 */
namespace CalsaFen.Adapters
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using CalsaFen.ObjectModel;

    /// <summary>Allow ordering components by their top-left position.</summary>
    internal class ControlOrderComparer: IComparer<ComponentItem>
    {
        /// <summary>
        /// Passed to ControlOrder.GetLeft and used for nothing else.
        /// </summary>
        private readonly PackageHost _adapter;
        private readonly RightToLeft _attributeValue;

        internal ControlOrderComparer(PackageHost adapter, RightToLeft rightToLeft)
        {
            this._adapter = adapter;
            this._attributeValue = rightToLeft;
        }

        /// <summary>Compares two ComponenInfo objects using the left property.</summary>
        private int CompareLeft(object parent, ComponentItem obj1, ComponentItem obj2)
        {
            int result;
            int left1 = 0;
            int left2 = 0;
            string name1;
            string name2;

            name1 = obj1.GetComponentName();
            name2 = obj2.GetComponentName();

            // Left values come from ControlOrder.GetLeft with the parent and each component's
            // name, not from ComponentItem.Left.
            left1 = ControlOrder.GetLeft(this._adapter, parent, name1);
            left2 = ControlOrder.GetLeft(this._adapter, parent, name2);

            if (left1 < left2)
            {
                result = -1;
            }
            else
            {
                if (left1 > left2)
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }

            return result;
        }

        /// <summary>Compares two ComponenInfo objects using the top property.</summary>
        private static int CompareTop(ToolStripContainer parent, ComponentItem obj1, ComponentItem obj2)
        {
            int result;
            int top1 = 0;
            int top2 = 0;

            // The as cast gives null for a component that does not implement IComponent, and that
            // null is passed on to GetTop.
            top1 = ToolStripOrder.GetTop(parent, obj1.Component as IComponent);
            top2 = ToolStripOrder.GetTop(parent, obj2.Component as IComponent);

            if (top1 < top2)
            {
                result = -1;
            }
            else
            {
                if (top1 > top2)
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }

            return result;
        }

        // Compares two components by their position.
        int IComparer<ComponentItem>.Compare(ComponentItem component1, ComponentItem component2)
        {
            int result = 0;
            int left1 = 0;
            int right1 = 0;
            int top1 = 0;
            int bottom1 = 0;
            ComponentItem mainComponent1 = null;
            int left2 = 0;
            int right2 = 0;
            int top2 = 0;
            int bottom2 = 0;
            ComponentItem mainComponent2 = null;

            // Null on either side, or the same instance on both, yields 0, so a null sorts equal
            // to anything.
            if (component1 != null)
            {
                if (component2 != null)
                {
                    if (!object.ReferenceEquals(component1, component2))
                    {
                        // The right fields hold widths and the bottom fields heights, so top +
                        // bottom is a component's lower edge and left + right its right edge.
                        // Parent must not be null, as it is dereferenced below.
                        left1 = component1.Left;
                        right1 = component1.Width;
                        top1 = component1.Top;
                        bottom1 = component1.Height;
                        mainComponent1 = component1.Parent;

                        left2 = component2.Left;
                        right2 = component2.Width;
                        top2 = component2.Top;
                        bottom2 = component2.Height;
                        mainComponent2 = component2.Parent;

                        // If both components are in the same tab control, order them by their left position
                        if (mainComponent1.IsTabControl() && object.ReferenceEquals(mainComponent2.Component, mainComponent1.Component))
                        {
                            // Only mainComponent1 is tested for being a tab control;
                            // mainComponent2 must be the very same parent object.
                            result = this.CompareLeft(mainComponent1.Component, component1, component2);
                        }
                        // If both components are in a ToolStripContainer, order them from top to bottom
                        else if (mainComponent1.Component is ToolStripContainer && object.ReferenceEquals(mainComponent2.Component, mainComponent1.Component))
                        {
                            // Past this branch only geometry decides. Example: component1 at top
                            // 10 height 20 (lower edge 30) and component2 at top 40 give -1 since
                            // 30 <= 40. With component2 at top 5 height 20 (lower edge 25) neither
                            // is wholly above, but 5 < 10 and 25 < 30 give 1. A zero height skips
                            // the wholly-above test for that component.
                            result = CompareTop((ToolStripContainer)mainComponent1.Component, component1, component2);
                        }
                        else if (bottom2 > 0 && top2 + bottom2 <= top1)
                        {
                            // Control 2 is above control 1
                            result = 1;
                        }
                        else if (bottom1 > 0 && top1 + bottom1 <= top2)
                        {
                            // Control 1 is above control 2
                            result = -1;
                        }
                        else if (top2 < top1 && top2 + bottom2 < top1 + bottom1)
                        {
                            // Control 2 is higher than control 1
                            result = 1;
                        }
                        else if (top1 < top2 && top1 + bottom1 < top2 + bottom2)
                        {
                            // Control 1 is higher than control 2
                            result = -1;
                        }
                        else if (right2 > 0 && left2 + right2 <= left1)
                        {
                            // Control 2 is on the left of control 1
                            if (_attributeValue != RightToLeft.Yes)
                            {
                                // RightToLeft.Yes reverses the result, so the rightmost component
                                // comes first.
                                result = 1;
                            }
                            else
                            {
                                result = -1;
                            }
                        }
                        else if (right1 > 0 && left1 + right1 <= left2)
                        {
                            // Control 1 is on the left of control 2
                            if (_attributeValue != RightToLeft.Yes)
                            {
                                // Reached only when the boxes overlap vertically and neither both
                                // starts and ends higher. Example: both at top 10 height 20,
                                // component1 at left 0 width 50, component2 at left 60: 0 + 50 <=
                                // 60 gives -1, or 1 with RightToLeft.Yes.
                                result = -1;
                            }
                            else
                            {
                                result = 1;
                            }
                        }
                        else
                        {
                            // Covers boxes that overlap both vertically and horizontally, or that
                            // share their top and lower edges while touching horizontally.
                            result = this.CompareTopThenLeft(component1, left1, top1, component2, left2, top2);
                        }
                    }
                }
            }

            return result;
        }

        // Compares two ComponentInfo objects using the top property then the left position.
        private int CompareTopThenLeft(ComponentItem info1, int left1, int top1, ComponentItem info2, int left2, int top2)
        {
            int result = 0;

            // The higher top comes first whatever the reading direction; only equal tops consult
            // left and RightToLeft.
            if (top2 < top1)
            {
                result = 1;
            }
            else if (top2 > top1)
            {
                result = -1;
            }
            else
            {
                // tops are equal
                if (left1 < left2)
                {
                    // control 1 is before control 2
                    if (_attributeValue != RightToLeft.Yes)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else if (left1 > left2)
                {
                    // control 2 is before control 1
                    if (_attributeValue != RightToLeft.Yes)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = -1;
                    }
                }
                else
                {
                    // Both control at the same position
                    result = CompareTaborder(info1, info2);
                }
            }

            return result;
        }

        /// <summary>Sorts by the index in the parent.</summary>
        private static int CompareTaborder(ComponentItem obj1, ComponentItem obj2)
        {
            // The order is used when there are 2 controls at the same position
            int result = 0;

            string name1;
            string name2;
            string name3;
            string name4;

            // The indexes in the parent are the default order keys for two components at the same
            // position.
            int taborder1 = obj1.ParentIndex;
            int taborder2 = obj2.ParentIndex;

            name1 = obj1.GetComponentName();
            name2 = obj2.GetComponentName();

            // Only when both names carry a parameter list are they split into a base name and an
            // index; matching base names, ignoring case, keep the indexes from the names,
            // otherwise the parent indexes are restored. If only one name has a parameter list the
            // parent indexes stay.
            if (ComponentAdapter.HasParameterList(name1) && ComponentAdapter.HasParameterList(name2))
            {
                ComponentAdapter.SplitIndexedName(name1, out name3, out taborder1);
                ComponentAdapter.SplitIndexedName(name2, out name4, out taborder2);

                if (string.Compare(name3, name4, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Same base name: keep the indexes taken from the names
                }
                else
                {
                    // Otherwise use the indexes in the parent
                    taborder1 = obj1.ParentIndex;
                    taborder2 = obj2.ParentIndex;
                }
            }

            // Equal keys give 0, so components with the same position and index sort as equal.
            if (taborder1 < taborder2)
            {
                result = -1;
            }
            else if (taborder1 > taborder2)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }

            return result;
        }
    }
}
