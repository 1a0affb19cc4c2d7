/*
 * Shows the wait cursor over the application for the life of a using block. It only acts when a
 * WPF dispatcher belongs to the current thread; elsewhere (no WPF loop, Mono, tests) creating and
 * disposing it changes nothing. The WPF cursor types are touched only inside the two methods that
 * set and restore the cursor, and the previous cursor is kept as object, so the class itself loads
 * without WPF.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;

namespace MineRex
{
    public class WpfHourGlass : IDisposable
    {
        private bool m_Active;
        private object m_PreviousCursor;

        /// <summary>
        /// Sets the wait cursor until Dispose.
        /// </summary>
        /// <param name="owner">The object that waits; accepted for the callers that name it. The
        /// cursor covers the whole application either way.</param>
        public WpfHourGlass(object owner = null)
        {
            m_Active = Dispatcher.FromThread(Thread.CurrentThread) != null;
            if (m_Active)
            {
                m_PreviousCursor = SetWaitCursor();
            }
        }

        /// <summary>
        /// Puts back the cursor that was overriding before this one; a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (m_Active)
            {
                m_Active = false;
                RestoreCursor(m_PreviousCursor);
            }
        }

        // NoInlining keeps the cursor types out of the callers' compiled code.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object SetWaitCursor()
        {
            Cursor previous = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            return previous;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RestoreCursor(object previous)
        {
            Mouse.OverrideCursor = (Cursor)previous;
        }
    }
}
