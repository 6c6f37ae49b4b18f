/*
 * Base for validation attributes: ExtensionMethods.IsValid calls IsValid with each property value
 * and records Message when it returns false.
 */
using System;

namespace DomainObjects.CustomAttributes
{
    public abstract class ValidationAttribute : Attribute
    {
        private string _message;

        public abstract bool IsValid(object item);

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

    }
}
