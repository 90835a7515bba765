/*
 * On Start it registers the shared commands, then dispatches the "bootstrap" command.
 */
using UnityEngine;

public class CommandTester : MonoBehaviour {

	void bootstrap() {
		SharedCommands.registerSharedCommands();
		CommandDispatch.run("bootstrap");
	}

	void Start () {
		bootstrap();
	}
}
