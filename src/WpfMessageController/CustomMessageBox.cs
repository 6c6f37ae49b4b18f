/*
 * Shows a message in a standard WPF dialog; subclasses can override Show.
 */
using System.Windows;

namespace WpfMessageController
{
    public class CustomMessageBox
    {
        public virtual void Show(string message)
         {
             System.Windows.MessageBox.Show(message);
         }
    }
}
