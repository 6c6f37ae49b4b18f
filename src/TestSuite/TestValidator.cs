/*
 * Checks that a Person with empty first and last names fails validation and reports exactly two
 * broken rules, one per name.
 */
using System;
using System.Linq;
using DomainObjects;
using MbUnit.Framework;

namespace TestSuite
{
    [TestFixture]
    public class TestValidator
    {
        [Test]
        public void should_get_broken_rules_for_not_null_or_empty_string()
        {
            Person p = new Person(){FirstName = string.Empty, LastName = string.Empty};

            Assert.IsTrue(!p.IsValid());
            Assert.AreEqual(2, p.BrokenRules.Count);
        }
    }
}
