/*
 * Tests Person's validation, age check and address list without a database. Validation is reached
 * three ways (instance IsValid, static BusinessBase.IsValid and a Validator), and the tests expect
 * all three to agree.
 */
using System;
using System.Linq;
using DomainObjects;
using DomainObjects.CustomAttributes;
using DomainObjects.CustomExceptions;
using Xunit;

namespace Tests
{
    public class DomainObjectsTests
    {
        [Fact]
        public void validation_records_each_broken_attribute_under_every_name()
        {
            Person nameless = new Person { FirstName = "", LastName = null };

            Assert.False(nameless.IsValid());
            Assert.Equal(new[] { "FirstName First name cannot be null or empty", "LastName Last name cannot be null or empty" },
                nameless.BrokenRules.Select(rule => rule.PropertyName + " " + rule.Message));

            // A second IsValid call must not add rules on top of the first: the count stays 2, and
            // it drops to none once both names are set.
            Assert.False(nameless.IsValid());
            Assert.Equal(2, nameless.BrokenRules.Count);
            nameless.FirstName = "John";
            nameless.LastName = "Smith";
            Assert.True(nameless.IsValid());
            Assert.Empty(nameless.BrokenRules);

            Assert.True(new Person { FirstName = "John", LastName = "Smith" }.IsValid());
            Assert.False(BusinessBase.IsValid(new Person { FirstName = "John" }));
            Assert.True(BusinessBase.IsValid(new Person { FirstName = "John", LastName = "Smith" }));
            Assert.False(new Validator().IsValid(new Person { LastName = "Smith" }));
            Assert.True(new Validator().IsValid(new Person { FirstName = "John", LastName = "Smith" }));
        }

        [Fact]
        public void age_attribute_refuses_under_eighteen()
        {
            AgeAttribute age = new AgeAttribute(Person.LEGAL_AGE);

            // The limit is inclusive: 17 must be refused and 18 accepted.
            Assert.False(age.IsValid(17));
            Assert.True(age.IsValid(18));
        }

        [Fact]
        public void date_of_birth_under_legal_age_throws_and_is_not_set()
        {
            DateTime thirtyYearsAgo = DateTime.Today.AddYears(-30);
            Person person = new Person { DOB = thirtyYearsAgo };

            Assert.Throws<InvalidAgeException>(() => person.DOB = DateTime.Today.AddYears(-17));
            // A birth date two days short of LEGAL_AGE years must still count as under age. After
            // both throws, DOB still holds its earlier value, so the setter checks before it
            // assigns.
            Assert.Throws<InvalidAgeException>(() => person.DOB = DateTime.Today.AddYears(-Person.LEGAL_AGE).AddDays(2));
            Assert.Equal(thirtyYearsAgo, person.DOB);
        }

        [Fact]
        public void address_points_at_its_person_and_the_list_is_read_only()
        {
            Person person = new Person();
            Address address = new Address(new Person());

            person.AddAddress(address);

            // AddAddress must point the address at the person it is added to, replacing the Person
            // given to its constructor. Addresses is a read-only view whose Add throws.
            Assert.Same(person, address.Person);
            Assert.Same(address, person.Addresses.Single());
            Assert.Throws<NotSupportedException>(() => person.Addresses.Add(new Address(person)));
        }
    }
}
