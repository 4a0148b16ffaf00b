/*
 * Holds a phone-code or phone sign-in reply from XmlParse and converts it into a LoginResult.
 */
using DallaRex.Result;

namespace DallaRex.Xml
{
    class PhoneSignIn
    {
        internal int IsComplete { get; set; }

        internal string UserId { get; set; }

        internal string Token { get; set; }

        internal string UserName { get; set; }

        internal string Result { get; set; }

        /// <summary>
        /// Copies the four user fields; IsComplete is not carried into the LoginResult.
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
