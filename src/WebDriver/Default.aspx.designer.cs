namespace WebDriver
{
    public partial class _Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.TextBox txtFirstName;

        protected global::System.Web.UI.WebControls.TextBox txtLastName;

        protected global::System.Web.UI.WebControls.TextBox txtDOB;

        protected global::System.Web.UI.WebControls.Button Btn_AddPerson;

        protected global::System.Web.UI.WebControls.Repeater repErrors;

        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}
