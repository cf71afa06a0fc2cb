// A small working replacement of the iTween plug-in, not iTween itself: each tween is a component on its
// target that, on the next frame, applies the end value at once, then sends its callbacks by name, as
// Unity's SendMessage does.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string m_type;
	Hashtable m_args;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { launch(target, "move", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { launch(target, "scale", args); }
	public static void ValueTo(GameObject target, Hashtable args) { launch(target, "value", args); }

	static void launch(GameObject target, string type, Hashtable args)
	{
		var tween = target.AddComponent<iTween>();
		tween.m_type = type;
		tween.m_args = args;
	}

	void Update()
	{
		if (m_type == "move" && m_args["islocal"] is bool local && local) transform.localPosition = (Vector3)m_args["position"];
		else if (m_type == "move") transform.position = (Vector3)m_args["position"];
		else if (m_type == "scale") transform.localScale = (Vector3)m_args["scale"];
		else send("onupdate", Convert.ToSingle(m_args["to"]));
		send("oncomplete", null);
		Destroy(this);
	}

	void send(string callback, object value)
	{
		if (m_args[callback] is string method) ((m_args[callback + "target"] as GameObject) ?? gameObject).SendMessage(method, value);
	}
}
