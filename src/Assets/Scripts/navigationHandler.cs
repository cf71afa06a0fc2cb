/*
 * Drives screen navigation by sliding one shared controller object to fixed local x positions with
 * iTween. UI input is disabled through inputLimiter while a move runs and enabled again when it
 * completes. It also swaps which nav buttons are shown, opens external pages, and flashes reminder
 * arrows on selected teams that have no players. The team and game collaborators are looked up at
 * Start, and the selected teams are read from teamCanvasOrganizer.
 */
using UnityEngine;
using UnityEngine.UI;

public class navigationHandler : MonoBehaviour
{
public inputLimiter m_inputLimiter;
public teamCanvasOrganizer m_teamCanvOrg;
public gameHandler m_gameHandler;
public GameObject m_controller;
public GameObject m_buttonMenu;
public GameObject m_buttonBack;
public GameObject m_buttonPlay;
public GameObject m_buttonRemind;
public GameObject m_buttonAccept;
public GameObject m_blocker;
/// <summary>
/// Screen that goBack returns to. Only the history route sets it, and it sets it to "menu".
/// </summary>
private string backTarget;
/// <summary>
/// Arrows cached by remindPlayers so that the tween callbacks can fade them and then hide them.
/// </summary>
private GameObject m_arrowBlue;
private GameObject m_arrowRed;

    void Start()
    {
	m_inputLimiter = FindObjectOfType(typeof(inputLimiter)) as inputLimiter;
	m_teamCanvOrg = FindObjectOfType(typeof(teamCanvasOrganizer)) as teamCanvasOrganizer;
	m_gameHandler = FindObjectOfType(typeof(gameHandler)) as gameHandler;
	print ("<navigation> initialized.");
    }

    /// <summary>
    /// Invoked by name as the iTween oncomplete callback at the end of each controller move.
    /// </summary>
    void enableInput()
    {
    m_inputLimiter.toggleInput (true);
    }

    public void goURL()
    {
	Application.OpenURL("http://www.studio.example");
    }
 
    public void goBack()
    {
    if(backTarget == "menu")
	{
		this.moveController ("menu");
	}
    else if (backTarget == "team")
	{
		this.moveController ("team");
	}
    }

