// Unity's part: the long press of a touch screen, which the editor wired to a script's method.
using UnityEngine;
using UnityEngine.Events;

public class longPressTrigger : MonoBehaviour
{
	public UnityEvent onLongPress = new UnityEvent();
}
