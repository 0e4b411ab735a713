using System.Text;

/// <summary>
/// Line breaking for TextMesh texts. A line holds lineLength narrow characters; a CJK character is
/// twice as wide and a line may break after any of them, other text breaks at spaces.
/// </summary>
public static class LocalizedTextUtils
{
	public static string WordWrap(string text, int lineLength)
	{
		if (string.IsNullOrEmpty(text) || lineLength <= 0)
			return text;

		StringBuilder sb = new StringBuilder();
		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; ++i)
		{
			if (i > 0)
				sb.Append('\n');
			wrapLine(lines[i], lineLength, sb);
		}
		return sb.ToString();
	}

	/// <summary>
	/// Characters per width unit of the current language: 0.5 for Japanese and Korean, else 1.
	/// </summary>
	public static float GetWordWrapSpacing()
	{
		return Language.currentLanguage == LanguageCode.JA || Language.currentLanguage == LanguageCode.KO ? 0.5f : 1f;
	}

	public static int GetWordWrapLine(string text, int lineLength)
	{
		if (string.IsNullOrEmpty(text))
			return 1;
		return WordWrap(text, lineLength).Split('\n').Length;
	}

	static void wrapLine(string line, int lineLength, StringBuilder sb)
	{
		int width = 0;
		int i = 0;
		while (i < line.Length)
		{
			if (line[i] == ' ')
			{
				int end = i;
				while (end < line.Length && line[end] == ' ')
					end++;
				int spaces = end - i;
				if (width > 0 && end < line.Length && width + spaces + wordWidth(line, end) > lineLength)
				{
					sb.Append('\n');
					width = 0;
				}
				else
				{
					sb.Append(line, i, spaces);
					width += spaces;
				}
				i = end;
			}
			else
			{
				int w = wordWidth(line, i);
				if (width > 0 && width + w > lineLength)
				{
					sb.Append('\n');
					width = 0;
				}
				int end = isWide(line[i]) ? i + 1 : wordEnd(line, i);
				sb.Append(line, i, end - i);
				width += w;
				i = end;
			}
		}
	}

	// The width of the unbreakable piece at start: one wide character, or a run of narrow ones.
	static int wordWidth(string line, int start)
	{
		return isWide(line[start]) ? 2 : wordEnd(line, start) - start;
	}

	static int wordEnd(string line, int start)
	{
		int end = start;
		while (end < line.Length && line[end] != ' ' && !isWide(line[end]))
			end++;
		return end;
	}

	static bool isWide(char c)
	{
		return (c >= '\u1100' && c <= '\u11FF') || (c >= '\u2E80' && c <= '\u9FFF') || (c >= '\uAC00' && c <= '\uD7AF')
			|| (c >= '\uF900' && c <= '\uFAFF') || (c >= '\uFF00' && c <= '\uFFEF');
	}
}
