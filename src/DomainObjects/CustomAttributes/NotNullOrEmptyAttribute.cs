/*
 * Property attribute that fails for null, for an empty string, or for any non-string value,
 * because the as cast yields null; the constructor supplies the failure Message.
 */
using System;

namespace DomainObjects.CustomAttributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class NotNullOrEmptyAttribute : ValidationAttribute
    {
        public NotNullOrEmptyAttribute(string message)
        {
            Message = message;
        }

        public override bool IsValid(object item)
        {
            if (string.IsNullOrEmpty(item as string)) return false;
            else return true;
        }
    }
}
