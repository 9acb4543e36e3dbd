using System.Text.RegularExpressions;

namespace iDATA.Net
{
    public class Validators
    {
        /// <summary>
        /// Indica se o texto e um endereco de e-mail, e.g. "name@domain.tld".
        /// </summary>
        /// <param name="email">Endereco de e-mail</param>
        public static bool IsEmail(string email)
        {
            return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
