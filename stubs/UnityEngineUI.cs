// A plain stand-in of Unity's UI, events and event system, not Unity itself: the members that src/ calls.
// UnityEvent holds persistent listeners (target, method, optional argument) as the editor saves them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		[Serializable]
		class persistentCall
		{
			public Object target;
			public string methodName;
			public object argument;
		}

		[SerializeField]
		List<persistentCall> m_calls = new List<persistentCall>();

		public void AddPersistentListener(Object target, string methodName, object argument = null)
		{
			m_calls.Add(new persistentCall { target = target, methodName = methodName, argument = argument });
		}

		public void Invoke()
		{
			foreach (var c in m_calls.ToArray())
			{
				if (c.target) Engine.call(c.target, c.methodName, c.argument == null ? new object[0] : new[] { c.argument });
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Empty here, whereas Unity's EventSystem routes input to the UI each frame.
	/// </summary>
	public class EventSystem : MonoBehaviour {}
}

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class RawImage : MonoBehaviour
	{
		public Texture texture;
	}

	public class Text : MonoBehaviour
	{
		public string text = "";
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class InputField : MonoBehaviour
	{
		string m_text = "";
		public Text textComponent;
		public Events.UnityEvent onEndEdit = new Events.UnityEvent();

		public string text
		{
			get { return m_text; }
			set
			{
				// Unity's setter also validates characters and raises onValueChanged; this stub
				// only stores and mirrors the text.
				m_text = value;
				if (textComponent != null) textComponent.text = value;
			}
		}
	}
}
