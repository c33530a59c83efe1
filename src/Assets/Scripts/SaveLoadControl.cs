/*
 * Loading a missing file gives null rather than throwing, and saving replaces any file of that
 * name with the given text.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Reads and writes json files in Application.persistentDataPath.
/// </summary>
public class SaveLoadControl
{
	public string LoadJsonFromDocumentDirectory(string fileName)
	{
		string path = Path.Combine(Application.persistentDataPath, fileName);
		if (!File.Exists(path))
		{
			return null;
		}
		return File.ReadAllText(path);
	}

	public void saveJsonDirectly(string json, string fileName)
	{
		File.WriteAllText(Path.Combine(Application.persistentDataPath, fileName), json);
	}
}
