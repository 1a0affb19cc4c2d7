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
	}

	public enum ModalityType
	{
		None,
		Local,
		Global,
	}
}
