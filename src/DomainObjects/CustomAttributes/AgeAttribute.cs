/*
 * Property attribute that converts the value with Convert.ToInt32 and passes only when the result
 * is at least Person.LEGAL_AGE: 17 fails, 18 passes.
 */
using System;

namespace DomainObjects.CustomAttributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class AgeAttribute : ValidationAttribute
    {
        private int _age;

        public int Age
        {
            get { return _age; }
            set { _age = value; }
        }

        public AgeAttribute(int age)
        {
            _age = age;
        }

        public override bool IsValid(object item)
        {
            if (Convert.ToInt32(item) < Person.LEGAL_AGE) return false;
            else return true;
        }
    }
}
