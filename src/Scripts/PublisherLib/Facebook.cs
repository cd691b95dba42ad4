/*
 * Static wrappers that forward login, sharing and session-validity checks to native functions
 * linked into the player binary through the "__Internal" import.
 */
using System.Runtime.InteropServices;

public static class Facebook
{
	[DllImport("__Internal")]
	private static extern void _login();

	[DllImport("__Internal")]
	private static extern void _share();

    [DllImport("__Internal")]
    private static extern bool _isValidSession();

    public static bool IsValidSession()
    {
        return _isValidSession();
    }

	public static void Login()
	{
		_login();
	}

	public static void Logout()
	{
	}
	
	public static void Share()
	{
		_share();
	}
}
