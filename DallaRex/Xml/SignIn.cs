/*
 * Holds an account sign-in reply parsed by XmlParse.ParseSignIn, including bind details, and
 * converts it into a LoginResult.
 */
using DallaRex.Result;

namespace DallaRex.Xml
{
    class SignIn
    {
        internal int IsComplete { get; set; }

        internal string UserId { get; set; }

        internal string Token { get; set; }

        internal string UserName { get; set; }

        internal string Result { get; set; }
        internal string BindPhone { get; set; }
        internal string BindEmail { get; set; }

        /// <summary>
        /// Only Result, Token, UserId and UserName are copied; IsComplete, BindPhone and BindEmail
        /// are left out.
        /// </summary>
        internal LoginResult convertLoginResult()
        {
            return new LoginResult
            {
                Result = Result,
                Token = Token,
                UserId = UserId,
                UserName = UserName
            };
        }
    }
}
