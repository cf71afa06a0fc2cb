/*
 * Runs the team screen. It builds one row per stored team, tracks which rows play blue and red,
 * manages the photo picker panel, and keeps the play and remind buttons in step with those
 * choices. Awake prepares bbTeamManager so that Start can read its teams. Start then restores
 * saved side choices from PlayerPrefs and either flags a saved game or resets save data before
 * loading the game. Side selection and reset toggle the matching select buttons across all rows
 * and then call checkBothSides.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class teamCanvasOrganizer : MonoBehaviour
{
public localizationManager m_lm;
public WebCamPhotoCamera m_webcam;
public navigationHandler m_navHandler;
public gameHandler m_gameHandler;
public GameObject m_playerListHandlerObj;
public Button btn_openPlayerList;
public Button btn_startCam;
public Button btn_cancel;
public GameObject photoOptionObj;
public GameObject playerListSV;

public GameObject m_teamListContent;
public GameObject m_teamPrefab;
public GameObject cancelPhotoOptionButton;
public Button btn_addTeam;
/// <summary>
/// Row whose picture is being chosen. It is set by openPhotoOption and read by playerPicHandler and
/// selectedPhoto.
/// </summary>
public GameObject teamToEdit;
/// <summary>
/// Rows chosen for each side. Null means no team is picked, and checkBothSides then keeps Play
/// non-interactable.
/// </summary>
public GameObject teamToPlayBlue;
public GameObject teamToPlayRed;

	/// <summary>
	/// Runs in Awake so the manager is initialized before Start below reads its teams.
	/// </summary>
	private void Awake ()
	{
	bbTeamManager.Instance ();
	bbTeamManager.instance.initialize ();
	}

	void Start ()
    {
        m_lm = Camera.main.GetComponent<localizationManager> ();

	m_webcam = FindObjectOfType(typeof(WebCamPhotoCamera)) as WebCamPhotoCamera;
	m_navHandler = FindObjectOfType(typeof(navigationHandler)) as navigationHandler;
	m_gameHandler = FindObjectOfType(typeof(gameHandler)) as gameHandler;

        // The defaults blueTim and redTim mean nothing was saved. The saved-game check further
        // down compares against them.
        string savedBlue = PlayerPrefs.GetString("game_teamGUIDBlue", "blueTim"); //blueTim
        string savedRed = PlayerPrefs.GetString("game_teamGUIDRed", "redTim"); //redTim

        print ("BLUUU!!!!" + savedBlue);
        print ("REDDDD!!!!" + savedRed);

	    // Each row is named by its team's GUID and tagged teamObj. Later code finds rows by that
	    // tag and finds stored teams by that name.
	    List<bbteam> loadedTeams = bbTeamManager.instance.getTeams();
	    foreach (bbteam eachTeam in loadedTeams)
        {
            GameObject tempTeamObj = Instantiate(m_teamPrefab, new Vector3(0f, 0f, 1f), Quaternion.identity) as GameObject;
            tempTeamObj.GetComponent<teamHandler>().m_bbteam = eachTeam;
            tempTeamObj.SetActive(true);
            tempTeamObj.transform.SetParent(m_teamListContent.transform);
            tempTeamObj.transform.SetAsLastSibling();
            // Moving the add-team button's parent to the end after each row keeps it last in the
            // list.
            btn_addTeam.transform.parent.SetAsLastSibling();
            tempTeamObj.transform.name = eachTeam.GUID;
            tempTeamObj.transform.tag = "teamObj";
            tempTeamObj.transform.FindChild("InputField").GetComponent<InputField>().text = eachTeam.teamName;
            tempTeamObj.transform.localScale = new Vector3 (1f,1f,1f);
            tempTeamObj.GetComponent<teamHandler>().startUp();

            // A saved blue team has its red button disabled, its blue animation played and its
            // blue glow shown. Its m_sideToPlayOn is set so side checks treat blue as taken. The
            // red block mirrors this.
            if (savedBlue == eachTeam.GUID)
            {
            teamToPlayBlue = tempTeamObj;
            print ("blueTIM = " + eachTeam.GUID);
            tempTeamObj.transform.FindChild("selectRed").GetComponent<Button>().interactable = false;
            tempTeamObj.transform.FindChild("selectBlue").GetComponent<Animation>().Play();
            tempTeamObj.transform.FindChild("glowBlue").GetComponent<Image>().enabled = true;
            tempTeamObj.GetComponent<teamHandler> ().m_sideToPlayOn = "selectBlue";
            }
            if (savedRed == eachTeam.GUID)
            {
            teamToPlayRed = tempTeamObj;
            print ("redTIM = " + eachTeam.GUID);
            tempTeamObj.transform.FindChild("selectBlue").GetComponent<Button>().interactable = false;
	    tempTeamObj.transform.FindChild("selectRed").GetComponent<Animation>().Play();
            tempTeamObj.transform.FindChild("glowRed").GetComponent<Image>().enabled = true;
            tempTeamObj.GetComponent<teamHandler> ().m_sideToPlayOn = "selectRed";
            }
        }

        print (savedBlue);

    	// Only when both keys differ from their defaults is this treated as a saved game. If
    	// either side is missing, it counts as a first start and save data is reset.
    	if (savedBlue != "blueTim" && savedRed != "redTim")
    	{
  	print ("found a saved game...");
	// Makes each saved row's own side button interactable.
	foreach (GameObject obj in GameObject.FindGameObjectsWithTag("teamObj"))
        if (teamToPlayBlue == obj) obj.transform.FindChild("selectBlue").GetComponent<Button>().interactable = true;
	foreach (GameObject obj in GameObject.FindGameObjectsWithTag("teamObj"))
        if (teamToPlayRed == obj) obj.transform.FindChild("selectRed").GetComponent<Button>().interactable = true;

	m_navHandler.m_buttonPlay.GetComponent<Button> ().interactable = true;

	GameObject.Find ("buttonContinue").GetComponent<Button>().interactable = true; // enable
	GameObject.Find ("buttonContinue").transform.GetChild (0).GetComponent<Text> ().color = new Color (1f, 1f, 1f, 1f);
   	}
	else
	{
	print ("first start?? (no saved game found)");
	m_gameHandler.resetSaveData ();
        }

	// loadGame runs on both paths, after any reset.
	m_gameHandler.loadGame ();
    }

	/// <summary>
	/// Restores the two cancel buttons that openPlayerList disabled. It is called when the panel's
	/// opening tween finishes.
	/// </summary>
	public void enableButtons()
	{
	btn_cancel.interactable = true;
	cancelPhotoOptionButton.GetComponent<Button> ().interactable = true;
	}

    /* ---------------------- buttons */

    public void openPhotoOption(GameObject selected, GameObject team)
    {
	// Remembers the row so that later picks act on it, and hides the nav buttons while the picker
	// is open.
	teamToEdit = team;
	photoOptionObj.SetActive (true);
	cancelPhotoOptionButton.SetActive (true);
	m_navHandler.toggleNavButtons (null, null);
    }

    /// <summary>
    /// Returns the picker to its closed layout: height goes back from 7 to 3 and the cancel button
    /// from y 3.4 to 1.4. The team-screen nav buttons are restored and the side checks rerun.
    /// </summary>
    public void closePhotoStuff()
    {
	playerListSV.SetActive (false);
	cancelPhotoOptionButton.SetActive (false);
	photoOptionObj.SetActive (false);
	photoOptionObj.GetComponent<RectTransform> ().sizeDelta = new Vector2 (5f, 3f);
	btn_cancel.gameObject.GetComponent<RectTransform> ().localPosition = new Vector3 (2.4f, 1.4f, 0f);
	btn_openPlayerList.gameObject.SetActive (true);
	btn_startCam.gameObject.SetActive (true);
	m_navHandler.toggleNavButtons (m_navHandler.m_buttonMenu, m_navHandler.m_buttonPlay);
	checkBothSides ();
    }

    public void selectedPhoto(Sprite selectedPhoto, string playerName)
    {
	teamToEdit.GetComponent<teamHandler> ().addPlayerPic (selectedPhoto, playerName);
    }

    /// <summary>
    /// Disables both cancel buttons while the one-second tweens run. openPlayerListCompletion then
    /// shows the list and enables them again.
    /// </summary>
    public void openPlayerList()
    {
	btn_cancel.interactable = false;
	cancelPhotoOptionButton.GetComponent<Button> ().interactable = false;
	float targetHeight = 7f;
	btn_openPlayerList.gameObject.SetActive (false);
	btn_startCam.gameObject.SetActive (false);
	iTween.MoveTo(photoOptionObj, iTween.Hash("position", new Vector3(0f, -0.5f, 0f), "time", 1f, "easetype", "easeInOutQuad", "oncomplete", "openPlayerListCompletion", "oncompletetarget", gameObject, "islocal", true));
	iTween.MoveTo(btn_cancel.gameObject, iTween.Hash("position", new Vector3(2.4f, 3.4f, 0f), "time", 1f, "easetype", "easeInOutQuad", "islocal", true));
	// ValueTo changes no property by itself. Each frame, onUpdatePlayerListHeight applies the
	// value, growing the height from 3 to 7 at a fixed width of 5.
	iTween.ValueTo(photoOptionObj, iTween.Hash("from", 3f, "to", targetHeight, "onupdate", "onUpdatePlayerListHeight", "onupdatetarget", gameObject, "time", 1f, "easetype", "easeInOutQuad", "islocal", true));
    }

    public void openPlayerListCompletion()
    {
	playerListSV.SetActive (true);
	enableButtons();
    }

    public void onUpdatePlayerListHeight(float newHeight)
    {
	photoOptionObj.GetComponent<RectTransform> ().sizeDelta = new Vector2 (5f, newHeight);
    }

	/// <summary>
	/// The new row gets a fresh GUID as both its name and its team GUID. The localized no-name
	/// label becomes both the field text and the stored name before the team is handed to the
	/// manager.
	/// </summary>
	public void addNewTeam()
	{
        // create team
        GameObject tempTeamObj = Instantiate(m_teamPrefab, new Vector3(0f, 0f, 1f), Quaternion.identity) as GameObject;
        tempTeamObj.SetActive(true);
	tempTeamObj.GetComponent<teamHandler>().m_bbteam = bbTeamManager.instance.createNewTeam();
        tempTeamObj.transform.SetParent(m_teamListContent.transform);
        tempTeamObj.transform.SetAsLastSibling();
        btn_addTeam.transform.parent.SetAsLastSibling();

	// give new team guid
	string teamGuid = System.Guid.NewGuid().ToString();
        tempTeamObj.transform.name = teamGuid;
        // m_lm may still be unset if this runs before Start, so it is fetched on demand.
        if (m_lm == null) m_lm = Camera.main.GetComponent<localizationManager> ();
        tempTeamObj.transform.FindChild("InputField").GetComponent<InputField>().text = m_lm.getText ("TEAM_NONAME");
	tempTeamObj.transform.localScale = new Vector3 (1f,1f,1f);
        tempTeamObj.GetComponent<teamHandler>().startUp();

	// get team data and push new team to manager
	bbteam teamData = tempTeamObj.GetComponent<teamHandler> ().m_bbteam;
        teamData.teamName = m_lm.getText ("TEAM_NONAME");
	teamData.GUID = teamGuid;
	bbTeamManager.instance.addTeam (teamData);

	checkSelectedStatus (tempTeamObj);
	}

	/// <summary>
	/// Scans every tagged row. Any m_sideToPlayOn containing Blue or Red marks that side as taken,
	/// and the given row's matching button is disabled. For example, one row on selectBlue leaves
	/// only selectRed usable.
	/// </summary>
	void checkSelectedStatus(GameObject obj)
	{
	bool canSelBlue = true;
	bool canSelRed = true;

	foreach (GameObject eachTeam in GameObject.FindGameObjectsWithTag("teamObj"))
		{
		if (eachTeam.GetComponent<teamHandler> ().m_sideToPlayOn != "")
		{
		if (eachTeam.GetComponent<teamHandler> ().m_sideToPlayOn.Contains ("Blue")) canSelBlue = false;
		if (eachTeam.GetComponent<teamHandler> ().m_sideToPlayOn.Contains ("Red")) canSelRed = false;

		}
		}

	// teamHandler data - check
	if (canSelBlue) obj.transform.FindChild ("selectBlue").GetComponent<Button> ().interactable = true;
	else obj.transform.FindChild ("selectBlue").GetComponent<Button> ().interactable = false;
	if (canSelRed) obj.transform.FindChild ("selectRed").GetComponent<Button> ().interactable = true;
	else obj.transform.FindChild ("selectRed").GetComponent<Button> ().interactable = false;
	}

	/// <summary>
	/// The side argument is a row's selectBlue or selectRed button, and its parent row becomes that
	/// side's team. Every active row's same-named button is disabled, then the chosen button is
	/// re-enabled and the row's other-side button disabled, so this row cannot hold both sides.
	/// </summary>
	public void sideSelect(GameObject side)
	{
	GameObject otherSide;
	// teamHandler data - store/parse
	if (side.name == "selectBlue")
	{
	teamToPlayBlue = side.transform.parent.gameObject;
	otherSide = side.gameObject.transform.parent.FindChild ("selectRed").gameObject;
	}
	else
	{
	teamToPlayRed = side.transform.parent.gameObject;
	otherSide = side.gameObject.transform.parent.FindChild ("selectBlue").gameObject;
	}


        foreach (Transform teamObj in m_teamListContent.transform)
        {
            // The addTeamButton child shares this container and is skipped by name.
            if (teamObj.gameObject.activeInHierarchy && teamObj.name != "addTeamButton")
            {
		teamObj.FindChild (side.name).GetComponent<Button> ().interactable = false;
	    }
	}

		side.GetComponent<Button> ().interactable = true;
		otherSide.GetComponent<Button> ().interactable = false;
		checkBothSides ();
	}

    /// <summary>
    /// Clears the side, then re-enables that side's button on active rows that have no
    /// m_sideToPlayOn. The row's other button comes back only when neither side has a team.
    /// </summary>
    public void sideReset(GameObject side)
    {
	GameObject otherSide;
	// teamHandler data - store/parse
	if (side.name == "selectBlue")
 	{
        teamToPlayBlue = null;
        otherSide = side.transform.parent.FindChild("selectRed").gameObject;
	}
	else
	{
        teamToPlayRed = null;
        otherSide = side.transform.parent.FindChild("selectBlue").gameObject;
	}   

        foreach (Transform teamObj in m_teamListContent.transform)
        {
        if (teamObj.gameObject.activeInHierarchy && teamObj.name != "addTeamButton" && teamObj.GetComponent<teamHandler> ().m_sideToPlayOn == "")
        teamObj.FindChild(side.name).GetComponent<Button>().interactable = true;
        }

	side.GetComponent<Button> ().interactable = true;

	if (teamToPlayRed == null && teamToPlayBlue == null)
	otherSide.GetComponent<Button> ().interactable = true;

	checkBothSides ();
    }

	/// <summary>
	/// Remind is shown if a chosen team has zero players. Play is interactable only when both sides
	/// are chosen and both have players. For example, blue with 2 players and red with 0 leaves
	/// Play off and Remind on.
	/// </summary>
	public void checkBothSides()
	{
	// Fetched here if Start has not set it yet.
	if (m_navHandler == null) m_navHandler = FindObjectOfType(typeof(navigationHandler)) as navigationHandler;

	m_navHandler.m_buttonRemind.SetActive (false);

	if (teamToPlayBlue != null) if (teamToPlayBlue.GetComponent<teamHandler> ().m_bbteam.getPlayers ().Count == 0)
		m_navHandler.m_buttonRemind.SetActive (true);
	if (teamToPlayRed != null) if (teamToPlayRed.GetComponent<teamHandler> ().m_bbteam.getPlayers ().Count == 0)
		m_navHandler.m_buttonRemind.SetActive (true);

	if (teamToPlayBlue != null && teamToPlayRed != null)
	{
        if (teamToPlayBlue.GetComponent<teamHandler>().m_bbteam.getPlayers().Count != 0 && teamToPlayRed.GetComponent<teamHandler>().m_bbteam.getPlayers().Count != 0)
        m_navHandler.m_buttonPlay.GetComponent<Button>().interactable = true;
	else m_navHandler.m_buttonPlay.GetComponent<Button> ().interactable = false;
	}

	if (teamToPlayBlue == null || teamToPlayRed == null)
	m_navHandler.m_buttonPlay.GetComponent<Button> ().interactable = false;

	}
}
