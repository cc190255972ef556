/*
 * Keeps saves as strings in memory, keyed by file name, and records every written or deleted name
 * in filesToUpdate. Loads never report corruption, and encryption returns its input unchanged.
 */
using System;
using System.Collections.Generic;

public class XboxOneSaveManager : AbstractSaveManager
{
	private bool needLoadSave;
	private Dictionary<string, string> saveByFiles = new Dictionary<string, string>();
	private HashSet<string> filesToUpdate = new HashSet<string>();

	public void PreLoadData()
	{
		needLoadSave = true;
	}

	/// <summary>
	/// An unknown name yields an empty string.
	/// </summary>
	public string LoadFile(string fileName, out bool isCorrupted)
	{
		string save;
		if (!saveByFiles.TryGetValue(fileName, out save))
		{
			save = "";
		}

		isCorrupted = false;
		return save;
	}

	/// <summary>
	/// Replaces any earlier content for the name and always reports success.
	/// </summary>
	public bool SaveFile(string fileName, string save)
	{
		if (saveByFiles.ContainsKey(fileName))
		{
			saveByFiles.Remove(fileName);
		}
		saveByFiles.Add(fileName, save);

		if (!filesToUpdate.Contains(fileName))
		{
			filesToUpdate.Add(fileName);
		}

		return true;
	}

	public void DeleteFile(string fileName)
	{
		if (saveByFiles.ContainsKey(fileName))
		{
			saveByFiles.Remove(fileName);
		}

		if (!filesToUpdate.Contains(fileName))
		{
			filesToUpdate.Add(fileName);
		}
	}

	public string Encrypt(string input)
	{
		return input;
	}
	
	public string Decrypt(string input)
	{
		return input;
	}

	public void Loop()
	{
	}

	/// <summary>
	/// Reports the flag set by PreLoadData.
	/// </summary>
	public bool HasOperationInProgress()
	{
		return needLoadSave;
	}

	public void Reset()
	{
	}

	public void OnEnd()
	{
	}

	public bool IsInitialized()
	{
		return true;
	}

	public bool HasLoadDemoSave()
	{
		return false;
	}
}
