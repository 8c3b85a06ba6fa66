// Stand-in for the Easy Save 2 asset-store package (Moodkie), written from this game's calls: each
// identifier is saved as a JSON file in the save folder (Application.persistentDataPath), with a separate
// store for SaveLocation.WebPlayer; a load that fails throws ES2Exception.
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public class ES2
{
	public enum SaveLocation { File, WebPlayer }

	static string PathOf (string identifier)
	{
		string dir = Application.persistentDataPath;
		if (ES2GlobalSettings.defaultSaveLocation == SaveLocation.WebPlayer) dir = Path.Combine (dir, "webplayer");
		Directory.CreateDirectory (dir);
		return Path.Combine (dir, identifier + ".json");
	}

	static void Write (object value, string identifier)
	{
		try { File.WriteAllText (PathOf (identifier), JsonSerializer.Serialize (value)); }
		catch (Exception e) { throw new ES2Exception ("Could not save " + identifier + ": " + e.Message); }
	}

	static T Read<T> (string identifier)
	{
		try { return JsonSerializer.Deserialize<T> (File.ReadAllText (PathOf (identifier))); }
		catch (Exception e) { throw new ES2Exception ("Could not load " + identifier + ": " + e.Message); }
	}

	public static void Save<T> (T param, string identifier) { Write (param, identifier); }
	public static void Save<T> (T[] param, string identifier) { Write (param, identifier); }
	public static void Save<T> (T[,] param, string identifier)
	{
		int rows = param.GetLength (0), cols = param.GetLength (1);
		T[][] grid = new T[rows][];
		for (int r = 0; r < rows; r++) {
			grid [r] = new T[cols];
			for (int c = 0; c < cols; c++) grid [r] [c] = param [r, c];
		}
		Write (grid, identifier);
	}
	public static void Save<TKey, TValue> (Dictionary<TKey, TValue> param, string identifier) { Write (param, identifier); }

	public static T Load<T> (string identifier) { return Read<T> (identifier); }
	public static T[] LoadArray<T> (string identifier) { return Read<T[]> (identifier); }
	public static T[,] Load2DArray<T> (string identifier)
	{
		T[][] grid = Read<T[][]> (identifier);
		T[,] result = new T[grid.Length, grid.Length == 0 ? 0 : grid [0].Length];
		for (int r = 0; r < grid.Length; r++)
			for (int c = 0; c < grid [r].Length; c++) result [r, c] = grid [r] [c];
		return result;
	}
	public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue> (string identifier) { return Read<Dictionary<TKey, TValue>> (identifier); }

	public static bool Exists (string identifier) { return File.Exists (PathOf (identifier)); }
	public static void Delete (string identifier) { File.Delete (PathOf (identifier)); }
}

public class ES2GlobalSettings
{
	public static ES2.SaveLocation defaultSaveLocation;
}

public class ES2Exception : Exception
{
	public ES2Exception (string message) : base (message) { }
}
