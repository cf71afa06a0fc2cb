/*
 * Base of every test class: the constructor points the BREIZHBAGS_DATA variable at a fresh temp
 * folder and starts the scene, and static helpers wrap commandShell to find objects, read texts,
 * buttons and activity, and run common steps. Tests run one at a time, since the scene, the
 * variable and the console are shared by the whole process.
 */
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
	protected static bool active(string path) { return find(path).activeInHierarchy; }

	// a new team on the team screen, named; returns its path
	protected static string addTeam(string name)
	{
		run("click team/teamList/addTeamButton/button");
		// The new team sits just before the list's last child, so its index is childCount − 2: /0
		// for the first team, /1 for the second.
		string path = "team/teamList/" + (find("team/teamList").transform.childCount - 2);
		run("type " + path + "/InputField " + name);
		return path;
	}

	protected static void takePhoto(string picPath)
	{
		run("click " + picPath);
		run("click team/photoOption/btn_startCam");
		run("click team/photoOption/takePhoto");
	}

	protected static string printed(params string[] commands)
	{
		TextWriter console = Console.Out;
		StringWriter captured = new StringWriter();
		// Console output is redirected only while the commands run.
		Console.SetOut(captured);
		foreach (string c in commands) run(c);
		Console.SetOut(console);
		return captured.ToString();
	}
}
