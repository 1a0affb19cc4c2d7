/*
 * Gives ListView a selection that survives a press on an already selected row until release. It
 * also selects the row under the pointer on right-click and clears the selection when empty space
 * is pressed. Rows are ListViewItemEx containers that track a pending selection across press,
 * release and leave, and forward a held-back press to the owning ListViewEx as a new preview
 * event. The static upward searches find the row or the list from any clicked element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MineRex.Controls
{
    public class ListViewEx : ListView
    {
        /// <summary>
        /// Returns ListViewItemEx, so every row gets the overridden mouse handlers.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ListViewItemEx();
        }

        /// <summary>
        /// Climbs the visual tree from a clicked element, such as a cell's text, to its row, and
        /// returns null if no row encloses it.
        /// </summary>
        static ListViewItemEx VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && !(source is ListViewItemEx))
                source = VisualTreeHelper.GetParent(source);

            return source as ListViewItemEx;
        }

        /// <summary>
        /// Does the same climb but stops at the owning ListViewEx. Right-click uses it to reach the
        /// sibling rows.
        /// </summary>
        static ListViewEx UpwardSearchListView(DependencyObject source)
        {
            while (source != null && !(source is ListViewEx))
            {
                source = VisualTreeHelper.GetParent(source);
            }

            return source as ListViewEx;
        }

        /// <summary>
        /// Raises a fresh PreviewMouseLeftButtonDown sourced at the list, built from the held-back
        /// press's device, time, button and stylus.
        /// </summary>
        private void RaisePreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            var args = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton, e.StylusDevice);
            args.RoutedEvent = UIElement.PreviewMouseLeftButtonDownEvent;
            args.Source = this;

            RaiseEvent(args);
        }

        /// <summary>
        /// Focuses the list on every press. When the press misses all rows, each row that has a
        /// generated container is deselected, and rows with no container are skipped.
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
                var LVI = ItemContainerGenerator.ContainerFromItem(current) as ListViewItem;

                if (LVI != null)
                {
                    LVI.IsSelected = false;
                }
            }
        }

        //Esta classe pertence a definição de ListViewEx
        private class ListViewItemEx : ListViewItem
        {
            /// <summary>
            /// True from a single press on a selected row until release or leave.
            /// </summary>
            bool _deferSelection = false;
            /// <summary>
            /// The owning list is cached here and looked up through Util.FindAncestor the first
            /// time it is needed.
            /// </summary>
            private ListViewEx Ancestor = null;

            /// <summary>
            /// Double clicks, and presses that land on an unselected row, take the normal path. A
            /// single press on a selected row is swallowed and only reported to the list, so the
            /// current selection, which may span several rows, holds until release.
            /// </summary>
            protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
            {
                if (e.ClickCount == 1 && IsSelected)
                {
                    _deferSelection = true;

                    Focus();

                    if (Ancestor == null) Ancestor = Util.FindAncestor<ListViewEx>(this);

                    Ancestor.RaisePreviewMouseLeftButtonDown(e);

                    return;
                }

                base.OnMouseLeftButtonDown(e);
            }

            /// <summary>
            /// If the row is already selected, clearing and resetting IsSelected raises both
            /// selection events while the row stays selected. Otherwise, unless Ctrl or Shift is
            /// down, the row is selected and every other realized row is cleared, making it the
            /// only selection.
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

                            var ListView = UpwardSearchListView(item);

                            if (ListView != null)
                            {
                                for (int i = 0; i < ListView.Items.Count; i++)
                                {
                                    var current = ListView.Items[i];
                                    var LVI = ListView.ItemContainerGenerator.ContainerFromItem(current) as ListViewItem;

                                    if (LVI != null)
                                    {
                                        if (LVI != item)
                                            LVI.IsSelected = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// When a press was held back, the base press handler runs here with the release
            /// arguments and applies the click's usual selection. The flag resets in finally
            /// whether or not that throws.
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
            /// Moving off the row before release drops the pending selection.
            /// </summary>
            protected override void OnMouseLeave(MouseEventArgs e)
            {
                _deferSelection = false;

                base.OnMouseLeave(e);
            }
        }
    }
}
