/*
 * Starts the unlock display screen and the character detail screen by finding each controller in
 * the scene and calling its bootstrap, so both controllers must exist in the scene when bootstrap
 * runs.
 */
using System;
using UnityEngine;

public class UnlockDisplayBooter : MonoBehaviour
{
	public void bootstrap()
	{
		UnlockDisplayController unlockDisplayController = UnityEngine.Object.FindObjectOfType<UnlockDisplayController>();
		unlockDisplayController.bootstrap();
		CharacterDetailController characterDetailController = UnityEngine.Object.FindObjectOfType<CharacterDetailController>();
		characterDetailController.bootstrap();
	}
}
