/*
 * Extends ListBox with three behaviours. Pressing an item that is already selected leaves the
 * selection unchanged until the button is released, a right-click selects the item under the
 * pointer, and a press on empty space clears the selection. ListBoxEx supplies ListBoxItemEx
 * containers. Each container keeps a deferral flag across its press, release and leave handlers
 * and, while deferring, re-raises the press from the list through RaisePreviewMouseLeftButtonDown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MineRex.Controls
{
    public class ListBoxEx : ListBox
    {
        /// <summary>
        /// Every generated container is a ListBoxItemEx, which carries the selection behaviour
        /// below.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ListBoxItemEx();
        }

        /// <summary>
        /// Copies the device, timestamp, button and stylus of the original press into a new
        /// PreviewMouseLeftButtonDown raised with the list as source, so handlers on the list still
        /// see a press the item held back.
        /// </summary>
        private void RaisePreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            var args = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton, e.StylusDevice);
            args.RoutedEvent = UIElement.PreviewMouseLeftButtonDownEvent;
            args.Source = this;

            RaiseEvent(args);
        }

        /// <summary>
        /// Every press focuses the list. A press whose original source is not inside an item, such
        /// as the blank area below the last item, deselects every realized container. Items with no
        /// generated container, such as virtualized ones off screen, give null and are skipped.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            Focus();

            var item = VisualUpwardSearch(e.OriginalSource as DependencyObject);

            if (item != null) return;

            for (int i = 0; i < Items.Count; i++)
            {
                var current = Items[i];
                var LBI = ItemContainerGenerator.ContainerFromItem(current) as ListBoxItem;

                if (LBI != null)
                {
                    LBI.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Walks visual parents from the clicked element up to a ListBoxItemEx or the root, and
        /// returns null when the press was outside every item.
        /// </summary>
        static ListBoxItemEx VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && !(source is ListBoxItemEx))
                source = VisualTreeHelper.GetParent(source);

            return source as ListBoxItemEx;
        }

        //Esta classe pertence a definição de ListBoxEx
        private class ListBoxItemEx : ListBoxItem
        {
            /// <summary>
            /// Set when a single press lands on an already selected item, consumed on release and
            /// dropped when the pointer leaves.
            /// </summary>
            bool _deferSelection = false;
            /// <summary>
            /// Found on the first deferred press and kept after that.
            /// </summary>
            private ListBoxEx Ancestor = null;

            /// <summary>
            /// Only a single click on a selected item is held back; double clicks and presses on
            /// unselected items go to the base handler and select at once. Returning without
            /// calling base keeps a multi-item selection intact while the button is down.
            /// </summary>
            protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
            {
                if (e.ClickCount == 1 && IsSelected)
                {
                    _deferSelection = true;

                    Focus();

                    if (Ancestor == null) Ancestor = Util.FindAncestor<ListBoxEx>(this);

                    Ancestor.RaisePreviewMouseLeftButtonDown(e);

                    return;
                }

                base.OnMouseLeftButtonDown(e);
            }

            /// <summary>
            /// A right-click on a selected item turns it off and on, which raises unselected and
            /// selected events but leaves it selected. On an unselected item with neither Ctrl nor
            /// Shift held, that item becomes the only selection. With either key held, the
            /// selection stays as it is.
            /// </summary>
            protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
            {
                base.OnPreviewMouseRightButtonDown(e);

                var item = VisualUpwardSearch(e.OriginalSource as DependencyObject);

                if (item != null)
                {
                    if (item.IsSelected)
                    {
                        item.IsSelected = false;
                        item.IsSelected = true;
                    }
                    else
                    {
                        if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl) &&
                            !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
                        {
                            item.IsSelected = true;

                            var LB = UpwardSearchListBox(item);

                            if (LB != null)
                            {
                                for (int i = 0; i < LB.Items.Count; i++)
                                {
                                    var current = LB.Items[i];
                                    var LBI = LB.ItemContainerGenerator.ContainerFromItem(current) as ListBoxItem;

                                    if (LBI != null)
                                    {
                                        if (LBI != item)
                                            LBI.IsSelected = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            private static ListBoxEx UpwardSearchListBox(DependencyObject source)
            {
                while (source != null && !(source is ListBoxEx))
                {
                    source = VisualTreeHelper.GetParent(source);
                }

                return source as ListBoxEx;
            }

            /// <summary>
            /// Runs the base press logic now, with the release arguments, so the held-back click
            /// selects normally. The finally block clears the flag even if that logic throws.
            /// </summary>
            protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
            {
                if (_deferSelection)
                {
                    try
                    {
                        // Force selection
                        base.OnMouseLeftButtonDown(e);
                    }
                    finally
                    {
                        _deferSelection = false;
                    }
                }

                base.OnMouseLeftButtonUp(e);
            }

            /// <summary>
            /// Leaving the item before release cancels the held-back selection, so the earlier
            /// selection stays.
            /// </summary>
            protected override void OnMouseLeave(MouseEventArgs e)
            {
                _deferSelection = false;

                base.OnMouseLeave(e);
            }
        }
    }
}
