/*
 * Implements ILorsavanApp with a fixed title, a settable MainWindow and a lazily loaded icon.
 */
using System;
using MineRex;
using System.Drawing;
using System.Windows;

namespace CashPrevRepGenLib
{
  public class PseudoApp : ILorsavanApp
  {
    private System.Drawing.Icon _Icon;

    public PseudoApp()
    {

    }

    public string Title
    {
      get { return "Lorsavan CashPreview 3.0"; }
    }

    public Window MainWindow
    {
      get;
      set;
    }

    public Icon Icon {
      get
      {
        // On first access the icon is read from a pack URI resource stream, then cached in _Icon
        // for later calls.
        if (_Icon == null)
        {
          using (System.IO.Stream strm = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/CashRLib;component/images/" + "cashprev.ico")).Stream)
            _Icon = new System.Drawing.Icon(strm);
        }

        return _Icon;
      } 
    }
  }
}
