/*
 * Reads a byte buffer or TextAsset as UTF-8 lines, with mOffset moving forward through the buffer.
 * ReadDictionary turns those lines into key=value pairs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Sequential access to the specified byte buffer.
/// Has some extra functions for reading strings.
/// </summary>

public class ByteReader
{
	byte[] mBuffer;
	int mOffset = 0;

	public ByteReader (byte[] bytes) { mBuffer = bytes; }

	public ByteReader (TextAsset asset) { mBuffer = asset.bytes; }
	
	public bool canRead { get { return (mBuffer != null && mOffset < mBuffer.Length); } }

	static string ReadLine (byte[] buffer, int start, int count)
	{
		return System.Text.Encoding.UTF8.GetString(buffer, start, count);
	}

	public string ReadLine ()
	{
		var max = mBuffer.Length;

		while (mOffset < max && mBuffer[mOffset] < 32) ++mOffset;

		// Bytes below 32 are skipped first, including CR, LF and tab, so blank lines are never
		// returned. Example: "a\r\n\r\nb" gives "a", then skips bytes 2 to 4 and gives "b".
		var end = mOffset;

		if (end < max)
		{
			for (; end < max; ++end) { int ch = mBuffer[end]; if (ch == '\n' || ch == '\r') break; }
			string line = ReadLine(mBuffer, mOffset, end - mOffset);
			// Only the one terminator byte is passed over here; the next call skips the LF of a
			// CRLF pair.
			mOffset = end + 1;
			return line;
		}
		mOffset = max;
		return null;
	}

	public Dictionary<string, string> ReadDictionary ()
	{
		var dict = new Dictionary<string, string>();
		char[] separator = new char[] { '=' };

		while (canRead)
		{
			string line = ReadLine();
			if (line == null) break;

			// The limit of 2 splits only at the first '=', so values may contain '='. A line with
			// no '=' or an empty side is skipped, and a repeated key keeps the last value.
			string[] split = line.Split(separator, 2, StringSplitOptions.RemoveEmptyEntries);
			if (split.Length == 2)
			{
				string key = split[0].Trim();
				string val = split[1].Trim();
				dict[key] = val;
			}
		}
		return dict;
	}
}
