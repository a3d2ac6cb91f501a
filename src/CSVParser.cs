using System.Collections;
using System.Text;

/// <summary>
/// Splits one CSV line into its fields, one per column: an empty cell gives "", a field that starts
/// with a double quote may hold commas, and "" inside it stands for one quote. A trailing '\r' is
/// dropped. Fields are not trimmed, and a quoted field cannot span lines.
/// </summary>
public static class CSVParser
{
	public static ArrayList ParseLine(string line)
	{
		ArrayList fields = new ArrayList();
		if(line.EndsWith("\r"))
			line = line.Substring(0, line.Length - 1);

		StringBuilder field = new StringBuilder();
		bool inQuotes = false;
		bool fieldStart = true;
		for(int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if(inQuotes)
			{
				if(c == '"')
				{
					if(i + 1 < line.Length && line[i + 1] == '"')
					{
						field.Append('"');
						i++;
					}
					else
						inQuotes = false;
				}
				else
					field.Append(c);
			}
			else if(c == ',')
			{
				fields.Add(field.ToString());
				field.Length = 0;
				fieldStart = true;
				continue;
			}
			else if(c == '"' && fieldStart)
				inQuotes = true;
			else
				field.Append(c);
			fieldStart = false;
		}
		fields.Add(field.ToString());
		return fields;
	}
}