    /// <summary>
    /// For each selected side, this shows the first child of that team's picAdd node, emits one
    /// particle, and tweens a value from 1 to 0 over one second. Both tweens call back into this
    /// object.
    /// </summary>
    public void remindPlayers()
    {
	// what happens when players dont have pic's

	// show arrows
	if (m_teamCanvOrg.teamToPlayBlue != null)
	{
	m_arrowBlue = m_teamCanvOrg.teamToPlayBlue.transform.FindChild ("picGrid").FindChild ("picAdd").GetChild (0).gameObject;
	m_arrowBlue.SetActive (true);
	m_arrowBlue.GetComponent<ParticleSystem> ().Emit (1);

	iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1.0f, "easetype", "easeInOutQuint", "onupdate", "flashArrowUpdate", "onupdatetarget", gameObject, "oncomplete", "deactivateArrows", "oncompletetarget", gameObject, "islocal", true));
	}
	if (m_teamCanvOrg.teamToPlayRed != null)
	{
	m_arrowRed = m_teamCanvOrg.teamToPlayRed.transform.FindChild ("picGrid").FindChild ("picAdd").GetChild (0).gameObject;
	m_arrowRed.SetActive (true);
	m_arrowRed.GetComponent<ParticleSystem> ().Emit (1);

	iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1.0f, "easetype", "easeInOutQuint", "onupdate", "flashArrowUpdate", "onupdatetarget", gameObject, "oncomplete", "deactivateArrows", "oncompletetarget", gameObject, "islocal", true));
	}
    }

    /// <summary>
    /// Completion callback of the fade. It hides whichever arrows have been cached.
    /// </summary>
    void deactivateArrows()
    {
	if (m_arrowBlue != null) m_arrowBlue.SetActive (false);
	if (m_arrowRed != null) m_arrowRed.SetActive (false);
    }

    /// <summary>
    /// Receives the tweened value as alpha on white, so 0.5 halfway through gives half-transparent
    /// white. It only recolors an arrow whose team has zero players.
    /// </summary>
    void flashArrowUpdate (float value)
    {
	Color newColor = new Color (1f,1f,1f, value);

	if (m_teamCanvOrg.teamToPlayBlue != null && m_teamCanvOrg.teamToPlayBlue.GetComponent<teamHandler> ().m_bbteam.getPlayers ().Count == 0)
	m_arrowBlue.GetComponent<Image> ().color = newColor;

	if (m_teamCanvOrg.teamToPlayRed != null && m_teamCanvOrg.teamToPlayRed.GetComponent<teamHandler> ().m_bbteam.getPlayers ().Count == 0)
	m_arrowRed.GetComponent<Image> ().color = newColor;
    }

    /// <summary>
    /// Makes the menu's continue button usable and fully opaque, resets game state, then moves to
    /// the game screen.
    /// </summary>
    public void newGame()
    {
    // delete all current players and teams
    GameObject.Find ("buttonContinue").GetComponent<Button>().interactable = true; // enable
    GameObject.Find ("buttonContinue").transform.GetChild (0).GetComponent<Text> ().color = new Color (1f, 1f, 1f, 1f);
    m_gameHandler.startNewGame ();

    moveController ("game");
    }

    public void continueGame()
    {
    moveController ("game");
    }

    /// <summary>
    /// Input is turned off first. Every sliding route restores it through enableInput, and the info
    /// route restores it at once because nothing tweens. An unknown target leaves input disabled.
    /// </summary>
    public void moveController(string target)
    {
	float time = 1.0f;
	m_inputLimiter.toggleInput (false);

	// Screens are 10 units apart as controller local positions: menu at 0, team at -10, game at
	// -20, history at 20.
	if(target == "menu")
	{
	toggleNavButtons (null, null);
	iTween.MoveTo(m_controller, iTween.Hash("position", new Vector3(0f, 0f, 0f), "time", time, "easetype", "easeInOutQuad", "oncomplete", "enableInput", "oncompletetarget", gameObject, "islocal", true));
	}
	else if (target == "info")
	{
	Application.OpenURL ("https://apps.studio.example/apps/beanbag/?lang=" + Application.systemLanguage.ToString());
	m_inputLimiter.toggleInput (true);
	}
	else if (target == "team")
	{
	// Refreshes the remind and play buttons before the team screen slides in.
	m_teamCanvOrg.checkBothSides ();
	toggleNavButtons (m_buttonMenu, m_buttonPlay);
	iTween.MoveTo(m_controller, iTween.Hash("position", new Vector3(-10f, 0f, 0f), "time", time, "easetype", "easeInOutQuad", "oncomplete", "enableInput", "oncompletetarget", gameObject, "islocal", true));
	}
	else if (target == "game")
	{
	toggleNavButtons (m_buttonMenu, m_buttonAccept);
	iTween.MoveTo(m_controller, iTween.Hash("position", new Vector3(-20f, 0f, 0f), "time", time, "easetype", "easeInOutQuad", "oncomplete", "enableInput", "oncompletetarget", gameObject, "islocal", true));
	}
	else if (target == "history")
	{
	backTarget = "menu";
	toggleNavButtons (m_buttonBack,null);
	iTween.MoveTo(m_controller, iTween.Hash("position", new Vector3(20f, 0f, 0f), "time", time, "easetype", "easeInOutQuad", "oncomplete", "enableInput", "oncompletetarget", gameObject, "islocal", true));
	}
    }

    /// <summary>
    /// Hides all five nav buttons, then shows at most the two given. A null argument leaves that
    /// slot empty.
    /// </summary>
    public void toggleNavButtons(GameObject leftButton, GameObject rightButton)
    {
	m_buttonBack.SetActive (false);
	m_buttonMenu.SetActive (false);
	m_buttonPlay.SetActive (false);
	m_buttonRemind.SetActive (false);
	m_buttonAccept.SetActive (false);

	if (leftButton != null)
	leftButton.SetActive (true);
	if (rightButton != null)
	rightButton.SetActive (true);
    }

}
