// Unity's part: runs the frames, turns typed commands into clicks, long presses, edits, touches and keys,
// and prints the screen in view. Tests drive the game through the same calls.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Static driver shared by the console loop and the tests: start rebuilds the scene, run applies
/// one command and lets frames pass, and show prints what is in view.
/// </summary>
public static class commandShell
{
	const float FRAME = 0.05f;

	public static void start()
	{
		// Clear, build and load come before the settle frames, so every start, a test's restart
		// included, begins from a freshly built scene.
		SceneManager.Clear();
		sceneBuilder.build();
		SceneManager.Load();
		frames();
	}

	// long enough for the scripts' short waits (0.1 s) to pass
	static void frames()
	{
		// Twelve steps of 0.05 s make 0.6 s of scene time.
		for (int i = 0; i < 12; i++) SceneManager.Step(FRAME);
	}

	// PATH: the first name found as GameObject.Find finds it, then children by name or by index
	public static GameObject find(string path)
	{
		// For "team/teamList/0/InputField": find team, then its child teamList, then the child at
		// index 0, then InputField.
		string[] names = path.Split('/');
		GameObject go = GameObject.Find(names[0]);
		for (int i = 1; go != null && i < names.Length; i++)
		{
			Transform child = go.transform.FindChild(names[i]);
			// A child's name wins; only when no child has that name is the part read as an index.
			if (child == null && int.TryParse(names[i], out int index) && index < go.transform.childCount) child = go.transform.GetChild(index);
			go = child == null ? null : child.gameObject;
		}
		return go;
	}

	// Runs one command, then the frames; returns what it has to say.
	public static string run(string line)
	{
		// Split into at most three words, so "type PATH Les Bleus" keeps "Les Bleus" as one text.
		string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : "";
		GameObject target = words.Length > 1 ? find(words[1]) : null;
		string result = "";
		if (verb == "show") return show();
		else if (verb == "click") result = use<Button>(target, b => b.interactable, b => b.onClick.Invoke());
		else if (verb == "hold") result = use<longPressTrigger>(target, l => true, l => l.onLongPress.Invoke());
		else if (verb == "type" && words.Length > 1) result = use<InputField>(target, f => true, f => { f.text = words.Length == 3 ? words[2] : ""; f.onEndEdit.Invoke(); });
		else if (verb == "tap" || verb == "drag" && words.Length == 3)
		{
			// && binds tighter than ||, so tap needs one path and drag needs two; a tap ends where
			// it starts.
			GameObject to = verb == "tap" ? target : find(words[2]);
			if (target == null || to == null) result = "not found";
			else
			{
				// Four frames: a press and a move at the source, then a move and a release at the
				// destination.
				touch(TouchPhase.Began, target.transform.position);
				touch(TouchPhase.Moved, target.transform.position);
				touch(TouchPhase.Moved, to.transform.position);
				touch(TouchPhase.Ended, to.transform.position);
			}
		}
		else if (line.Trim() == "key escape") Input.SetKeyDown(KeyCode.Escape);
		else result = "unknown command: " + line;
		// Every command but show, an unknown one included, lets the settle frames pass.
		frames();
		return result;
	}

	/// <summary>
	/// Returns "not found" for a missing object or component, "not available now" if the object is
	/// inactive, fails ready or the EventSystem is disabled, and otherwise runs act and returns "".
	/// </summary>
	static string use<T>(GameObject target, Func<T, bool> ready, Action<T> act) where T : Component
	{
		T c = target == null ? null : target.GetComponent<T>();
		if (c == null) return "not found";
		if (!target.activeInHierarchy || !ready(c) || !GameObject.Find("EventSystem").GetComponent<EventSystem>().enabled) return "not available now";
		act(c);
		return "";
	}

	static void touch(TouchPhase phase, Vector3 at)
	{
		// This single touch replaces any earlier one, and the mouse follows it for one frame.
		Input.touches = new[] { new Touch { phase = phase, position = at } };
		Input.mousePosition = at;
		SceneManager.Step(FRAME);
	}

	static string show()
	{
		StringBuilder sb = new StringBuilder();
		// The screen in view is the controller's child whose x lies within 0.01 of zero.
		Transform screen = GameObject.Find("controller").transform.Cast<Transform>().FirstOrDefault(s => Math.Abs(s.position.x) < 0.01f);
		sb.AppendLine("screen: " + (screen == null ? "none" : screen.name));
		if (screen != null) print(screen, 1, sb);
		print(GameObject.Find("navBar").transform, 1, sb);
		return sb.ToString();
	}

	static void print(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy) return;
		sb.Append(' ', depth * 2).Append(t.name);
		Text text = t.GetComponent<Text>();
		if (text != null) sb.Append(" \"" + text.text + "\"" + (text.color.a < 1f ? " (dim)" : ""));
		InputField field = t.GetComponent<InputField>();
		if (field != null) sb.Append(" \"" + field.text + "\"");
		Button button = t.GetComponent<Button>();
		if (button != null) sb.Append(button.interactable ? " [button]" : " [button off]");
		Image image = t.GetComponent<Image>();
		if (image != null && image.enabled) sb.Append(image.color.a < 1f ? " [image, faded]" : " [image]");
		RawImage raw = t.GetComponent<RawImage>();
		if (raw != null) sb.Append(raw.texture is WebCamTexture cam && cam.isPlaying ? " [camera on]" : " [picture]");
		Animation animation = t.GetComponent<Animation>();
		if (animation != null && animation.isPlaying) sb.Append(" [animated]");
		sb.AppendLine();
		// An input field's children are skipped because its text is already printed above.
		if (field == null) foreach (Transform child in t) print(child, depth + 1, sb);
	}
}
