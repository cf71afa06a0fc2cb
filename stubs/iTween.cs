// A small working replacement of the iTween plug-in, not iTween itself: each tween applies its end value
// at once, then sends its callbacks by name, as Unity's SendMessage does.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		if (args["islocal"] is bool local && local) target.transform.localPosition = (Vector3)args["position"];
		else target.transform.position = (Vector3)args["position"];
		send(target, args, "oncomplete", null);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		target.transform.localScale = (Vector3)args["scale"];
		send(target, args, "oncomplete", null);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		send(target, args, "onupdate", Convert.ToSingle(args["to"]));
		send(target, args, "oncomplete", null);
	}

	static void send(GameObject target, Hashtable args, string callback, object value)
	{
		if (args[callback] is string method) ((args[callback + "target"] as GameObject) ?? target).SendMessage(method, value);
	}
}
