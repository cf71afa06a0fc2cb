/*
 * At Start, fills four menu labels with upper-cased strings from the localizationManager on the
 * main camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class localizedTextSetter : MonoBehaviour
{
public Text continueText;
public Text newGameText;
public Text instructionsText;
public Text AddTeamText;

private localizationManager m_lm;

    void Start()
    {
        // Scene objects run Awake before any Start, so the manager's tables are already built by
        // this point.
        m_lm = Camera.main.GetComponent<localizationManager> ();
        doSetLocalizedTexts ();
    }

    void doSetLocalizedTexts()
    {
	continueText.text = m_lm.getText ("MENU_CONTINUE").ToUpper ();
	newGameText.text = m_lm.getText ("MENU_NEWGAME").ToUpper ();
	instructionsText.text = m_lm.getText ("MENU_INSTRUCTIONS").ToUpper ();
	AddTeamText.text = m_lm.getText ("TEAM_ADDTEAM").ToUpper ();
    }

    string uppercaseFirst(string aS)
    {
    return char.ToUpper (aS [0]) + aS.Substring (1);
    }
}
