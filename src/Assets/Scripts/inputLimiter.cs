/*
 * Enables or disables the EventSystem on this object, letting UI input through or blocking it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class inputLimiter : MonoBehaviour
{
    public void toggleInput(bool value)
    {
        if (value)
            GetComponent<EventSystem>().enabled = true;
        else
            GetComponent<EventSystem>().enabled = false;
    }
}
