/*
 * Base class for domain objects. It holds the database Id and the list of broken rules that
 * ExtensionMethods.IsValid rebuilds on each call.
 */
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
            // Only code in this assembly, such as SQLDataAccess, can assign Id.
            internal set { _id = value; }
        }        

        /// <summary>
        /// An argument that is not a BusinessBase becomes null before it reaches
        /// ExtensionMethods.IsValid.
        /// </summary>
        public static bool IsValid<T>(T item)
        {
            return ExtensionMethods.IsValid(item as BusinessBase);
        }

        public List<ValidationExceptionDetail> BrokenRules { get { return _brokenRules; } set { _brokenRules = value; } }
    }
}
