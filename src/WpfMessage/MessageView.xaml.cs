using System.Windows;
using System.Windows.Controls;
using WpfMessageController;

namespace WpfMessage
{
    /// <summary>
    /// Interaction logic for MessageView.xaml
    /// </summary>
    public partial class MessageView : Window
    {
        public MessageView()
        {
            // Builds the XAML tree, including the named buttons that Window_Loaded assigns
            // commands to; before this call those fields are null.
            InitializeComponent();
        }

        //handles the window loaded event
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Sets the binding on the buttons controls
            //so that when the buttons are clicked they run the view model commands.
            //WPF Stuff. preferably this would be done in xaml.
            Controller controller;
            CustomMessageBox messageBox = new CustomMessageBox();
            controller = new Controller(messageBox);
            controller.BindCommandsToWindow(this);
            // Each button is wired to the controller created on this load, so a later load
            // replaces every button's command with a new controller's.
            btnScramble.Command = controller.ScrambleCommand;
            btnUnScramble.Command = controller.UnScrambleCommand;
            btnClearTop.Command = controller.ClearTopCommand;
            btnClearBottom.Command = controller.ClearBottomCommand;
            btnCopyToClipBoard.Command = controller.CopyToClipboardCommand;
            btnPasteFromClipBoard.Command = controller.PasteFromClipboardCommand;
        }
    }
}
