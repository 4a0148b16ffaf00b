/*
 * Carries the outcome of an initialization call as an error code, a completion flag and a token;
 * ToString joins all three into one readable line.
 */
namespace DallaRex.Result
{
    public class InitResult
    {
        public int ErrorCode
        {
            get; set;
        }
        public bool IsCompleted
        {
            get; set;
        }

        public string Token
        {
            get; set;
        }

        public override string ToString()
        {
            return string.Format("ErroCode={0}，IsCompleted={1}, Token={2}", ErrorCode, IsCompleted, Token);
        }
    }
}
