using System;
using DomainObjects;
using DomainObjects.CustomExceptions;


namespace ConsoleDriver
{
    class Program
    {
        static void Main(string[] args)
        {
            Person personObj = new Person { FirstName="",
                                                  LastName="",
                                                  DOB= DateTime.Parse("02/09/1981")
            };
                
            personObj.Save();

            // BrokenRules is read only after Save, so each listed rule is whatever Save left
            // recorded.
            foreach (ValidationExceptionDetail eachRule in personObj.BrokenRules)
            {
                Console.WriteLine(eachRule.PropertyName + " " + eachRule.Message);
            }
        }
    }
}
