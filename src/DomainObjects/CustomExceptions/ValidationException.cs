/*
 * Exception carrying a single ValidationExceptionDetail, which holds a property name and a
 * message; the detail is set once in the constructor and then exposed read-only.
 */
using System;

namespace DomainObjects.CustomExceptions
{
    public class ValidationException : ApplicationException
    {
        ValidationExceptionDetail _details;
        
        public ValidationException(string message, ValidationExceptionDetail details) : base(message)
        {
            _details = details;
        }

        public ValidationExceptionDetail Details
        {
            get
            {
                return _details;
            }
        }
    }
}
