using UnityEngine;

public class inputLimiter : MonoBehaviour
{
    public inputLimiter()
    {
    }

    public void toggleInput(bool value)
    {
        if (value)
            (GetComponent<UnityEngine.EventSystems.EventSystem>() as UnityEngine.EventSystems.EventSystem).enabled = true;
        else
            (GetComponent<UnityEngine.EventSystems.EventSystem>() as UnityEngine.EventSystems.EventSystem).enabled = false;
    }
}
