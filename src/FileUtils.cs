/*
 * Path helpers: CombinePath applies Path.Combine to each extra part in turn, and IsURL checks for
 * "http:" or "https:" anywhere in the text.
 */
using System.IO;

public static class FileUtils
{
	public static void SetNoBackupFlag(string path)
	{

	}

	public static string CombinePath(string first, params string[] others)
	{
		string result = first;
		foreach(string s in others)
		{
			result = Path.Combine(result, s);
		}
		return result;
	}

	public static bool IsURL(string path)
	{
		return path.IndexOf("http:") != -1 || path.IndexOf("https:") != -1;
	}

}
