/*
 * Extension helpers. Next moves an enum value to the following declared value and wraps around.
 * GetMessage maps each ResponseRequestHttp result to a fixed English sentence.
 */
using System;

public static class Extensions
{
    public static T Next<T>(this T src) where T : struct
    {
        // The struct constraint still allows non-enum value types such as int, so the enum check
        // happens at run time.
        if (!typeof(T).IsEnum) throw new ArgumentException(String.Format("Argumnent {0} is not an Enum", typeof(T).FullName));

        // Enum.GetValues orders values by their underlying number. State_Tower.Shooting is last,
        // so its Next is Waiting.
        T[] Arr = (T[])Enum.GetValues(src.GetType());
        int j = Array.IndexOf<T>(Arr, src) + 1;
        return (Arr.Length == j) ? Arr[0] : Arr[j];
    }

    public static string GetMessage(this ResponseRequestHttp message)
    {
        string text = string.Empty;

        switch (message)
        {
            case ResponseRequestHttp.ServerIsntResponding:
                text = "Server isn't responding.";
                break;
            case ResponseRequestHttp.SuccessfulLogin:
                text = "You have successfully logged in.";
                break;
            case ResponseRequestHttp.FailedLogin:
                text = "Login failed.";
                break;
            case ResponseRequestHttp.UsernameOrPasswordDoesntExist:
                text = "Invalid username or password.";
                break;
            case ResponseRequestHttp.SuccessfulRegister:
                text = "You have successfully registered.";
                break;
            case ResponseRequestHttp.FailedRegister:
                text = "Register failed.";
                break;
            case ResponseRequestHttp.UserAlreadyExist:
                text = "Username has already been taken.";
                break;
            // Any value outside the declared members, such as a cast integer, gives Error.
            default:
                text = "Error";
                break;
        }
        return text;
    }
}
