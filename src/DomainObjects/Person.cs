/*
 * Person entity with attribute-checked names, an age-checked birth date and owned addresses. Name
 * rules are only enforced when Save calls IsValid, while DOB rejects underage dates at once in its
 * setter. Save inserts or updates through SQLDataAccess depending on Id, and GetById loads through
 * it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DomainObjects.CustomAttributes;
using DomainObjects.CustomExceptions;

namespace DomainObjects
{
    public class Person : BusinessBase
    {

        private string _firstName;
        private string _lastName;
        private DateTime _dob;
        private IList<Address> _addresses = new List<Address>();
        public const int LEGAL_AGE = 18;

        [NotNullOrEmpty("First name cannot be null or empty")]
        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        [NotNullOrEmpty("Last name cannot be null or empty")]
        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        public DateTime DOB
        {
            get { return _dob; }
            set
            {
                // A date later than today minus 18 years means under 18; a birth date exactly 18
                // years ago is accepted.
                if (value > DateTime.Today.AddYears(-LEGAL_AGE)) // age < 18 years
                    throw new InvalidAgeException("Invalid Age!! Age must be >= 18");
                _dob = value;
            }
        }

        public IList<Address> Addresses
        {
            get
            {
                // Callers get a read-only wrapper, so additions must go through AddAddress, which
                // also sets the back-reference.
                return new ReadOnlyCollection<Address>(_addresses);
            }
        }

        #region Methods

        public void AddAddress(Address address)
        {
            address.Person = this;
            _addresses.Add(address);
        }        

        public void Save()
        {
            // Invalid objects return silently; callers must read BrokenRules to learn why nothing
            // was stored.
            if (!this.IsValid()) return;            

            // An Id of zero or less means not yet stored; SavePerson then assigns the new
            // identity.
            if (Id <= 0)
            {
                SQLDataAccess.SavePerson(this);
            }
            else
            {
                SQLDataAccess.UpdatePerson(this);
            }
        }

        public static Person GetById(int id)
        {
            return SQLDataAccess.GetPersonById(id);
        }

        #endregion
        
    }
}
