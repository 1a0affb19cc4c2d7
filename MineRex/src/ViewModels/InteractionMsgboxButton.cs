using System;

namespace MineRex.ViewModels
{
    /// <summary>
    /// Buttons of the interaction message and input boxes: Buttons combines the ones shown, Result
    /// holds the one clicked.
    /// </summary>
    [Flags]
    public enum InteractionMsgboxButton
    {
        OK = 1,
        Cancel = 2,
        Abort = 4,
        Retry = 8,
        Ignore = 16,
        Yes = 32,
        No = 64,
        OKCancel = OK | Cancel,
    }
}
