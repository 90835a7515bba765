using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One script line split on tabs: [0] is the command name, [1..] its arguments. Cells are
/// trimmed, trailing empty cells dropped, and an index past the end reads null.
/// </summary>
public class Command
{
	private List<string> cells = new List<string>();
	internal string error;

	public Command(string line)
	{
		string[] parts = line.Split('\t');
		for (int i = 0; i < parts.Length; i++) cells.Add(parts[i].Trim());
		while (cells.Count > 0 && cells[cells.Count - 1].Length == 0) cells.RemoveAt(cells.Count - 1);
	}

	public string this[int index] {
		get { return index >= 0 && index < cells.Count ? cells[index] : null; }
	}

	public string commandName {
		get { return this[0] ?? string.Empty; }
	}

	/// <summary>
	/// Counts the command name too.
	/// </summary>
	public int argCount {
		get { return cells.Count; }
	}

	public int intForArg(int index)
	{
		int value;
		int.TryParse(this[index], NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		return value;
	}

	public float floatForArg(int index)
	{
		float value;
		float.TryParse(this[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		return value;
	}

	public List<string> slicedArgList(int from)
	{
		List<string> list = new List<string>();
		for (int i = from; i < cells.Count; i++) list.Add(cells[i]);
		return list;
	}

	public string joinedArgs(int from)
	{
		return string.Join("\t", slicedArgList(from));
	}

	public void setError(string message)
	{
		error = message;
	}

	public override string ToString()
	{
		return string.Join("\t", cells);
	}
}
