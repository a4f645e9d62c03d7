/*
 * Static helpers for save-data paths. On Android and iOS they use Application.persistentDataPath,
 * and elsewhere Application.dataPath. CreateFolder makes sure a folder exists and returns its
 * path. CheckFile tests for a file inside the Data subfolder.
 */
using UnityEngine;
using System.IO;

public class DataBase
{
	internal static string[] m_date = new string[10];
	internal static string[] m_name = new string[10];
	internal static int[] m_level = new int[10];
	internal static int[] m_money = new int[10];
	
	/// <summary>
	/// creates a new folder in the persistent data path
	/// </summary>
	public static string CreateFolder(string folder)
	{
		// The directory is created only when it is missing. The returned path has no trailing
		// slash, so callers append "/name" themselves.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (!Directory.Exists(Application.persistentDataPath + "/" + folder))
			{
				Directory.CreateDirectory(Application.persistentDataPath + "/" + folder);
			}

			return Application.persistentDataPath + "/" + folder;
		}
		else
		{
			if (!Directory.Exists(Application.dataPath + "/" + folder))
			{
				Directory.CreateDirectory(Application.dataPath + "/" + folder);
			}

			return Application.dataPath + "/" + folder;
		}
		
	}

	/// <summary>
	/// checks to see if the file exists in the persistentdatapath
	/// </summary>
	public static bool CheckFile(string name)
	{
		// Looks only inside the Data subfolder, the same one that CreateFolder("Data") returns. It
		// never creates the folder.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (!File.Exists(Application.persistentDataPath + "/Data/" + name))
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		else
		{
			if (!File.Exists(Application.dataPath + "/Data/" + name))
			{
				return false;
			}
			else
			{
				return true;
			}
		}
	}
}
