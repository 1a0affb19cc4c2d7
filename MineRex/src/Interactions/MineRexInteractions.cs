using System;
using System.Windows;

namespace MineRex.Interactions
{
	public interface IGenericInteractionRequest
	{
		event EventHandler<GenericInteractionRequestEventArgs> Raised;
	}

	public interface IInteractionAction
	{
		DependencyObject AssociatedObject { get; set; }
		void Invoke(GenericInteractionRequestEventArgs parameter);
	}

	public enum InteractionRequestType
	{
		ShowMainTabControl,
		HideMainTabControl,
		HideMainWindow,
		AskPassword,
		Dialog,
		CloseWindow,
		ShowWindow,
		// Names used by the extensions' own interaction actions: each equals the request above
		// that asks the same, so a request raised under one name reaches an action reading the other.
		ShowTab = ShowMainTabControl,
		HideTab = HideMainTabControl,
		HandleUIDynamicallyAndReturnFeedback = Dialog,
		Popup = Dialog,
	}

	public enum ModalityType
	{
		None,
		Local,
		Global,
		// Same values under the extensions' names (see InteractionRequestType).
		NonModal = None,
		ModalTask = Local,
		ModalApplicationWindow = Global,
		Modal = Global,
	}
}
