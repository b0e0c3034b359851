using System.Text;

/// <summary>
/// Conversions on strings used across the screens.
/// </summary>
public static class StringExtention
{
	/// <summary>The number the text holds, 0 when it holds none.</summary>
	public static int ToInt(this string self)
	{
		int value;
		int.TryParse(self, out value);
		return value;
	}

	/// <summary>The number the text holds, 0 when it holds none.</summary>
	public static long ToLong(this string self)
	{
		long value;
		long.TryParse(self, out value);
		return value;
	}

	/// <summary>
	/// The longest head of the text whose UTF-8 encoding fits in maxByteCount bytes, never cutting
	/// a character in two.
	/// </summary>
	public static string SafeSubstringInByte(string self, int maxByteCount)
	{
		if (string.IsNullOrEmpty(self)) return self;
		int bytes = 0;
		for (int i = 0; i < self.Length; i++)
		{
			int length = char.IsSurrogatePair(self, i) ? 2 : 1;
			bytes += Encoding.UTF8.GetByteCount(self.ToCharArray(i, length));
			if (bytes > maxByteCount) return self.Substring(0, i);
			i += length - 1;
		}
		return self;
	}
}
