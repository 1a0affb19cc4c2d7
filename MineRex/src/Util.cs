/*
 * Helpers shared by the view models of MineRex and of the extensions built on it: the running
 * application (App), message boxes and the error window, the input box request, file dialogs,
 * binary copies of [Serializable] objects, file bytes, images, colours kept as "#AARRGGBB" text,
 * the dispatcher pump and the visual tree walk. Members that show something use WPF only when they
 * are called, so the non-visual ones also run where WPF does not exist.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MineRex.Interactions;
using MineRex.ViewModels;
using MineRex.Views;

namespace MineRex
{
    public static class Util
    {
        /// <summary>
        /// The application that hosts the views: gives the title of the boxes and the main window
        /// that owns them. The host sets it before the first view opens.
        /// </summary>
        public static ILorsavanApp App { get; set; }

        #region Messages

        /// <summary>
        /// Shows System.Windows.MessageBox owned by App.MainWindow when there is one.
        /// </summary>
        public static MessageBoxResult MessageBox(string text, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult = MessageBoxResult.None, MessageBoxOptions options = MessageBoxOptions.None)
        {
            Window owner = GetMainWindow();
            if (owner != null)
            {
                return System.Windows.MessageBox.Show(owner, text, caption, button, icon, defaultResult, options);
            }
            return System.Windows.MessageBox.Show(text, caption, button, icon, defaultResult, options);
        }

        /// <summary>
        /// Reports an exception caught by a command or event handler. The exceptions that only
        /// interrupt an operation (InfoException, WarningException, LocalHandledException) show
        /// their message in a box; any other opens the error window (ErrorMessageVw with
        /// ErrorMessageVM, icon Error) with the message and the full exception text for support.
        /// </summary>
        public static void ShowEventHandlerError(Exception ex)
        {
            if (ex is DataImporter.InfoException)
            {
                MessageBox(ex.Message, App.Title, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            if (ex is WarningException || ex is LocalHandledException)
            {
                MessageBox(ex.Message, App.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            ErrorMessageVM vm = new ErrorMessageVM(ex.Message, ex.ToString());
            vm.Icon = MessageBoxImage.Error;

            ErrorMessageVw wnd = new ErrorMessageVw();
            wnd.Title = vm.Caption;
            wnd.DataContext = vm;
            Window owner = GetMainWindow();
            if (owner != null && owner.IsLoaded)
            {
                wnd.Owner = owner;
            }
            wnd.ShowDialog();
        }

        /// <summary>
        /// Raises on notification the request that opens InputBoxVw over an InteractionInputBox and
        /// returns that object with the user's answer (Response, Result). The default modality
        /// (Global) shows the box as a dialog, so the answer is there when this returns.
        /// </summary>
        public static InteractionInputBox ShowInputBox(GenericInteractionRequestObj notification, string prompt, string defaultResponse, string caption, bool isPassword = false, ModalityType modality = ModalityType.Global)
        {
            InteractionInputBox inputBox = new InteractionInputBox(caption, prompt, defaultResponse, modality);
            inputBox.IsPasswordInput = isPassword;
            notification.Raise(new GenericInteractionRequestEventArgs(inputBox, modality, caption, InteractionRequestType.Dialog, typeof(InputBoxVw)));
            return inputBox;
        }

        #endregion

        #region File dialogs

        /// <summary>
        /// Asks for the name of a file to write. Returns false, with fileName null, when the user
        /// cancels.
        /// </summary>
        public static bool ShowSaveFileDialog(string title, string filter, out string fileName, string defaultExt = "", string initialName = "")
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Title = title;
            dlg.Filter = filter;
            dlg.DefaultExt = defaultExt;
            dlg.FileName = initialName;

            fileName = null;
            if (ShowFileDialog(dlg))
            {
                fileName = dlg.FileName;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks for an existing file to read. Returns false, with files null, when the user cancels.
        /// </summary>
        public static bool ShowOpenFileDialog(string title, string filter, out string[] files)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Title = title;
            dlg.Filter = filter;

            files = null;
            if (ShowFileDialog(dlg))
            {
                files = dlg.FileNames;
                return true;
            }
            return false;
        }

        private static bool ShowFileDialog(Microsoft.Win32.CommonDialog dlg)
        {
            Window owner = GetMainWindow();
            bool? result = (owner != null) ? dlg.ShowDialog(owner) : dlg.ShowDialog();
            return result == true;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Copies a [Serializable] object graph through BinaryFormatter; null gives null.
        /// </summary>
        public static T DeepCopy<T>(T obj)
        {
            if (obj == null)
            {
                return default(T);
            }
            return DesserializeObject<T>(SerializeObject(obj));
        }

        public static byte[] SerializeObject(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        public static T DesserializeObject<T>(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                return (T)new BinaryFormatter().Deserialize(ms);
            }
        }

        #endregion

        #region Files and images

        /// <summary>
        /// Reads the whole file, or with count set a buffer of count bytes filled from the start of
        /// the file; the bytes past the end of a shorter file stay zero.
        /// </summary>
        public static byte[] GetFileBytes(string path, int count = -1)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] buffer = new byte[count < 0 ? fs.Length : count];
                int offset = 0;
                int read;
                while (offset < buffer.Length && (read = fs.Read(buffer, offset, buffer.Length - offset)) > 0)
                {
                    offset += read;
                }
                return buffer;
            }
        }

        public static void WriteFileBytes(string path, byte[] data)
        {
            File.WriteAllBytes(path, data);
        }

        /// <summary>
        /// Decodes an image kept as bytes; decodeWidth above zero decodes it at that pixel width.
        /// No bytes give null.
        /// </summary>
        public static BitmapImage GetBitmapImageFromBytes(byte[] data, int decodeWidth = 0)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }

            BitmapImage image = new BitmapImage();
            using (MemoryStream ms = new MemoryStream(data))
            {
                image.BeginInit();
                // OnLoad decodes the stream inside EndInit, so it can be closed afterwards.
                image.CacheOption = BitmapCacheOption.OnLoad;
                if (decodeWidth > 0)
                {
                    image.DecodePixelWidth = decodeWidth;
                }
                image.StreamSource = ms;
                image.EndInit();
            }
            return image;
        }

        #endregion

        #region Text, colours and conversion

        public static bool IsNullOrBlank(string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }

        /// <summary>
        /// "#AARRGGBB" to a brush of that colour.
        /// </summary>
        public static SolidColorBrush FromARGB(string argb)
        {
            uint value = Convert.ToUInt32(argb.Trim().TrimStart('#'), 16);
            return new SolidColorBrush(Color.FromArgb((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value));
        }

        /// <summary>
        /// A brush's colour as "#AARRGGBB".
        /// </summary>
        public static string ToARGB(SolidColorBrush brush)
        {
            Color c = brush.Color;
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", c.A, c.R, c.G, c.B);
        }

        /// <summary>
        /// Tells whether text converts to type through the type's TypeConverter in the current
        /// culture. Empty text stands for no value and is accepted (the mandatory check is made
        /// apart), and so is any text for a column without a type.
        /// </summary>
        public static bool CanCovert(string text, Type type)
        {
            if (type == null || string.IsNullOrEmpty(text))
            {
                return true;
            }

            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if (!converter.CanConvertFrom(typeof(string)))
            {
                return false;
            }
            try
            {
                converter.ConvertFromString(text);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region WPF

        /// <summary>
        /// Lets the WPF dispatcher of this thread process what is queued down to Background
        /// priority (layout, rendering, input) before returning. Without a dispatcher on the
        /// thread there is nothing to process.
        /// </summary>
        public static void DoEvents()
        {
            Dispatcher dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            if (dispatcher == null)
            {
                return;
            }

            DispatcherFrame frame = new DispatcherFrame();
            dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(delegate(object f)
            {
                ((DispatcherFrame)f).Continue = false;
                return null;
            }), frame);
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// The nearest visual parent of type T, or null.
        /// </summary>
        public static T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(element);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }

        private static Window GetMainWindow()
        {
            return (App != null) ? App.MainWindow : null;
        }

        #endregion
    }
}
