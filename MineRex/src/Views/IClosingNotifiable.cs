using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace MineRex.Views
{
	public interface IClosingNotifiable
	{
		void OnWindowClosing(Window wnd);
	}
}
