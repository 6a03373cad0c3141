/*
 * Splits names of the form PREFIX_Name, where PREFIX is uppercase A–Z letters, and checks mail
 * addresses; each method runs one precompiled regex and returns its capture, its success flag or a
 * fallback.
 */
using System.Text.RegularExpressions;

public static class DataSanitization
{
    #region Private static fields

    private static Regex MailRegex = new Regex(@"^[a-z0-9._%+-]+@[a-z0-9.-]+\.[a-z]{2,4}$");
    private static Regex BaseObjectNameRegex = new Regex(@"^[A-Z]+_(.*)$");
    private static Regex ObjectOwnerRegex = new Regex(@"^([A-Z]+)_.*$");

	#endregion

	#region Public static fields

	public static int MinPasswordLength = 6;

	#endregion

	#region Public static methods

	/// <summary>
	/// "FURN_Chair" yields "FURN"; a name without an uppercase prefix followed by an underscore
	/// yields an empty string.
	/// </summary>
	public static string GetObjectOwner(string name)
	{
		Match match = ObjectOwnerRegex.Match(name);

		if(match.Success)
		{
			// One group one result
			return match.Groups[1].Value;
		}

		return string.Empty;
	}

	public static bool IsMailValid(string mail)
	{
		Match match = MailRegex.Match(mail);

		return match.Success;
	}

	public static string GetBaseObjectName(string objectName)
	{
		Match match = BaseObjectNameRegex.Match(objectName);

		// Using last group so not to break older naming conventions (Only two groups currently used: FURN_{ObjectBaseName}, PET_{ObjectBaseName})
		return match.Success ? match.Groups[match.Groups.Count - 1].Value : objectName;
	}

	#endregion
}
