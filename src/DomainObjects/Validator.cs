/*
 * Object-based IValidator that delegates to ExtensionMethods.IsValid after casting to
 * BusinessBase.
 */
namespace DomainObjects
{
    public class Validator : IValidator
    {
        public bool IsValid(object item)
        {
            return ExtensionMethods.IsValid(item as BusinessBase);
        }

        
    }
}
