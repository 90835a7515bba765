using System.Collections.Generic;

/// <summary>
/// Commands that no controller registers itself: setconfig (environment values), daily
/// missions and difficulty settings rows.
/// </summary>
public static class SharedCommands
{
	public static void registerSharedCommands()
	{
		CommandDispatch.dispatcher.registerFunction("setconfig", setconfig);
		CommandDispatch.dispatcher.registerFunction("AddDailyMission", (Command theCommand) => {
			SingletonMono<DailyMissionController>.instance.AddDailyMission(theCommand);
		});
		CommandDispatch.dispatcher.registerFunction("loadDifficultySettings", (Command theCommand) => {
			DifficultyController.instance.loadDifficultySettings(theCommand);
		});
	}

	/// <summary>
	/// setconfig KEY VALUE [VALUE...]: each value is added in order, so several values make the
	/// list stringListForKey reads and the last one is what the single-value getters read. A line
	/// without a value changes nothing.
	/// </summary>
	private static void setconfig(Command theCommand)
	{
		if (theCommand[1] == null) {
			theCommand.setError("setconfig needs a key");
			return;
		}
		List<string> values = theCommand.slicedArgList(2);
		for (int i = 0; i < values.Count; i++) {
			EnvironmentController.addEnvironmentValueForKey(values[i], theCommand[1]);
		}
	}
}
