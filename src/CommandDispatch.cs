using System;
using System.Collections.Generic;

/// <summary>
/// Runs configuration-script lines through the handlers registered by name (case-insensitive).
/// Lines go through one queue; a handler that calls stopProcessing (the "wait" command) holds
/// the rest of the queue until startProcessing and processCommandQueue are called.
/// </summary>
public class CommandDispatch
{
	private static CommandDispatch sharedDispatcher;
	public static CommandDispatch dispatcher {
		get {
			if (sharedDispatcher == null) sharedDispatcher = new CommandDispatch();
			return sharedDispatcher;
		}
	}

	private Dictionary<string, Action<Command>> registry = new Dictionary<string, Action<Command>>(StringComparer.OrdinalIgnoreCase);
	private Queue<string> commandQueue = new Queue<string>();
	private bool processing = true;

	/// <summary>
	/// Registering a name again replaces the earlier handler.
	/// </summary>
	public void registerFunction(string name, Action<Command> function)
	{
		registry[name] = function;
	}

	public void clearCommandRegistry()
	{
		registry.Clear();
	}

	public void stopProcessing()
	{
		processing = false;
	}

	public void startProcessing()
	{
		processing = true;
	}

	public void processCommandQueue()
	{
		while (processing && commandQueue.Count > 0) {
			executeNow(commandQueue.Dequeue());
		}
	}

	private void executeNow(string line)
	{
		if (line == null || line.Trim().Length == 0) return;
		Command command = new Command(line);
		Action<Command> function;
		if (!registry.TryGetValue(command.commandName, out function)) {
			MDebug.LogError("[COMMAND] unknown command: " + line);
			return;
		}
		try {
			function(command);
		} catch (Exception e) {
			command.setError(e.ToString());
		}
		if (command.error != null) {
			MDebug.LogError("[COMMAND] " + command + " : " + command.error);
		}
	}

	/// <summary>
	/// Queues the lines of the named configuration script and runs them; an unknown script does
	/// nothing.
	/// </summary>
	public static void run(string scriptName)
	{
		ConfigurationController configuration = ConfigurationController.instance;
		if (configuration == null) return;
		List<string> lines = configuration.scriptWithName(scriptName);
		if (lines.Count == 0) {
			MDebug.Log("[COMMAND] no script named " + scriptName);
			return;
		}
		for (int i = 0; i < lines.Count; i++) dispatcher.commandQueue.Enqueue(lines[i]);
		dispatcher.processCommandQueue();
	}

	/// <summary>
	/// One line, command and arguments separated by tabs.
	/// </summary>
	public static void execute(string line)
	{
		dispatcher.commandQueue.Enqueue(line);
		dispatcher.processCommandQueue();
	}

	/// <summary>
	/// Text typed in the inspector: commands separated by new lines or ';', and in a command
	/// without tabs the arguments separated by spaces (e.g. "showPanel boss_kill_success").
	/// </summary>
	public static void splitAndExecute(string commandText)
	{
		string[] commands = commandText.Split(new char[] { '\n', ';' });
		for (int i = 0; i < commands.Length; i++) {
			string line = commands[i].Trim();
			if (line.IndexOf('\t') < 0) {
				line = string.Join("\t", line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
			}
			dispatcher.commandQueue.Enqueue(line);
		}
		dispatcher.processCommandQueue();
	}
}
