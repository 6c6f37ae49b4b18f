/*
 * Contract for a whole-object validity check, implemented by Validator.
 */
namespace DomainObjects
{
    public interface IValidator
    {
        bool IsValid(object item);
    }
}
