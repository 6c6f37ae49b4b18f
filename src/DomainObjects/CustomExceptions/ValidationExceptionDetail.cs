/*
 * Record of one failed rule: ExtensionMethods.IsValid fills PropertyName from reflection and
 * Message from the attribute, then adds it to BrokenRules.
 */
namespace DomainObjects.CustomExceptions
{
    public class ValidationExceptionDetail
    {
        private string _message;

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        private string _propertyName;

        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }
    }
}
