namespace DomainObjects
{
    public class Validator : IValidator
    {
        public bool IsValid(object item)
        {
            return false;
        }

        
    }
}
