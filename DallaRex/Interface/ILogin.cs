/*
 * Thin wrappers over LoginService for account, phone, registration and guest sign-in. Only the two
 * calls that finish a sign-in check for "success" and record the user id. The phone-code request,
 * registration and guest call return the service result untouched, so a guest account still has to
 * be signed in afterwards, as FrmRegistry does.
 */
using DallaRex.Service;
using DallaRex.Xml;
using System.Threading.Tasks;

namespace DallaRex.Interface
{
    /// <summary>
    /// Sign-in calls; a successful sign-in stores the user id in ApplicationManager.UserId.
    /// </summary>
    static class ILogin
    {
        internal static async Task<SignIn> SignInAsync(string account, string password)
        {
            SignIn result = await LoginService.Signin(account, password);
            // The comparison is exact and case-sensitive, so any other result text leaves the
            // stored user id as it was.
            if (result.Result == "success")
            {
                ApplicationManager.UserId = result.UserId;
            }
            return result;
        }

        internal static Task<PhoneSignIn> PhoneSignInAsync(string phonenumber)
        {
            return LoginService.PhoneCode(phonenumber);
        }

        internal static async Task<PhoneSignIn> PhoneLoginAsync(string phonenumber, string code)
        {
            PhoneSignIn result = await LoginService.PhoneLogin(phonenumber, code);
            if (result.Result == "success")
            {
                ApplicationManager.UserId = result.UserId;
            }
            return result;
        }

        internal static Task<ConfirmResult> RegistryAsync(string account, string password)
        {
            return LoginService.Registry(account, password);
        }

        internal static Task<Guest> GuestAsync()
        {
            return LoginService.SigninGuest();
        }
    }
}
