/*
 * A ListCollectionView over a list that also answers the IDragDropViewModel calls by forwarding
 * each one to a delegate supplied by the owner. Drag enter and mouse move return a
 * DragDropEffectsVM, and for mouse move also a data object, through out parameters; drop passes
 * the data to the drop delegate. A delegate left null gives a neutral answer: no effect, no data,
 * or a drop that is ignored.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.Windows.Data;

namespace MineRex.ViewModels
{
    /// <summary>
    /// Equal of a ListBoxItem. Used when the user wants drag drop in a ListBox.
    /// </summary>
    public class DragDropListCollectionView : ListCollectionView, IDragDropViewModel
    {
        /// <summary>
        /// Private, so every instance is built through the constructor that also takes the three
        /// handlers, any of which may be null.
        /// </summary>
        private DragDropListCollectionView(IList source)
            : base(source)
        {
        }

        /// <summary>
        /// Create an instance of DragDropListCollectionView.
        /// </summary>
        /// <param name="source">Sets the collection of items.</param>
        /// <param name="handleDropHandler">Sets the HandleDrop to use.</param>
        /// <param name="handleDragEnterHandler">Sets the HandleDrapEnter to use.</param>
        /// <param name="handleMouseMoveHandler">Sets the HandleMouseMove to use.</param>
        public DragDropListCollectionView(IList source, HandleDropHandler handleDropHandler, HandleDragEnterHandler handleDragEnterHandler, HandleMouseMoveHandler handleMouseMoveHandler)
            : this(source)
        {
            this.HandleDrop = handleDropHandler;
            this.HandleDragEnter = handleDragEnterHandler;
            this.HandleMouseMove = handleMouseMoveHandler;
        }

        /// <summary>
        /// Gets or sets the HandleDrop of this object.
        /// </summary>
        public HandleDropHandler HandleDrop
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the HandleDragEnter of this object.
        /// </summary>
        public HandleDragEnterHandler HandleDragEnter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the HandleMouseMove of this object.
        /// </summary>
        public HandleMouseMoveHandler HandleMouseMove
        {
            get;
            set;
        }

        /// <summary>
        /// The explicit implementation keeps the interface members from clashing with the public
        /// delegate properties of the same names. A null delegate yields DragDropEffectsVM.None.
        /// </summary>
        void IDragDropViewModel.HandleDragEnter(object data, out DragDropEffectsVM effect)
        {
            if (HandleDragEnter != null)
            {
                HandleDragEnter(data, out effect);
            }
            else
            {
                effect = DragDropEffectsVM.None;
            }

        }
        void IDragDropViewModel.HandleDrop(object data)
        {
            if (HandleDrop != null)
            {
                HandleDrop(data);
            }
        }
        /// <summary>
        /// Both out parameters must be set on every path, so the null case assigns None and a null
        /// data object.
        /// </summary>
        void IDragDropViewModel.HandleMouseMove(out object data, out DragDropEffectsVM effect)
        {
            if (HandleMouseMove != null)
            {
                HandleMouseMove(out data, out effect);
            }
            else
            {
                effect = DragDropEffectsVM.None;
                data = null;
            }
        }

        /// <summary>
        /// It is true when the Ctrl key is pressed.
        /// </summary>
        public bool ControlKeyPressed
        {
            // Only stored here; nothing in this class reads it.
            get;
            set;
        }
    }
}
