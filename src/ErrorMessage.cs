/*
 * Turns an exception into its full ToString text, which includes the type, message and stack
 * trace.
 */
using System;

namespace GGJ2019.Scripts
{
    public static class ErrorMessage
    {
        public static string create(Exception e)
        {
            return e.ToString();
        }
    }
}
