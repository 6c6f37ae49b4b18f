/*
 * Handles the add-person button by building a Person from the form's text boxes, saving it, and
 * binding either its broken rules or a single DOB error to the error repeater.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DomainObjects;
using DomainObjects.CustomExceptions;

namespace WebDriver
{
    public partial class _Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void AddPerson_Click(object sender, EventArgs e)
        {
            try
            {
                // Unparseable date text makes DateTime.Parse throw FormatException, which the
                // catch below reports against DOB.
                Person aPerson = new Person { FirstName = txtFirstName.Text, LastName = txtLastName.Text, DOB = DateTime.Parse(txtDOB.Text) };

                aPerson.Save();

                repErrors.DataSource = aPerson.BrokenRules;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidAgeException)
            {
                repErrors.DataSource = new[] { new ValidationExceptionDetail { PropertyName = "DOB", Message = ex.Message } };
            }
            // Runs after both paths, so the repeater shows whichever list was assigned.
            repErrors.DataBind();
        }

    }
}
