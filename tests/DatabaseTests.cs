/*
 * Checks that Person persistence works end to end. Saving assigns ids to the person and each
 * address, loading by id returns the stored fields and the addresses in the order they were added,
 * and a second save updates fields and adds new addresses. A person that breaks rules writes
 * nothing, which CountPersons confirms by querying the Persons table directly.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using DomainObjects;
using Xunit;

namespace Tests
{
    // Needs the SQL Server stand-in (stubs/SqlServer) and NTLM_USER_FILE, as build-and-test.sh gives them.
    public class DatabaseTests
    {
        /// <summary>
        /// Each call opens its own trusted connection. COUNT(*) comes back as int, so the cast of
        /// ExecuteScalar holds, and an empty firstName counts rows whose first name is empty.
        /// </summary>
        public static int CountPersons(string firstName)
        {
            using (SqlConnection conn = new SqlConnection("Server=localhost;Database=School;Trusted_Connection=true"))
            {
                SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM Persons WHERE FirstName = @FirstName", conn);
                cmd.Parameters.AddWithValue("@FirstName", firstName);
                conn.Open();
                return (int)cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void saved_person_and_addresses_load_back_and_update()
        {
            Person person = new Person { FirstName = "John", LastName = "Smith", DOB = new DateTime(1981, 2, 9) };
            foreach (string street in new[] { "Richmond", "Harvin", "Fondren" })
            {
                person.AddAddress(new Address(person) { Street = street });
            }

            person.Save();

            Assert.True(person.Id > 0);
            Assert.All(person.Addresses, address => Assert.True(address.Id > 0));
            Person loaded = Person.GetById(person.Id);
            Assert.Equal(person.Id, loaded.Id);
            // DOB is compared through its string form, so a changed time part or day in the stored
            // date fails the test.
            Assert.Equal("John Smith " + new DateTime(1981, 2, 9), loaded.FirstName + " " + loaded.LastName + " " + loaded.DOB);
            Assert.Equal(new[] { "Richmond", "Harvin", "Fondren" }, loaded.Addresses.Select(address => address.Street));

            loaded.FirstName = "John1";
            loaded.LastName = "Smith1";
            loaded.DOB = new DateTime(1981, 10, 2);
            // Kirby is added to the loaded copy. The second save must therefore update the person
            // and insert only the new address, since the expected list has each street once.
            loaded.AddAddress(new Address(loaded) { Street = "Kirby" });
            loaded.Save();

            Person updated = Person.GetById(person.Id);
            Assert.Equal("John1 Smith1 " + new DateTime(1981, 10, 2), updated.FirstName + " " + updated.LastName + " " + updated.DOB);
            Assert.Equal(new[] { "Richmond", "Harvin", "Fondren", "Kirby" }, updated.Addresses.Select(address => address.Street));
        }

        [Fact]
        public void person_loads_only_the_addresses_saved()
        {
            Person person = new Person { FirstName = "Jane", LastName = "Doe", DOB = new DateTime(1981, 2, 9) };
            person.Save();

            Assert.Empty(Person.GetById(person.Id).Addresses);

            Person withoutStreet = new Person { FirstName = "Jane", LastName = "Doe", DOB = new DateTime(1981, 2, 9) };
            withoutStreet.AddAddress(new Address(withoutStreet));
            withoutStreet.Save();

            // An address saved with no street must load back with a null Street, not an empty
            // string.
            Assert.Null(Person.GetById(withoutStreet.Id).Addresses.Single().Street);
        }

        [Fact]
        public void invalid_person_is_not_saved()
        {
            Person nameless = new Person { FirstName = "", LastName = "", DOB = new DateTime(1981, 2, 9) };

            nameless.Save();

            // Save on an invalid person must leave Id at 0.
            Assert.Equal(0, nameless.Id);
            Assert.Equal(0, CountPersons(""));
        }
    }
}
