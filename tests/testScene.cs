using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the scene as host/ does, on a data folder of its own.
public abstract class testScene
{
	protected readonly string m_data = Path.Combine(Path.GetTempPath(), "breizhbags-test-" + Guid.NewGuid());

	protected testScene()
	{
		Environment.SetEnvironmentVariable("BREIZHBAGS_DATA", m_data);
		restart();
	}

	protected static void restart() { commandShell.start(); }
	protected static string run(string command) { return commandShell.run(command); }
	protected static GameObject find(string path) { return commandShell.find(path); }
	protected static T get<T>(string path) { return find(path).GetComponent<T>(); }
	protected static string text(string path) { return get<Text>(path).text; }
	protected static bool interactable(string path) { return get<Button>(path).interactable; }
}
