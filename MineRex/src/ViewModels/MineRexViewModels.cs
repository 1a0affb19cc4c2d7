using MineRex.Views;
using Csla;
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Xaml;
namespace MineRex.ViewModels
{
	#region viewmodel per DragDrop

	public enum DragDropEffectsVM
	{
		None = 0,
		Copy = 1,
		Move = 2,
	}

	public delegate void HandleDragEnterHandler(object data, out DragDropEffectsVM effect);
	public delegate void HandleMouseMoveHandler(out object data, out DragDropEffectsVM effect);
	public delegate void HandleDropHandler(object data);

	public interface IDragDropViewModel
	{
		void HandleDrop(object data);
		void HandleDragEnter(object data, out DragDropEffectsVM effect);
		void HandleMouseMove(out object data, out DragDropEffectsVM effect);

		bool ControlKeyPressed { get; set; }
	}
	#endregion

	public interface IGetReadOnlySelectedItem
	{
		Object SelectedItem { get; set; }
	}

}
