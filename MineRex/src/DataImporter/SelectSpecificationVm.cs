/*
 * Backs the dialog for choosing a saved import specification. It shows the list it receives and
 * reports the choice through SelectedItem, which DataImporter reads after the modal dialog
 * returns. Load sets SelectedItem and closes the dialog. Cancel clears SelectedItem, so the caller
 * sees null. Delete removes a specification both through the parent's importer and from the
 * displayed list. The Closing flag is raised just before each close notification.
 */
using MineRex.ViewModels;
using MineRex.Commands;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace MineRex.DataImporter
{
    public class SelectSpecificationVm : ViewModelBase
    {
        private bool m_Closing;

        private RelayCommand commandDelete;

        private RelayCommand commandCancel;

        private RelayCommand commandLoad;
        private ListCollectionView m_SpecificationList;
        /// <summary>
        /// The owning wizard. It is needed only to reach its Importer when a specification is
        /// deleted.
        /// </summary>
        private DataImporter m_Parent;
        private Specification m_SelectedItem;

        public SelectSpecificationVm(System.Collections.Generic.List<Specification> speclist, DataImporter parent)
        {
            this.m_Parent = parent;
            commandLoad = new RelayCommand(new System.Action<object>(CommandLoad_Executed), new System.Predicate<object>(CanExecute_CommandLoad));
            commandDelete = new RelayCommand(new System.Action<object>(CommandDelete_Executed), new System.Predicate<object>(CanExecute_CommandDelete));
            commandCancel = new RelayCommand(new System.Action<object>(CommandCancel_Executed), new System.Predicate<object>(CanExecute_CommandCancel));
            // The caller's list is copied into an ObservableCollection, so deletions here update
            // the view without changing speclist.
            ObservableCollection<Specification> list = new ObservableCollection<Specification>(speclist);
            SpecificationList = new ListCollectionView(list);
        }

        /// <summary>
        /// Set to true right before a close is raised, so a listener can tell that the view model
        /// itself started the close.
        /// </summary>
        public bool Closing
        {
            get { return m_Closing; }
            set
            {
                if (m_Closing != value)
                {
                    m_Closing = value;
                    OnPropertyChanged("Closing");
                }
            }
        }

        public RelayCommand CommandDelete
        {
            get
            {
                return commandDelete;
            }
        }

        public RelayCommand CommandCancel
        {
            get
            {
                return commandCancel;
            }
        }

        public RelayCommand CommandLoad
        {
            get
            {
                return commandLoad;
            }
        }

        public Specification SelectedItem
        {
            get
            {
                return m_SelectedItem;
            }
            set
            {
                if (!ReferenceEquals(m_SelectedItem, value))
                {
                    m_SelectedItem = value;
                    OnPropertyChanged("SelectedItem");
                }
            }
        }

        public ListCollectionView SpecificationList
        {
            get
            {
                return m_SpecificationList;
            }
            set
            {
                if (!ReferenceEquals(m_SpecificationList, value))
                {
                    m_SpecificationList = value;
                    OnPropertyChanged("SpecificationList");
                }
            }
        }

        public DataImporter Parent
        {
            get { return m_Parent; }
        }

        /// <summary>
        /// Expects the selected specification as the command parameter. A null or non-Specification
        /// argument shows a prompt instead.
        /// </summary>
        private void CommandDelete_Executed(object args)
        {
            try
            {
                Specification spec = args as Specification;
                if (spec == null)
                {
                    Util.MessageBox("Escolha uma especificação da lista.", Util.App.Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information, System.Windows.MessageBoxResult.Cancel, System.Windows.MessageBoxOptions.None);
                    return;
                }

                System.Windows.MessageBoxResult confirma =
                    Util.MessageBox(
                    "Tem certeza de que deseja excluir a especificação '" + spec.Title + "'?",
                    Util.App.Title,
                    System.Windows.MessageBoxButton.YesNo,
                    System.Windows.MessageBoxImage.Question,
                    System.Windows.MessageBoxResult.Cancel,
                    System.Windows.MessageBoxOptions.None);
                // Any answer other than Yes cancels the deletion.
                if (confirma != System.Windows.MessageBoxResult.Yes)
                {
                    return;
                }
                // Storage is deleted first. If that throws, the item stays in the list and the
                // error is reported.
                Parent.Importer.DeleteSpecification(spec);
                // ListCollectionView.Remove also removes the item from the underlying
                // ObservableCollection.
                SpecificationList.Remove(spec);
                Util.MessageBox("Especificação excluída com sucesso!", Util.App.Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information, System.Windows.MessageBoxResult.Cancel, System.Windows.MessageBoxOptions.None);
            }
            catch (System.Exception ex)
            {
                Util.ShowEventHandlerError(ex);
            }
        }

        private bool CanExecute_CommandDelete(object args)
        {
            return true;
        }

        /// <summary>
        /// Clears the choice so the caller treats the dialog as cancelled.
        /// </summary>
        private void CommandCancel_Executed(object args)
        {
            try
            {
                SelectedItem = null;
                Closing = true;
                // The close notification is raised only when the command has no argument. With an
                // argument, only the selection is cleared.
                if (ReferenceEquals(args, null))
                {
                    CloseNotification.Raise(null);
                }
            }
            catch (System.Exception ex)
            {
                Util.ShowEventHandlerError(ex);
            }
            finally
            {
                // Closing is reset in finally, so the flag is lowered even when raising the close
                // throws.
                Closing = false;
            }
        }

        private bool CanExecute_CommandCancel(object args)
        {
            return true;
        }

        private void CommandLoad_Executed(object args)
        {
            try
            {
                // The selected item arrives as the command parameter. Anything that is not a
                // Specification shows a prompt and keeps the dialog open.
                if (args == null || !(args is Specification))
                {
                    Util.MessageBox("Escolha uma especificação da lista.", Util.App.Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information, System.Windows.MessageBoxResult.Cancel, System.Windows.MessageBoxOptions.None);
                    return;
                }
                // SelectedItem is set before the close, so it is already in place when
                // DataImporter reads it after the dialog returns.
                SelectedItem = args as Specification;
                Closing = true;
                CloseNotification.Raise(null);
            }
            catch (System.Exception ex)
            {
                Util.ShowEventHandlerError(ex);
            }
        }

        private bool CanExecute_CommandLoad(object args)
        {
            return true;
        }
    }
}
