/*
 * Holds a login's outcome; ToString writes the result, user id and name for logging but leaves the
 * token out.
 */
namespace DallaRex.Result
{
    public class LoginResult
    {
        public string Result { get; set; }

        public string Token { get; set; }

        public string UserId { get; set; }

        public string UserName { get; set; }

        public override string ToString()
        {
            return string.Format("Result={0},UserId={1},UserName={2}", Result, UserId, UserName);
        }
    }
}
