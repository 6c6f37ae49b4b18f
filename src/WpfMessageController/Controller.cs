/*
 * Wires six window-level WPF commands that move text between two named text boxes, txtNormalText
 * and txtScrambledText, through MessageSecurity and the clipboard. A host creates a Controller
 * with a CustomMessageBox, then calls BindCommandsToWindow on the window that holds both boxes;
 * only after that do the commands reach these handlers. Every Executed handler casts its sender to
 * Window, looks the boxes up by name on each call, and shows a wait cursor around the work.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfMessageController
{
    public class Controller 
    {
        /// <summary>
        /// Each command is a separate instance per Controller, so controls must use this instance's
        /// fields as their Command for the window's bindings to match them.
        /// </summary>
        public RoutedUICommand ScrambleCommand;
        public RoutedUICommand UnScrambleCommand;
        public RoutedUICommand ClearTopCommand;
        public RoutedUICommand ClearBottomCommand;
        public RoutedUICommand CopyToClipboardCommand;
        public RoutedUICommand PasteFromClipboardCommand;
        /// <summary>
        /// Used only by the copy handler to confirm the copy; a CustomMessageBox subclass can
        /// change how that message is shown.
        /// </summary>
        public CustomMessageBox _messageBox;

        public Controller(CustomMessageBox messageBox)
        {
            ScrambleCommand = new RoutedUICommand("ScrambleCommand", "ScrambleCommand", typeof(Controller));
            UnScrambleCommand = new RoutedUICommand("UnScrambleCommand", "UnScrambleCommand", typeof(Controller));
            ClearTopCommand = new RoutedUICommand("ClearTopCommand", "ClearTopCommand", typeof(Controller));
            ClearBottomCommand = new RoutedUICommand("ClearBottomCommand", "ClearBottomCommand", typeof(Controller));
            CopyToClipboardCommand = new RoutedUICommand("CopyToClipboardCommand", "CopyToClipboardCommand", typeof(Controller));
            PasteFromClipboardCommand = new RoutedUICommand("PasteFromClipboardCommand", "PasteFromClipboardCommand", typeof(Controller));
            _messageBox = messageBox;
       }

        /// <summary>
        /// Must be called before any command can run. The handlers rely on the sender being this
        /// window, because WPF passes the element that owns the CommandBinding as the sender.
        /// </summary>
        public void BindCommandsToWindow(Window appWindow)
        {
            appWindow.CommandBindings.Add(new CommandBinding(
                this.ScrambleCommand, 
                ScrambleCommand_Executed, 
                ScrambleCommand_CanExecute));

            appWindow.CommandBindings.Add(new CommandBinding(
                this.UnScrambleCommand, 
                UnScrambleCommand_Executed, 
                UnScrambleCommand_CanExecute));

            appWindow.CommandBindings.Add(new CommandBinding(
                this.ClearTopCommand, 
                ClearTopCommand_Executed, 
                ClearTopCommand_CanExecute));

            appWindow.CommandBindings.Add(new CommandBinding(
                this.ClearBottomCommand, 
                ClearBottomCommand_Executed, 
                ClearBottomCommand_CanExecute));

            appWindow.CommandBindings.Add(new CommandBinding(
                this.CopyToClipboardCommand, 
                CopyToClipboardCommand_Executed, 
                CopyToClipboardCommand_CanExecute));

            appWindow.CommandBindings.Add(new CommandBinding(
                this.PasteFromClipboardCommand, 
                PasteFromClipboardCommand_Executed, 
                PasteFromClipboardCommand_CanExecute));
        }

        /// <summary>
        /// Every CanExecute handler here reports true, so controls bound to these commands are
        /// never disabled.
        /// </summary>
        public void ScrambleCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Reads the top box, passes its text through MessageSecurity.EncryptText and writes the
        /// result into the bottom box, overwriting what was there. A new MessageSecurity is created
        /// on each call, so nothing carries over between runs.
        /// </summary>
        public void ScrambleCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Window appWindow;
            TextBox normalTextControl;
            TextBox scrambledTextControl;
            String normalText;
            String scrambledText;
            MessageSecurity messageSecurity;
 
            appWindow = (Window) sender;
            appWindow.Cursor = Cursors.Wait;

            // FindName returns null if the window has no element with this name, and the Text
            // access that follows then throws.
            normalTextControl = (TextBox)appWindow.FindName("txtNormalText");
            normalText = normalTextControl.Text;

            messageSecurity = new MessageSecurity();
            scrambledText = messageSecurity.EncryptText(normalText);

            scrambledTextControl = (TextBox)appWindow.FindName("txtScrambledText");
            scrambledTextControl.Text = scrambledText;
 
            appWindow.Cursor = Cursors.Arrow;
        }


        public void UnScrambleCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Mirror of the scramble path: the bottom box text goes through DecryptText and replaces
        /// the top box text.
        /// </summary>
        public void UnScrambleCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Window appWindow;
            TextBox normalTextControl;
            TextBox scrambledTextControl;
            String normalText;
            String scrambledText;
            MessageSecurity messageSecurity;
 
            appWindow = (Window) sender;
            appWindow.Cursor = Cursors.Wait;

            normalTextControl = (TextBox)appWindow.FindName("txtNormalText");
            scrambledTextControl = (TextBox)appWindow.FindName("txtScrambledText");

            scrambledText = scrambledTextControl.Text;

            messageSecurity = new MessageSecurity();
            normalText = messageSecurity.DecryptText(scrambledText);

            normalTextControl.Text = normalText;
 
            appWindow.Cursor = Cursors.Arrow;
        }

        public void ClearTopCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Sets the top box to an empty string; the bottom box is left as it is.
        /// </summary>
        public void ClearTopCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Window appWindow;
            TextBox normalTextControl;

            appWindow = (Window) sender;
            appWindow.Cursor = Cursors.Wait;

            normalTextControl = (TextBox)appWindow.FindName("txtNormalText");
            normalTextControl.Text = "";

            appWindow.Cursor = Cursors.Arrow;
        }

        public void ClearBottomCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Sets the bottom box to an empty string; the top box is left as it is.
        /// </summary>
        public void ClearBottomCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Window appWindow;
            TextBox scrambledTextControl;

            appWindow = (Window)sender;
            appWindow.Cursor = Cursors.Wait;

            scrambledTextControl = (TextBox)appWindow.FindName("txtScrambledText");

            scrambledTextControl.Text = "";

            appWindow.Cursor = Cursors.Arrow;
        }

        public void CopyToClipboardCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Copies the bottom box text, not the top, to the clipboard as plain text, then shows a
        /// confirmation.
        /// </summary>
        public void CopyToClipboardCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Window appWindow;
            TextBox scrambledTextControl;
            String scrambledText;

            appWindow = (Window) sender;
            appWindow.Cursor = Cursors.Wait;

            scrambledTextControl = (TextBox) appWindow.FindName("txtScrambledText");
            scrambledText = scrambledTextControl.Text;

            Clipboard.SetData(DataFormats.Text, scrambledText);
 
            appWindow.Cursor = Cursors.Arrow;

            // Shown after the cursor is reset, so the confirmation appears with the normal arrow
            // cursor.
            _messageBox.Show("The text has been copied to the clipboard");
        }

        public void PasteFromClipboardCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Replaces the bottom box with the clipboard's plain text, ready for the unscramble
        /// command; the top box is not touched.
        /// </summary>
        public void PasteFromClipboardCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Window appWindow;
            TextBox scrambledTextControl;
            String scrambledText;

            appWindow = (Window) sender;
            appWindow.Cursor = Cursors.Wait;

            scrambledTextControl = (TextBox) appWindow.FindName("txtScrambledText");

            scrambledText = Clipboard.GetText(TextDataFormat.Text);

            scrambledTextControl.Text = scrambledText;
 
            appWindow.Cursor = Cursors.Arrow;
        }
    }
}
