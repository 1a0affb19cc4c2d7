namespace MineRex
{
	using System.Drawing;

	public interface ILorsavanApp
	{
		System.Windows.Window MainWindow { get; set; }

		string Title { get; }
		Icon Icon { get; }
	}
}
