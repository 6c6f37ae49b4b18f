/*
 * Thrown by the Person.DOB setter for dates giving an age under LEGAL_AGE.
 */
using System;

namespace DomainObjects.CustomExceptions
{
    public class InvalidAgeException : ApplicationException
    {
        public InvalidAgeException(string message) : base(message)
        {

        }
    }
}
