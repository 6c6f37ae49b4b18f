using System.Collections.Generic;
using DomainObjects.CustomAttributes;
using System.Reflection;
using DomainObjects.CustomExceptions;

namespace DomainObjects
{
    public class BusinessBase
    {
        int _id;
        private List<ValidationExceptionDetail> _brokenRules = new List<ValidationExceptionDetail>();

        public int Id
        {
            get { return _id; }
            internal set { _id = value; }
        }        

        public static bool IsValid<T>(T item)
        {

            PropertyInfo[] properties = item.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var property in properties)
            {
                object[] validationAttributes = property.GetCustomAttributes(typeof(ValidationAttribute), true);
                foreach (var attr in validationAttributes)
                {
                    ValidationAttribute validationAttr = attr as ValidationAttribute;

                    if (validationAttr != null)
                    {
                        if (!validationAttr.IsValid(property.GetValue(item, null)))
                        {
                        }
                    }
                }
            }

            return false;
        }

        public List<ValidationExceptionDetail> BrokenRules { get { return _brokenRules; } set { _brokenRules = value; } }
    }
}
