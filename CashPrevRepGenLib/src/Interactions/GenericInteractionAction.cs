/*
 * Carries out view requests: Invoke reads the request type and either shows a window, changes the
 * visibility of the attached TabControl, or closes the application's main window. Dialog requests
 * go through HandleDialogRequest to ShowWindow, which takes the window from the request, sets its
 * title and data, and shows it blocking or non-blocking according to its modality.
 * AssociatedObject must be a TabControl before tab requests arrive.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MineRex.Interactions;
using MineRex.Views;
using static MineRex.Util;

namespace CashPrevRepGenLib.Interactions
{
	public class GenericInteractionAction : DependencyObject, IInteractionAction
	{
		public GenericInteractionAction()
		{

		}

		public DependencyObject AssociatedObject
		{
			get;
			set;
		}

		public void Invoke(GenericInteractionRequestEventArgs parameter)
		{
			GenericInteractionRequestEventArgs args = parameter;

			switch (args.Type)
			{
				case InteractionRequestType.HandleUIDynamicallyAndReturnFeedback:
					HandleDialogRequest(args);
					break;
				case InteractionRequestType.ShowTab:
					TabControl tabToShow = AssociatedObject as TabControl;
					tabToShow.Visibility = Visibility.Visible;
					break;
				case InteractionRequestType.HideTab:
					TabControl tabToHide = AssociatedObject as TabControl;
					// Hidden rather than Collapsed keeps the tab control's layout space reserved.
					tabToHide.Visibility = Visibility.Hidden;
					break;
				case InteractionRequestType.CloseWindow:
					App.MainWindow.Close();
					break;
				case InteractionRequestType.ShowWindow:
					ShowWindow(args);
					break;
				// Other request types are ignored.
				default:
					break;
			}
		}

		private void HandleDialogRequest(GenericInteractionRequestEventArgs args)
		{
			// Every modality ends in ShowWindow, which decides between blocking and non-blocking
			// display.
			switch (args.Modal)
			{
				case ModalityType.ModalApplicationWindow:
					//I dont find anyway to iterate all windows and get owner window
					//and disable it
					ShowWindow(args);
					break;
				case ModalityType.ModalTask:
					ShowWindow(args);
					break;
				case ModalityType.NonModal:
					ShowWindow(args);
					break;
				default:
					break;
			}
		}

		private void SaveCurrentState(Dictionary<UIElement, bool> currentState, object container)
		{
		}
		private void RestorePreviousState(Dictionary<UIElement, bool> currentState)
		{
			foreach (UIElement e in currentState.Keys)
			{
				e.IsEnabled = currentState[e];
			}

			currentState.Clear();
		}

		private void ShowWindow(GenericInteractionRequestEventArgs args)
		{
			Window wnd = args.GetUI() as Window;

			// A GenericDialog gets the entity as its content, so it displays the entity itself;
			// other windows only get it as DataContext below.
			if (wnd is GenericDialog)
			{
				wnd.Title = args.Caption;
				wnd.Content = args.Entity;
			}

			if (args.Modal == ModalityType.ModalApplicationWindow)
			{
				// WPF does not allow a window to own itself, so the main window is left without an
				// owner.
				if (wnd != App.MainWindow)
				{
					wnd.Owner = App.MainWindow;
				}

				wnd.Title = args.Caption;
				wnd.DataContext = args.Entity;
                wnd.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
				// ShowDialog blocks until the window closes; Show below returns at once.
				wnd.ShowDialog();
			}
			else
			{
				wnd.Title = args.Caption;
                wnd.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
				wnd.DataContext = args.Entity;
				wnd.Show();
			}
		}
	}
}
