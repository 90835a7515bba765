/// <summary>
/// The global MDebug; Debug is the form `using Debug = MDebug.Debug;` reaches.
/// </summary>
public class MDebug : Ellavex.MDebug
{
	public class Debug : Ellavex.MDebug {}
}
