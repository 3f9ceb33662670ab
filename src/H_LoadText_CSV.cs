/*
 * Loads text tables either from Resources or, in DEV_MODE, from files under BalancingDevMode, and
 * splits them into lines. The static asset and alltext fields are reset on every call.
 */
using System;
using UnityEngine;

public class H_LoadText_CSV : MonoBehaviour
{
	public GameObject prefLoot;

	public Transform TovarList;

	private static TextAsset asset;

	private static string alltext;

	public static string[] LoadTextToArray(string FilenameCSV, bool replaceANDAND = false)
	{
		string[] array = null;
		H_LoadText_CSV.asset = null;
		H_LoadText_CSV.alltext = null;
		// "\r\n" is listed before "\n" so that CRLF text splits once per line instead of leaving
		// empty entries.
		string[] separator = new string[]
		{
			"\r\n",
			"\n\r",
			"\n",
			"\r"
		};
		if (H_Core.DEV_MODE)
		{
			H_LoadText_CSV.alltext = System.IO.File.ReadAllText("BalancingDevMode/" + FilenameCSV + ".csv");
			if (H_LoadText_CSV.alltext == null)
			{
				Debug.Log("no such file: " + FilenameCSV + ".csv");
			}
			else
			{
				array = H_LoadText_CSV.alltext.Split(separator, StringSplitOptions.None);
			}
		}
		else
		{
			H_LoadText_CSV.asset = (Resources.Load(FilenameCSV) as TextAsset);
			if (H_LoadText_CSV.asset == null)
			{
				Debug.Log("no such file: " + FilenameCSV + ".csv");
			}
			else
			{
				array = H_LoadText_CSV.asset.text.Split(separator, StringSplitOptions.None);
			}
		}
		if (replaceANDAND)
		{
			// '#' in the source stands for a line break inside a cell.
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = array[i].Replace('#', '\n');
			}
		}
		return array;
	}

	public static string[] LoadColumnToArray(string FilenameCSV)
	{
		string[] array = null;
		H_LoadText_CSV.asset = null;
		H_LoadText_CSV.alltext = null;
		if (H_Core.DEV_MODE)
		{
			// Dev files are read with ReadAllLines and use the .txt extension; no trailing
			// character is trimmed from them.
			array = System.IO.File.ReadAllLines("BalancingDevMode/" + FilenameCSV + ".txt");
		}
		else
		{
			H_LoadText_CSV.asset = (Resources.Load(FilenameCSV) as TextAsset);
			if (H_LoadText_CSV.asset == null)
			{
				Debug.Log("no such file: " + FilenameCSV + ".csv");
			}
			else
			{
				array = H_LoadText_CSV.asset.text.Split(new char[]
				{
					'\n'
				});
			}
			// Drops the final character of every non-empty line, which strips the '\r' left by
			// splitting CRLF text: "abc\r" becomes "abc".
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].Length > 0)
				{
					array[i] = array[i].Remove(array[i].Length - 1, 1);
				}
			}
		}
		return array;
	}
}
