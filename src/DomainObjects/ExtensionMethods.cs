/*
 * Validates any BusinessBase by reflection: every public instance property is checked against each
 * ValidationAttribute on it, and every failure is appended to the object's BrokenRules.
 */
using System.Reflection;
using DomainObjects.CustomAttributes;
using DomainObjects.CustomExceptions;

namespace DomainObjects
{
    public static class ExtensionMethods
    {
        public static bool IsValid(this BusinessBase item)
        {
            // Clearing first makes BrokenRules reflect only this run, so repeated calls don't pile
            // up duplicate entries.
            item.BrokenRules.Clear();
            PropertyInfo[] properties = item.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var property in properties)
            {
                object[] validationAttributes = property.GetCustomAttributes(typeof(ValidationAttribute), true);
                foreach (var attr in validationAttributes)
                {
                    ValidationAttribute validationAttr = attr as ValidationAttribute;

                    if (validationAttr != null)
                    {
                        // The property value is read only for properties that carry an attribute,
                        // so getters like Addresses run only if annotated.
                        if (!validationAttr.IsValid(property.GetValue(item, null)))
                        {
                            item.BrokenRules.Add(new ValidationExceptionDetail() { PropertyName = property.Name, Message = validationAttr.Message });
                        }
                    }
                }
            }

            // For example, a Person with FirstName set and LastName empty records one rule and
            // returns false.
            return item.BrokenRules.Count == 0;
                    
        }
    }
}
