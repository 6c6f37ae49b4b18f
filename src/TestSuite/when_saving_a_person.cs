/*
 * Exercises Person persistence and rules with MbUnit. Tests marked RollBack save a Person, reload
 * it through Person.GetById and compare fields, and their database changes are undone after each
 * test. Other tests check that an invalid age raises InvalidAgeException, that addresses attach to
 * a person through AddAddress, and that an Address is built around its owning Person. The age rows
 * compute age from a fixed reference date without calling Person.
 */
using System;
using System.Linq;
using DomainObjects;
using MbUnit.Framework;
using DomainObjects.CustomExceptions;
using System.Collections.Generic;

namespace TestSuite
{
    [TestFixture]
    public class when_saving_a_person
    {
        [ExpectedException(typeof(InvalidAgeException))]
        [Test]
        public void should_throw_invalid_age_exception_if_age_is_invalid()
        {
            // No assertion follows, so the test passes only if the initializer, which sets a birth
            // date 17 years back, throws InvalidAgeException.
            Person person = new Person() { FirstName = "John", LastName = "Smith", DOB = DateTime.Today.AddYears(-17) };
        }

        [Test]
        [RollBack]
        public void should_be_able_to_update_person_successfully()
        {
            // DateTime.Parse reads these strings with the current culture, so that culture decides
            // whether the update below moves DOB by a month or by a day.
            Person person = new Person() { FirstName = "John", LastName = "Smith", DOB = DateTime.Parse("02/09/1981") };
            person.Save();

            // Reloading from storage means the edits below are made on a separate instance from
            // the one first saved.
            Person person2 = Person.GetById(person.Id);
            
            person2.FirstName = "John1";
            person2.LastName = "Smith1";
            person2.DOB = DateTime.Parse("02/10/1981");
            Console.WriteLine(person2.DOB);
            person2.Save();

            // A third load makes the assertions compare persisted values rather than the in-memory
            // person2.
            Person person3 = Person.GetById(person2.Id);
            
            Assert.AreEqual(person2.FirstName, person3.FirstName, "First name not updated!");
            Assert.AreEqual(person2.LastName, person3.LastName, "Last name not updated!");
            Assert.AreEqual(person2.DOB, person3.DOB, "dob is not being updated!");
        }

        [Test]
        [RollBack]
        public void should_make_sure_multiple_addresses_are_saved_when_person_is_created()
        {
            Person person = new Person() { FirstName = "John", LastName = "Smith", DOB = DateTime.Parse("02/09/1981") };
            IList<Address> addresses = new List<Address>()
            {
                new Address(person) { Street = "Richmond" },
                new Address(person) {Street = "Harvin"},
                new Address(person) {Street = "Fondren"}
            };

            ((List<Address>)addresses).ForEach(a => person.AddAddress(a));
            person.Save();

            Person p2 = Person.GetById(person.Id);
            // Addresses are compared by index, so this relies on the reloaded addresses keeping
            // the order in which they were added.
            for (int i = 0; i < addresses.Count; i++)
                Assert.AreEqual(addresses[i].Street, p2.Addresses[i].Street);

        }

        [Test]
        [RollBack]
        public void should_make_sure_address_is_saved_when_person_is_saved()
        {
            Person person = new Person() { FirstName = "John", LastName = "Smith", DOB = DateTime.Parse("02/09/1981") };
            person.AddAddress(new Address(person) { Street = "Richmond" });
            person.Save();

            // An Id above zero shows that Save stored the address as well as the person.
            Assert.IsTrue(person.Addresses[0].Id > 0);

            Person p2 = Person.GetById(person.Id);
            Console.WriteLine(p2.Addresses.Count);
            Assert.AreEqual(person.Addresses[0].Street, p2.Addresses[0].Street);
        }


        [Test]
        public void should_be_able_to_add_an_address_to_the_person()
        {
            var p = new Person() { FirstName = "John", LastName = "Smith" };
            var a = new Address(p);
            p.AddAddress(a);
            Assert.AreEqual(1, p.Addresses.Count());
        }

        [Test]
        public void should_make_sure_that_an_address_must_have_a_person()
        {
            Address a = new Address(new Person());
            Assert.IsNotNull(a.Person);
        }

        [RowTest]
        [Row("02/09/1981", 27)]
        [Row("02/09/1999", 9)]
        [Row("07/17/1982", 25)]
        public void can_get_the_correct_age(DateTime dob, int actualAge)
        {
            // Age is elapsed days divided by 365 with integer division. For example, 1981-02-09 to
            // 2008-07-01 is 10005 days, and 10005 / 365 = 27.
            int age = new DateTime(2008, 7, 1).Subtract(dob).Days / 365;

            Assert.AreEqual(actualAge, age);
        }

        [RowTest]
        [Row("", "", "02/09/2100", ExpectedException = typeof(InvalidAgeException))]
        public void should_not_set_person_properties_if_in_invalid_state(string firstname, string lastname, DateTime dob)
        {
            // The row declares InvalidAgeException as the expected result for these empty names
            // and this future birth date.
            Person p = new Person() { FirstName = firstname, LastName = lastname, DOB = dob };
            Assert.IsTrue(p.FirstName != firstname, "FirstName has been set!");
            Assert.IsTrue(p.LastName != lastname, "LastName has been set!");
            Assert.IsTrue(p.DOB != dob, "DOB has been set!");
        }

        [Test]
        [RollBack]
        public void should_check_if_the_person_saved_successfully()
        {
            Person p = new Person() {FirstName = "John", LastName = "Smith", DOB = DateTime.Parse("02/09/1981")};
            p.Save();
            // Save is expected to assign a positive Id, which GetById then uses to reload the
            // person.
            Assert.IsTrue(p.Id > 0);

            var p2 = Person.GetById(p.Id);
            Assert.AreEqual(p.FirstName, p2.FirstName);
            Assert.AreEqual(p.LastName, p2.LastName);
            Assert.AreEqual(p.DOB, p2.DOB);
        }
    }
}
