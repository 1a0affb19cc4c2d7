/*
 * View model for a dialog over a ReportFilters object, reporting its outcome through Canceled.
 * Canceled starts true, so any close other than OK, including Cancel, reads as a cancel. OK sets
 * Canceled to false and then raises CloseNotification.
 */
using System;
using MineRex.Commands;
using MineRex;
using MineRex.ViewModels;
using MineRex.Interactions;

namespace CashPrevRepGenLib
{
  public class FilterNameVM : ViewModelBase
  {
    private RelayCommand commandCancel = null;
    private RelayCommand commandOK = null;

    private bool m_Canceled = true;

    public FilterNameVM(ReportFilters model)
    {
      Model = model;

      Canceled = true;

      commandCancel = new RelayCommand(CommandCancel_Executed, CanExecute_CommandCancel);
      commandOK = new RelayCommand(CommandOK_Executed, CanExecute_CommandOK);
    }
    public RelayCommand CommandCancel
    {
      get { return this.commandCancel; }
    }

    public bool Canceled
    {
      get
      {
        return m_Canceled;
      }
      set
      {
        if (m_Canceled != value)
        {
          m_Canceled = value;
          OnPropertyChanged("Canceled");
        }
      }
    }

    /// <summary>
    /// Any exception raised while requesting the close goes to Util.ShowEventHandlerError instead
    /// of escaping the command.
    /// </summary>
    private void CommandCancel_Executed(object args)
    {
      try
      {
        CloseNotification.Raise(null);
      }
      catch (Exception ex)
      {
        Util.ShowEventHandlerError(ex);
      }
    }

    private bool CanExecute_CommandCancel(object args)
    {
      return true;
    }

    public RelayCommand CommandOK
    {
      get { return this.commandOK; }
    }

    private void CommandOK_Executed(object args)
    {
      try
      {
        // Must run before the close is raised, so whoever handles the close already sees false.
        this.Canceled = false;
        this.CloseNotification.Raise(null);
      }
      catch (Exception ex)
      {
        Util.ShowEventHandlerError(ex);
      }
    }

    private bool CanExecute_CommandOK(object args)
    {
      return true;
    }

  }
}
