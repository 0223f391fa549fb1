/*
 * Loads a tab-separated text file into a grid of strings indexed [column, row] and answers cell
 * lookups by position, header name or cell content. The constructor reads the file once and logs
 * an error if loading fails, which leaves Data null. Rows are split only on "\r\n" and cells on
 * tabs.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class TSV
{
	private static char[] m_defaultDelimiter = new char[] { '\t' };
	private static string[] m_defaultNewLine = new string[] { "\r\n" };

	public readonly string FilePath;
	public int ColumnWidth { get; private set; }
	public int RowHeight { get; private set; }

	private string[,] m_TSVData;

	public string[,] Data { get { return m_TSVData; } set { m_TSVData = value; } }

	public TSV(string a_FilePath)
	{
		FilePath = a_FilePath;
		if (ProcessTSV(a_FilePath, out m_TSVData) == false)
		{
			Debug.LogErrorFormat("[TSV] Error processing TSV file...");
		}
	}

	private bool ProcessTSV(string a_filePath, out string[,] a_stringGrid)
	{
		a_stringGrid = null;
		// This accepts any path containing ".tsv" in any letter case, anywhere in the path.
		if (a_filePath.ToLower().Contains(".tsv") == false)
		{
			Debug.LogErrorFormat("[TSV] Not TSV file!!");
			return false;
		}
		try
		{
			if (File.Exists(a_filePath))
			{
				using (StreamReader sr = new StreamReader(a_filePath))
				{
					string temp = sr.ReadToEnd();
					a_stringGrid = ParseString(temp);
					return true;
				}
			}
			else
			{
				Debug.LogErrorFormat("[TSV] Cannot find file [{0}]", a_filePath);
				return false;
			}
		}
		catch (Exception e)
		{
			Debug.LogErrorFormat("[TSV] Exception Error parsing file [{0}]", e.Message);
			return false;
		}
	}

	private string[,] ParseString(string a_TSVString)
	{
		// ColumnWidth is the widest row, and shorter rows keep null cells at the end. A trailing
		// newline adds an empty last row. "a\tb\r\nc\r\n" gives a width of 2 and a height of 3,
		// with [1,1] null.
		string[] stringLines = a_TSVString.Split(m_defaultNewLine, System.StringSplitOptions.None);
		int columnWidth = 0;

		for (int i = 0; i < stringLines.Length; i++)
		{
			string[] split = stringLines[i].Split(m_defaultDelimiter);
			columnWidth = Math.Max(columnWidth, split.Length);
		}
		string[,] stringGrid = new string[columnWidth, stringLines.Length];

		for (int i = 0; i < stringLines.Length; i++)
		{
			string[] split = stringLines[i].Split(m_defaultDelimiter);
			for (int j = 0; j < split.Length; j++)
			{
				stringGrid[j, i] = split[j];
			}
		}

		ColumnWidth = columnWidth;
		RowHeight = stringLines.Length;
		return stringGrid;
	}

	public string GetCell(int a_X, int a_Y)
	{
		if (m_TSVData == null)
		{
			Debug.LogErrorFormat("[TSV] No data parsed. Filepath [{0}]", FilePath);
			return null;
		}
		// Valid coordinates run from 0 to ColumnWidth-1 and from 0 to RowHeight-1. Anything
		// outside that logs an error and returns null.
		if (a_X < 0 || a_X > ColumnWidth - 1 || a_Y < 0 || a_Y > RowHeight - 1)
		{
			Debug.LogErrorFormat("[TSV] {0}, {1} are invalid coordinates", a_X, a_Y);
			return null;
		}
		return m_TSVData[a_X, a_Y];
	}

	public string GetCell(string a_ColumnName, int a_Row)
	{
		// An unknown column name gives -1, so the coordinate check logs an error and returns null.
		return GetCell(GetColumnIndex(a_ColumnName), a_Row);
	}

	/// <summary>
	/// Matches against row 0 as the header, ignoring case, and returns the first matching column.
	/// If nothing was parsed, ColumnWidth is 0 and the result is -1.
	/// </summary>
	private int GetColumnIndex(string a_ColumnName)
	{
		for (int i = 0; i < ColumnWidth; i++)
		{
			if (string.IsNullOrEmpty(m_TSVData[i, 0]) == false &&
				string.Equals(m_TSVData[i, 0].ToLower(), a_ColumnName.ToLower()))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Scans column by column, so the leftmost matching column wins, then the topmost row in it.
	/// Empty input or no match returns (-1,-1).
	/// </summary>
	public Vector2Int GetCellIndex(string a_CellString)
	{
		Vector2Int index = new Vector2Int(-1, -1);
		if (string.IsNullOrEmpty(a_CellString) == true)
		{
			return index;
		}

		for (int i = 0; i < ColumnWidth; i++)
		{
			for (int j = 0; j < RowHeight; j++)
			{
				if (string.IsNullOrEmpty(m_TSVData[i, j]) == false &&
					string.Equals(m_TSVData[i, j].ToLower(), a_CellString.ToLower()))
				{
					index.x = i;
					index.y = j;
					return index;
				}
			}
		}
		return index;
	}
}
