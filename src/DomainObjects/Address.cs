/*
 * Holds a street line and a back-reference to its owning Person; the inherited Id stays 0 until
 * SaveAddress or GetPersonById sets it.
 */
namespace DomainObjects
{
    public class Address : BusinessBase
    {
        private string _street;
        private Person _person;

        public Address(Person person)
        {
            this.Person = person;
        }

        public string Street
        {
            get { return _street; }
            set { _street = value; }
        }

        public Person Person
        {
            get { return _person; }
            set { _person = value; }
        }
    }
}
