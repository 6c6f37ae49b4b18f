/*
 * Drives the running Default.aspx page over HTTP. Each AddPerson call fetches the page, copies its
 * hidden state fields into a form, adds the person fields and the Add person button, and posts the
 * form. The test expects broken rules for empty names, an under-age date and an unparsable date,
 * and exactly one database row for a valid person.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // Needs the site started by start-site.sh, as build-and-test.sh does.
    public class WebPageTests
    {
        const string Page = "http://127.0.0.1:8080/Default.aspx";

        static string AddPerson(string firstName, string lastName, string dob)
        {
            using (WebClient client = new WebClient())
            {
                NameValueCollection form = new NameValueCollection();
                // The pattern takes each input whose name begins with two underscores and whose id
                // equals its name, such as __VIEWSTATE. These are posted back so the page can
                // restore its state.
                foreach (Match hidden in Regex.Matches(client.DownloadString(Page), "name=\"(__\\w+)\" id=\"\\1\" value=\"([^\"]*)\""))
                {
                    form.Add(hidden.Groups[1].Value, hidden.Groups[2].Value);
                }
                form.Add("txtFirstName", firstName);
                form.Add("txtLastName", lastName);
                form.Add("txtDOB", dob);
                form.Add("Btn_AddPerson", "Add person");
                return Encoding.UTF8.GetString(client.UploadValues(Page, form));
            }
        }

        [Fact]
        public void page_lists_broken_rules_or_saves_the_person()
        {
            string refused = AddPerson("", "", "02/09/1981");

            Assert.Contains("FirstName First name cannot be null or empty", refused);
            Assert.Contains("LastName Last name cannot be null or empty", refused);
            Assert.Contains("DOB Invalid Age!! Age must be", AddPerson("Ann", "Lee", DateTime.Today.AddYears(-10).ToString("MM/dd/yyyy")));
            // An unparsable date must still produce a DOB rule inside the page rather than an
            // error page.
            Assert.Contains("<div>DOB ", AddPerson("Ann", "Lee", "not a date"));

            // A GUID-based first name makes the expected count of 1 hold however many people
            // earlier runs saved.
            string firstName = "Web" + Guid.NewGuid().ToString("N");
            string saved = AddPerson(firstName, "Smith", "02/09/1981");

            Assert.DoesNotContain("cannot be null or empty", saved);
            Assert.Equal(1, DatabaseTests.CountPersons(firstName));
        }
    }
}
