/*
 * ADO.NET persistence for Person and its Address rows in SQL Server, with parameterized commands
 * and a new connection per operation. SavePerson inserts the person and then hands every address
 * to SaveAddress, which inserts each one and writes the generated identity back into Address.Id.
 * UpdatePerson updates the person row and passes only addresses whose Id is still zero or less.
 * GetPersonById rebuilds a Person and its addresses from a left join.
 */
using System.Data.SqlClient;
using System.Collections.Generic;
using System;
using System.Linq;

namespace DomainObjects
{
    public class SQLDataAccess
    {
        static string connectionString = "Server=localhost;Database=School;Trusted_Connection=true";
                
        #region Methods

        public static void UpdatePerson(Person person)
        {
            // DateModified comes from the server clock; addresses already stored are neither
            // changed nor removed by this method.
            string query = @"UPDATE Persons SET FirstName = @FirstName, LastName = @LastName, DOB = @DOB, DateModified = GETDATE()
                            WHERE PersonID = @PersonID";

            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                SqlCommand cmd = new SqlCommand(query, conn);
                cmd.Parameters.AddWithValue("@FirstName", person.FirstName);
                cmd.Parameters.AddWithValue("@LastName", person.LastName);
                cmd.Parameters.AddWithValue("@DOB", person.DOB);
                cmd.Parameters.AddWithValue("@PersonID", person.Id);

                conn.Open();
                cmd.ExecuteNonQuery();
                // Filtering on Id <= 0 skips addresses that already received an Id from
                // SaveAddress or GetPersonById, so saving again inserts no duplicates.
                SaveAddress(person.Addresses.Where(a => a.Id <= 0).ToList());
            }
        }

        public static void SaveAddress(IList<Address> addresses)
        {
            // SCOPE_IDENTITY returns the identity created by this INSERT in the same batch, read
            // back through ExecuteScalar.
            string query = @"INSERT INTO Addresses(PersonID,Street) VALUES(@PersonID, @Street) SELECT SCOPE_IDENTITY()";
            
            foreach (var address in addresses)
            {
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    SqlCommand cmd = new SqlCommand(query, conn);
                    // Reads the owner's Id through the back-reference, so the person must already
                    // have its Id before this runs.
                    cmd.Parameters.AddWithValue("@PersonID", address.Person.Id);
                    cmd.Parameters.AddWithValue("@Street", address.Street);                    

                    conn.Open();
                    // SCOPE_IDENTITY yields a decimal, hence Convert.ToInt32 rather than an (int)
                    // cast.
                    address.Id = Convert.ToInt32(cmd.ExecuteScalar());

                    cmd.Parameters.Clear();
                }
            }
        }

        public static void SavePerson(Person person)
        {
            string query = @"INSERT INTO Persons(FirstName,LastName,DOB) VALUES(@FirstName,@LastName,@DOB) SELECT SCOPE_IDENTITY()";

            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                SqlCommand cmd = new SqlCommand(query, conn);
                cmd.Parameters.AddWithValue("@FirstName", person.FirstName);
                cmd.Parameters.AddWithValue("@LastName", person.LastName);
                cmd.Parameters.AddWithValue("@DOB", person.DOB);                

                conn.Open();
                // The Id is assigned before SaveAddress so each address inserts with the new
                // PersonID.
                person.Id = Convert.ToInt32(cmd.ExecuteScalar());
                SaveAddress(person.Addresses);                
            }
        }

        public static Person GetPersonById(int id)
        {
            string query = @"SELECT p.PersonID,p.FirstName,p.LastName,p.DOB,a.AddressID,a.street FROM Persons p 
                            left outer join addresses a on a.personid = p.personid
                            WHERE p.PersonID = @PersonID";

            // If no row matches, this fresh Person comes back with Id 0 and null names instead of
            // null.
            Person p = new Person();

            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                SqlCommand cmd = new SqlCommand(query, conn);
                cmd.Parameters.AddWithValue("@PersonID", id);
                conn.Open();

                SqlDataReader reader = cmd.ExecuteReader();
                // The left join returns one row per address, or a single row with null address
                // columns when there are none; the person fields are rewritten from each row with
                // the same values.
                while (reader.Read())
                {
                    p.Id = (int)reader["PersonID"];
                    p.FirstName = reader["FirstName"] as string;
                    p.LastName = reader["LastName"] as string;
                    // Assigning DOB runs the age check, so a stored birth date under LEGAL_AGE
                    // throws InvalidAgeException here.
                    p.DOB = Convert.ToDateTime(reader["DOB"]);

                    if (reader["AddressID"] != DBNull.Value)
                        p.AddAddress(new Address(p) { Id = (int)reader["AddressID"], Street = reader["Street"] as string } );
                }
            }

            return p;
        }
        #endregion
    }
}
