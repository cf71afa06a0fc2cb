/*
 * Forwards text lookups to the localizationManager it finds on the main camera at Start.
 */
using UnityEngine;

public class locloader : MonoBehaviour
{
    private localizationManager m_lm;

    void Start()
    {
        m_lm = Camera.main.GetComponent<localizationManager> ();
    }

    public string getText(string aId, string aLang = "")
    {
	return m_lm.getText (aId);
    }
}
