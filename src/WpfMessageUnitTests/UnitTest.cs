/*
 * Runs the controller's commands inside a real WPF window that is rebuilt for each test. Init
 * parses a small XAML window and creates the controller with a stub message box. It then adds two
 * text boxes and six command-bound buttons to the window's stack panel and shows the window. Each
 * test executes one command directly with a null parameter, then checks the text boxes or the
 * clipboard. CloseTestWindow closes the window afterwards, and trace output goes to the console
 * through one shared listener.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Xml;
using MbUnit.Framework;
using System.Text;
using System.IO;
using System.Windows.Input;
using WpfMessageController;
using System.Windows.Markup;

namespace WpfMessageUnitTests
{
    /// <summary>
    /// Forwards Trace output to the console so it appears in the test runner's output.
    /// </summary>
    class MyListener : TraceListener
    {
        public override void Write(string message)
        {
            Console.Write(message);
        }

        public override void WriteLine(string message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// WPF elements and the clipboard need a single-threaded apartment, so the fixture runs its
    /// tests on an STA thread.
    /// </summary>
    [TestFixture(ApartmentState = System.Threading.ApartmentState.STA)]
    public class UnitTests
    {

        /// <summary>
        /// Static so that one instance is shared across every test, which lets Init check whether
        /// it is already registered.
        /// </summary>
        static MyListener listener = new MyListener();
        Window appWindow;
        Controller controller;
        TextBox txtNormalText;
        TextBox txtScrambledText;
        Button btnClearTopButton;
        Button btnClearBottomButton;
        Button btnScrambleButton;
        Button btnUnScrambleButton;
        Button btnCopyButton;
        Button btnPasteButton;
        
        [SetUp]
        public void Init()
        {
            // SetUp runs before each test, so without this check the listener would be added again
            // each time and every trace message would print once per test already run.
            if (!Trace.Listeners.Contains(listener))
            {
                Trace.Listeners.Add(listener);
            }

            string xaml = LoadXaml();
            StringReader txtReader = new StringReader(xaml);
            XmlReader xmlReader = XmlReader.Create(txtReader);

            // The Name attributes in the XAML go into the window's name scope, which is what lets
            // FindName locate the stack panel below.
            appWindow = (Window)XamlReader.Load(xmlReader);
            

            //StackPanel test and button test:
            IAddChild theStackPanel;
            // Stub whose Show does nothing, so any message the controller shows is dropped instead
            // of opening a dialog.
            TestMessageBox testMessageBox = new TestMessageBox();
            
            controller = new Controller(testMessageBox);

            controller.BindCommandsToWindow(appWindow);

            btnClearTopButton = new Button();
            btnClearTopButton.Name = "btnClearTopButton";
            btnClearTopButton.Content = "Clear";
            // The buttons share the command objects the tests use, but the tests call Execute
            // directly rather than clicking.
            btnClearTopButton.Command = controller.ClearTopCommand; //bind the button to Command

            btnClearBottomButton = new Button();
            btnClearBottomButton.Name = "btnClearBottomButton";
            btnClearBottomButton.Content = "Clear";
            btnClearBottomButton.Command = controller.ClearBottomCommand; 

            btnScrambleButton = new Button();
            btnScrambleButton.Name = "Scramble";
            btnScrambleButton.Content = "Scramble";
            btnScrambleButton.Command = controller.ScrambleCommand;

            btnUnScrambleButton = new Button();
            btnUnScrambleButton.Name = "UnSrcamble";
            btnUnScrambleButton.Content = "Un-Scramble";
            btnUnScrambleButton.Command = controller.UnScrambleCommand;

            btnCopyButton = new Button();
            btnCopyButton.Name = "Copy";
            btnCopyButton.Content = "Copy";
            btnCopyButton.Command = controller.CopyToClipboardCommand;

            btnPasteButton = new Button();
            btnPasteButton.Name = "Paste";
            btnPasteButton.Content = "Paste";
            btnPasteButton.Command = controller.PasteFromClipboardCommand;

            //stackpanel test:
            txtNormalText = new TextBox();
            txtNormalText.Name = "txtNormalText";
            // Starts non-empty so the clear tests have text to remove; the other tests overwrite
            // it first.
            txtNormalText.Text = "not empty";
            // Registered in the window's name scope so lookups on the window by this name find the
            // box.
            appWindow.RegisterName("txtNormalText", txtNormalText);


            txtScrambledText = new TextBox();
            txtScrambledText.Name = "txtScrambledText";
            txtScrambledText.Text = "not empty";

            appWindow.RegisterName("txtScrambledText", txtScrambledText);
            

            // The name must match the one in LoadXaml; otherwise FindName returns null and the
            // AddChild calls below throw.
            StackPanel theStack = (StackPanel)appWindow.FindName("TestStackPanel");

            theStackPanel = theStack; 
            //StackPanel new contr.
            theStackPanel.AddChild(txtNormalText);
            theStackPanel.AddChild(txtScrambledText);
            theStackPanel.AddChild(btnClearTopButton);
            theStackPanel.AddChild(btnClearBottomButton);
            theStackPanel.AddChild(btnScrambleButton);
            theStackPanel.AddChild(btnUnScrambleButton);
            theStackPanel.AddChild(btnCopyButton);
            theStackPanel.AddChild(btnPasteButton);
            
            // Shown only after all controls are in place; CloseTestWindow closes it after the
            // test.
            appWindow.Show();
        }

        [Test]
        public void TestScrambleButton()
        {
            ICommand testScrambleButtonCommand = controller.ScrambleCommand;
            txtNormalText.Text = "This is a sample application using Route UI Commands";
            txtScrambledText.Text = "";
            testScrambleButtonCommand.Execute(null);
            // The expected value is fixed, so this relies on scrambling giving the same output for
            // the same input on every run; TestUnScrambleButton feeds this same string back to
            // check the round trip.
            Assert.AreEqual(txtScrambledText.Text, "c7SIEdFn/Qf+0vGwuKhBIEuJQiAIIw/mUJZ/kw8LTKiLrlm9HFdT9txFZSJfLlKNyv2mF" +
                "K8UjhsAmv9uEg2E7A==");
        }

        [Test]
        public void TestUnScrambleButton()
        {
            ICommand testUnScrambleButtonCommand = controller.UnScrambleCommand;
            txtNormalText.Text = "";
            txtScrambledText.Text = "c7SIEdFn/Qf+0vGwuKhBIEuJQiAIIw/mUJZ/kw8LTKiLrlm9HFdT9txFZSJfLlKNyv2mF" +
                "K8UjhsAmv9uEg2E7A==";
            testUnScrambleButtonCommand.Execute(null);
            // Passes only if un-scrambling exactly reverses the scramble of TestScrambleButton's
            // input.
            Assert.AreEqual(txtNormalText.Text, "This is a sample application using Route UI Commands");
        }

        [Test]
        public void TestClearTopButton()
        {
            ICommand testClearTopButtonCommand = controller.ClearTopCommand;
            
            testClearTopButtonCommand.Execute(null);
            // The second argument is the failure message, so a failing run shows whatever text was
            // left behind.
            Assert.IsEmpty(txtNormalText.Text, txtNormalText.Text);
        }

        [Test]
        public void TestClearBottomButton()
        {
            ICommand testClearBottomButtonCommand = controller.ClearBottomCommand;
            
            testClearBottomButtonCommand.Execute(null);
            // Same check for the bottom box, starting from the "not empty" text set in Init.
            Assert.IsEmpty(txtScrambledText.Text, txtScrambledText.Text);
        }

        [Test]
        public void TestCopyButton()
        {
            ICommand testCopyButtonCommand = controller.CopyToClipboardCommand;

            txtScrambledText.Text = "This is a sample application using Route UI Commands";
            // Expects the copy command to take its text from the scrambled box, the one filled
            // above.
            testCopyButtonCommand.Execute(null);
            string clipboardText = Clipboard.GetText(TextDataFormat.Text);
            Assert.AreEqual(clipboardText, "This is a sample application using Route UI Commands");
        }

        [Test]
        public void TestPasteButton()
        {
            ICommand testPasteButtonCommand = controller.PasteFromClipboardCommand;
            txtScrambledText.Text = ""; //make sure its reset
            string setClipboardText = "Jane Doe";
            // Setting the clipboard first keeps the result independent of whatever an earlier test
            // or process left there.
            Clipboard.SetData(DataFormats.Text, setClipboardText); //set clip board
            testPasteButtonCommand.Execute(null); //push to text box
            // Expects paste to write into the scrambled box, which was emptied above so leftover
            // text cannot match.
            Assert.AreEqual(txtScrambledText.Text, "Jane Doe");
        }

        [TearDown]
        public void CloseTestWindow()
        {
            // Needed because Init builds a new window before every test, so windows would
            // otherwise pile up.
            appWindow.Close();
        }

        /// <summary>
        /// Builds a minimal window whose only child is an empty stack panel named TestStackPanel,
        /// which Init then fills with controls.
        /// </summary>
        string LoadXaml()
        {
            StringBuilder xaml = new StringBuilder();
            xaml.Append("<Window");
            xaml.Append(" xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'");
            xaml.Append(" Title='Hello World' Name='myTestWindow'>");
            xaml.Append(" <StackPanel Name='TestStackPanel'>");
            xaml.Append(" </StackPanel>");
            xaml.Append(" </Window>");
            return xaml.ToString();
        }
    }

    /// <summary>
    /// Overrides Show to return at once; Init passes it to the controller.
    /// </summary>
    class TestMessageBox : CustomMessageBox
    {
        public override void Show(string message)
        {
            return;
        }
    }
}
