/*
 * Keeps score for a two-sided bag-toss board. Players drag bag tokens between grid cells on a blue
 * board and a red board, and each side's round score is worked out from which cells hold active
 * bags. Update turns a press into withdrawBag, lets a floating image follow the pointer, and turns
 * the release into depositBag. Both end in countBagsInPlay, which cancels matching bags between
 * the sides and enables or disables the accept button. clickedAcceptRound adds the round into the
 * totals, resets the bags, checks the win rule and saves. State is kept in UI Text fields, read
 * back with int.Parse, and in PlayerPrefs keys that start with "game_"; startNewGame, loadGame and
 * resetSaveData rebuild the board from these keys and from the teams picked in
 * teamCanvasOrganizer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class gameHandler : MonoBehaviour
{
	/// <summary>
	/// These three references are overwritten by initResources, so values set in the inspector do
	/// not last past Start or loadGame.
	/// </summary>
	public teamCanvasOrganizer m_teamCanvasOrganizer;
	public navigationHandler m_navigationHandler;
	public locloader m_ll;

	/// <summary>
	/// Name of the blue cell where the current drag began; a blue bag let go outside the blue board
	/// is put back in this cell.
	/// </summary>
	string bagBlueLastPos;
	string bagBlue1;
	string bagBlue2;
	string bagBlue3;
	string bagBlue4;
	public GameObject gridBlue3, gridBlue1, gridBlue0, gridBlueNull;

	string bagRedLastPos;
	string bagRed1;
	string bagRed2;
	string bagRed3;
	string bagRed4;
	public GameObject gridRed3, gridRed1, gridRed0, gridRedNull;

	/// <summary>
	/// True while a bag of that colour follows the pointer; set when a press begins in Update and
	/// cleared when it ends.
	/// </summary>
	bool dragBlue;
	bool dragRed;
	/// <summary>
	/// Floating images shown only during a drag and moved and resized every frame in Update.
	/// </summary>
	public GameObject bagBlue;
	public GameObject bagRed;

	public Text scoreBlue;
	public Text scoreAddBlue;
	int scoreAddBlueNumber;
	public Text scoreRed;
	public Text scoreAddRed;
	int scoreAddRedNumber;

	/// <summary>
	/// Points removed from both sides by matched bag pairs; rebuilt from zero on each
	/// countBagsInPlay call.
	/// </summary>
	int scoreCancelled;

	/// <summary>
	/// Set by victoryConditions or by loadGame; while true Update returns at once, and saveGame
	/// writes it as "game_gameover".
	/// </summary>
	bool gameEnded;

	int tempScoreRed;
	int tempScoreBlue;

	public GameObject m_teamBlue;
	public GameObject m_teamRed;

	public GameObject acceptButton;

	/// <summary>
	/// Only the x and y parts are used, as the lower and upper clamp bounds for the dragged bag's
	/// sizeDelta.
	/// </summary>
	Vector3 bagSizeSmall = new Vector3(0.5f, 0.5f, 0.5f);
	Vector3 bagSizeLarge = new Vector3 (1f, 1f, 1f);

	/// <summary>
	/// Latch so that one press picks up at most one bag; it is set back to true only when the touch
	/// ends.
	/// </summary>
	bool firstTouch = true;

	void Start ()
	{
		initResources ();
		// "gridNull" is the container for bags that are off the field, so a drop before any pickup
		// has a valid cell to go back to.
		bagBlueLastPos = "gridNull";
		bagRedLastPos = "gridNull";
	}

	void initResources ()
	{
		// loadGame calls initResources again, so these references are set even if loading runs
		// before Start.
		m_teamCanvasOrganizer = FindObjectOfType (typeof(teamCanvasOrganizer)) as teamCanvasOrganizer;
		m_navigationHandler = FindObjectOfType (typeof(navigationHandler)) as navigationHandler;
		m_ll = FindObjectOfType (typeof(locloader)) as locloader;
	}

	/// <summary>
	/// Writes default values to every saved key, clears each team's side choice, and disables the
	/// continue button.
	/// </summary>
	public void resetSaveData ()
	{
		print ("resetting save data....");
		// if beach bags has never been loaded before
		PlayerPrefs.SetString ("game_scoreBlue", "0");
		PlayerPrefs.SetString ("game_scoreAddBlue", "0");
		PlayerPrefs.SetString ("game_scoreRed", "0");
		PlayerPrefs.SetString ("game_scoreAddRed", "0");
		PlayerPrefs.SetString ("game_bluebag1", "blueBagDefault1");
		PlayerPrefs.SetString ("game_bluebag2", "blueBagDefault2");
		PlayerPrefs.SetString ("game_bluebag3", "blueBagDefault3");
		PlayerPrefs.SetString ("game_bluebag4", "blueBagDefault4");
		PlayerPrefs.SetString ("game_redbag1", "redBagDefault1");
		PlayerPrefs.SetString ("game_redbag2", "redBagDefault2");
		PlayerPrefs.SetString ("game_redbag3", "redBagDefault3");
		PlayerPrefs.SetString ("game_redbag4", "redBagDefault4");
		PlayerPrefs.SetString ("game_teamGUIDBlue", "blueTim");
		PlayerPrefs.SetString ("game_teamGUIDRed", "redTim");
		PlayerPrefs.SetString ("game_gameover", "false");

		// Every object tagged "teamObj" loses its side choice; Sample, then Rewind, then Stop
		// leave each select button's animation at its starting pose, and the glow is hidden.
		var teamObjects = GameObject.FindGameObjectsWithTag ("teamObj");
		foreach (var item in teamObjects) {
			item.GetComponent<teamHandler> ().m_sideToPlayOn = string.Empty;
			// blue stuff
			item.transform.FindChild ("selectBlue").GetComponent<Button> ().interactable = true;
			item.transform.FindChild ("selectBlue").GetComponent<Animation> ().Sample (); // play default animation state
			item.transform.FindChild ("selectBlue").GetComponent<Animation> ().Rewind ();
			item.transform.FindChild ("selectBlue").GetComponent<Animation> ().Stop ();
			item.transform.FindChild ("glowBlue").GetComponent<Image> ().enabled = false;
			// red stuff
			item.transform.FindChild ("selectRed").GetComponent<Button> ().interactable = true;
			item.transform.FindChild ("selectRed").GetComponent<Animation> ().Sample (); // play default animation state
			item.transform.FindChild ("selectRed").GetComponent<Animation> ().Rewind ();
			item.transform.FindChild ("selectRed").GetComponent<Animation> ().Stop ();
			item.transform.FindChild ("glowRed").GetComponent<Image> ().enabled = false;
		}

		// The continue button is made non-interactable and its label is dimmed to 40% alpha.
		GameObject.Find ("buttonContinue").GetComponent<Button> ().interactable = false;
		GameObject.Find ("buttonContinue").transform.GetChild (0).GetComponent<Text> ().color = new Color (1, 1, 1, 0.4f);
	}

	/// <summary>
	/// Zeroes the scores, puts every bag off the field, copies the chosen teams' names and pictures
	/// onto the play screen, then saves at once so the new game is what gets loaded next.
	/// </summary>
	public void startNewGame ()
	{
		gameEnded = false;

		scoreBlue.text = "0";
		scoreAddBlue.text = "+0";
		scoreRed.text = "0";
		scoreAddRed.text = "+0";
		// Each board's children are cell containers, and each container holds bag objects; only
		// bags whose container is gridNull stay active.
		foreach (Transform containerTransform in  GameObject.Find("bagsBlue").transform) {
			foreach (Transform bagTransform in containerTransform) {
				if (!bagTransform.parent.name.Equals ("gridNull")) {
					bagTransform.gameObject.SetActive (false);
				} else {
					bagTransform.gameObject.SetActive (true);
				}
			}
		}
		foreach (Transform containerTransform in  GameObject.Find("bagsRed").transform) {
			foreach (Transform bagTransform in containerTransform) {
				if (!bagTransform.parent.name.Equals ("gridNull")) {
					bagTransform.gameObject.SetActive (false);
				} else {
					bagTransform.gameObject.SetActive (true);
				}
			}
		}

		// set team names
		if(!string.IsNullOrEmpty(m_teamCanvasOrganizer.teamToPlayBlue.transform.FindChild("InputField").GetComponent<InputField> ().text))
			m_teamBlue.transform.FindChild ("teamNameText").GetComponent<Text> ().text = m_teamCanvasOrganizer.teamToPlayBlue.transform.FindChild("InputField").FindChild("Text").GetComponent<Text>().text;
		else
			m_teamBlue.transform.FindChild ("teamNameText").GetComponent<Text> ().text = m_ll.getText("TEAM_NONAME",string.Empty);

		// As for blue: the text typed into the team's input field is used, or the localised
		// TEAM_NONAME text when the field is empty.
		if(!string.IsNullOrEmpty(m_teamCanvasOrganizer.teamToPlayRed.transform.FindChild("InputField").GetComponent<InputField> ().text))
			m_teamRed.transform.FindChild ("teamNameText").GetComponent<Text> ().text = m_teamCanvasOrganizer.teamToPlayRed.transform.FindChild("InputField").FindChild("Text").GetComponent<Text>().text;
		else
			m_teamRed.transform.FindChild ("teamNameText").GetComponent<Text> ().text = m_ll.getText("TEAM_NONAME",string.Empty);

		// set team images
		for(int i=0; i<4; i++){
			// For each of the four picture slots, the play-screen slot is hidden first and shown
			// again only when the chosen team's b_pic1234 entry is active, taking the sprite from
			// the same slot in the team's picGrid. Each picGrid needs at least four children.
			GameObject gridBlue = m_teamCanvasOrganizer.teamToPlayBlue.transform.FindChild ("picGrid").GetChild (i).gameObject; // selected team image
			GameObject gridBlueTeamObj = m_teamBlue.transform.FindChild ("picGrid").GetChild (i).gameObject; // one we set team name and pic on
			gridBlueTeamObj.SetActive (false);

			GameObject gridRed = m_teamCanvasOrganizer.teamToPlayRed.transform.FindChild ("picGrid").GetChild (i).gameObject; // selected team images
			GameObject gridRedTeamObj = m_teamRed.transform.FindChild ("picGrid").GetChild (i).gameObject; // one we set team pic on
			gridRedTeamObj.SetActive (false);

			if (m_teamCanvasOrganizer.teamToPlayBlue.GetComponent<teamHandler> ().b_pic1234 [i].activeInHierarchy) {
				gridBlueTeamObj.SetActive (true);
				gridBlueTeamObj.transform.GetChild (0).GetComponent<Image> ().sprite = gridBlue.transform.GetChild (0).GetComponent<Image> ().sprite;
			}

			if (m_teamCanvasOrganizer.teamToPlayRed.GetComponent<teamHandler> ().b_pic1234 [i].activeInHierarchy) {
				gridRedTeamObj.SetActive (true);
				gridRedTeamObj.transform.GetChild (0).GetComponent<Image> ().sprite = gridRed.transform.GetChild (0).GetComponent<Image> ().sprite;
			}
		}

		// Writes the fresh state, including gameEnded as false, straight away.
		saveGame ();

	}

	/// <summary>
	/// Score texts are stored as shown, with their "+" prefix, and int.Parse reads them back
	/// without trouble.
	/// </summary>
	public void saveGame ()
	{
		PlayerPrefs.SetString ("game_scoreBlue", scoreBlue.text);
		PlayerPrefs.SetString ("game_scoreAddBlue", scoreAddBlue.text);
		PlayerPrefs.SetString ("game_scoreRed", scoreRed.text);
		PlayerPrefs.SetString ("game_scoreAddRed", scoreAddRed.text);

		// For each active bag this writes the bag's container name under "game_blue" plus the
		// bag's name. For example, an active "bag2" inside container "grid3" sets game_bluebag2 to
		// "grid3", which is the key loadGame reads for i = 2. Inactive bags leave their previous
		// value in place.
		foreach (Transform containerTransform in  GameObject.Find("bagsBlue").transform) {
			foreach (Transform bagTransform in containerTransform) {
				if (bagTransform.gameObject.activeInHierarchy) {
					PlayerPrefs.SetString ("game_blue" + bagTransform.name, bagTransform.parent.name);
				}
			}
		}
		foreach (Transform containerTransform in  GameObject.Find("bagsRed").transform) {
			foreach (Transform bagTransform in containerTransform) {
				if (bagTransform.gameObject.activeInHierarchy) {
					PlayerPrefs.SetString ("game_red" + bagTransform.name, bagTransform.parent.name);
				}
			}
		}

		// Both team GUIDs are read from teamHandler.m_bbteam, so both teamToPlay objects must be
		// set before saving.
		PlayerPrefs.SetString ("game_teamGUIDBlue", m_teamCanvasOrganizer.teamToPlayBlue.GetComponent<teamHandler> ().m_bbteam.GUID);
		PlayerPrefs.SetString ("game_teamGUIDRed", m_teamCanvasOrganizer.teamToPlayRed.GetComponent<teamHandler> ().m_bbteam.GUID);

		if (gameEnded) {
			PlayerPrefs.SetString ("game_gameover", "true");
		} else {
			PlayerPrefs.SetString ("game_gameover", "false");
		}

	}

	/// <summary>
	/// Rebuilds the board from PlayerPrefs. If either chosen team is missing or has no player
	/// images, it resets the saved data instead of showing the teams.
	/// </summary>
	public void loadGame ()
	{
		initResources ();

		scoreBlue.text = PlayerPrefs.GetString ("game_scoreBlue", "0");
		scoreAddBlue.text = PlayerPrefs.GetString ("game_scoreAddBlue", "+0");
		scoreRed.text = PlayerPrefs.GetString ("game_scoreRed", "0");
		scoreAddRed.text = PlayerPrefs.GetString ("game_scoreAddRed", "+0");

		// Only the exact string "true" counts as a finished game.
		if (PlayerPrefs.GetString ("game_gameover", "false") == "true") {
			print ("game has ended!");
			gameEnded = true;
		} else {
			gameEnded = false;
		}

		// disable all if game has ended
		if (!gameEnded) {
			// For bag numbers 1 to 4, in each container only the child named "bag"+i whose
			// container name equals the saved value stays active. For example, if game_redbag3
			// holds the name of container X, then red bag3 shows in X and is hidden in every other
			// red container.
			for (int i = 1; i < 5; i++) {
				string bagStringBlue = PlayerPrefs.GetString ("game_bluebag" + i, "blueBagCRASH" + i);
				string bagStringRed = PlayerPrefs.GetString ("game_redbag" + i, "redBagCRASH" + i);

				foreach (Transform containerTransform in  GameObject.Find("bagsBlue").transform) {
					foreach (Transform bagTransform in containerTransform) {
						if (bagTransform.name != "bag" + i) continue; // only this saved bag
						if (bagTransform.parent.name == bagStringBlue) {
							bagTransform.gameObject.SetActive (true);
						} else {
							bagTransform.gameObject.SetActive (false);
						}
					}
				}

				foreach (Transform containerTransform in  GameObject.Find("bagsRed").transform) {
					foreach (Transform bagTransform in containerTransform) {
						if (bagTransform.name != "bag" + i) continue; // only this saved bag
						if (bagTransform.parent.name == bagStringRed) {
							bagTransform.gameObject.SetActive (true);
						} else {
							bagTransform.gameObject.SetActive (false);
						}
					}
				}
			}
		} else {
			// A finished game shows no bags at all, including the off-field ones.
			foreach (Transform containerTransform in  GameObject.Find("bagsBlue").transform) {
				foreach (Transform bagTransform in containerTransform) {
					bagTransform.gameObject.SetActive (false);
				}
			}
			foreach (Transform containerTransform in  GameObject.Find("bagsRed").transform) {
				foreach (Transform bagTransform in containerTransform) {
					bagTransform.gameObject.SetActive (false);
				}
			}
		}

		// Both teams are needed to fill the play screen; resetSaveData runs when either is null or
		// has no player images, and the early return skips the name and picture setup.
		if (m_teamCanvasOrganizer.teamToPlayBlue != null && m_teamCanvasOrganizer.teamToPlayRed != null) {
			if (m_teamCanvasOrganizer.teamToPlayBlue.GetComponent<teamHandler> ().m_bbteam.m_playerImages.Count == 0 || m_teamCanvasOrganizer.teamToPlayRed.GetComponent<teamHandler> ().m_bbteam.m_playerImages.Count == 0) {
				resetSaveData ();
				return;
			}
			// set team names
			if (!string.IsNullOrEmpty (m_teamCanvasOrganizer.teamToPlayBlue.transform.FindChild ("InputField").GetComponent<InputField> ().text))
				m_teamBlue.transform.FindChild ("teamNameText").GetComponent<Text> ().text = m_teamCanvasOrganizer.teamToPlayBlue.GetComponent<teamHandler> ().m_bbteam.teamName;
			else
				m_teamBlue.transform.FindChild ("teamNameText").GetComponent<Text> ().text = m_ll.getText ("TEAM_NONAME", string.Empty);

			// Unlike startNewGame, a non-empty input field here shows the teamName stored in the
			// team data, not the field's display text.
			if (!string.IsNullOrEmpty (m_teamCanvasOrganizer.teamToPlayRed.transform.FindChild ("InputField").GetComponent<InputField> ().text))
				m_teamRed.transform.FindChild ("teamNameText").GetComponent<Text> ().text = m_teamCanvasOrganizer.teamToPlayRed.GetComponent<teamHandler> ().m_bbteam.teamName;
			else
				m_teamRed.transform.FindChild ("teamNameText").GetComponent<Text> ().text = m_ll.getText ("TEAM_NONAME", string.Empty);

			// set team images
			for (int i = 0; i < 4; i++) {
				// Same picture copying as in startNewGame.
				GameObject gridBlue = m_teamCanvasOrganizer.teamToPlayBlue.transform.FindChild ("picGrid").GetChild (i).gameObject; // selected team image
				GameObject gridBlueTeamObj = m_teamBlue.transform.FindChild ("picGrid").GetChild (i).gameObject; // one we set team name and pic on
				gridBlueTeamObj.SetActive (false);

				GameObject gridRed = m_teamCanvasOrganizer.teamToPlayRed.transform.FindChild ("picGrid").GetChild (i).gameObject; // selected team images
				GameObject gridRedTeamObj = m_teamRed.transform.FindChild ("picGrid").GetChild (i).gameObject; // one we set team pic on
				gridRedTeamObj.SetActive (false);

				if (m_teamCanvasOrganizer.teamToPlayBlue.GetComponent<teamHandler> ().b_pic1234 [i].activeInHierarchy) {
					gridBlueTeamObj.SetActive (true);
					gridBlueTeamObj.transform.GetChild (0).GetComponent<Image> ().sprite = gridBlue.transform.GetChild (0).GetComponent<Image> ().sprite;
				}

				if (m_teamCanvasOrganizer.teamToPlayRed.GetComponent<teamHandler> ().b_pic1234 [i].activeInHierarchy) {
					gridRedTeamObj.SetActive (true);
					gridRedTeamObj.transform.GetChild (0).GetComponent<Image> ().sprite = gridRed.transform.GetChild (0).GetComponent<Image> ().sprite;
				}
			}
		} else {
			resetSaveData ();
		}
	}

	/// <summary>
	/// Hides every object tagged "bagInPlay", then activates everything under each gridNull,
	/// including gridNull itself, because GetComponentsInChildren(true) returns the root as well.
	/// The accept button is then reset to disabled.
	/// </summary>
	void resetBags ()
	{
		print ("reset...");
		// disable all bags
		GameObject[] allBags = GameObject.FindGameObjectsWithTag ("bagInPlay");
		foreach (GameObject bag in allBags) {
			bag.SetActive (false);
		}

		// enable all bags for blue
		Transform[] tBlue = GameObject.Find ("bagsBlue").transform.FindChild ("gridNull").GetComponentsInChildren<Transform> (true);
		foreach (Transform t in tBlue) {
			t.gameObject.SetActive (true);
		}
		// enable all bags for red
		Transform[] tRed = GameObject.Find ("bagsRed").transform.FindChild ("gridNull").GetComponentsInChildren<Transform> (true);
		foreach (Transform t in tRed) {
			t.gameObject.SetActive (true);
		}
		print ("end.");
		StartCoroutine (animateAcceptButton (false));
	}

	/// <summary>
	/// obj is a cell container with four bag slots. The first active slot is hidden, and the cell's
	/// value is taken from the last character of its name (for example "grid3" gives 3) and
	/// subtracted from that side's round text.
	/// </summary>
	void withdrawBag (GameObject obj)
	{
		for (int i = 0; i < 4; i++) {
			if (obj.transform.GetChild (i).gameObject.activeInHierarchy) {
				string bagObjName = obj.name;
				string bagValue = bagObjName.Substring (bagObjName.Length - 1); // return last char

				Text t;
				// decrement score
				if (obj.transform.parent.name.Contains ("Blue"))
					t = scoreAddBlue;
				else
					t = scoreAddRed;

				// Cell names that end in "l", such as gridNull, change no score. A result below
				// zero leaves the text as it was.
				if (!bagValue.Contains ("l")) {
					int bagValInt = int.Parse (bagValue);
					int tInt = int.Parse (t.text);
					tInt = tInt - bagValInt;

					if (tInt >= 0) {
						t.text = "+" + tInt.ToString();
					}
				} else { // if its an L number

				}
					
				// disable bag
				obj.transform.GetChild (i).gameObject.SetActive (false);
				// Only one bag is taken per call; countBagsInPlay then works out both round texts
				// again from every bag.
				break;
			}
		}
		countBagsInPlay ();
	}

	/// <summary>
	/// Mirror of withdrawBag: it fills the first inactive slot and adds the cell value. If all four
	/// slots are active, no bag is placed, but the counts are still worked out again.
	/// </summary>
	void depositBag (GameObject obj)
	{
		for (int i = 0; i < 4; i++) {
			if (!obj.transform.GetChild (i).gameObject.activeInHierarchy) { // check for an inactive bag
				string bagObjName = obj.name;
				string bagValue = bagObjName.Substring (bagObjName.Length - 1); // return last char

				Text t;
				// increment score
				if (obj.transform.parent.name.Contains ("Blue"))
					t = scoreAddBlue;
				else
					t = scoreAddRed;

				if (!bagValue.Contains ("l")) {
					int bagValInt = int.Parse (bagValue);
					int tInt = int.Parse (t.text);
					tInt = tInt + bagValInt;

					if (tInt >= 0) {
						t.text = "+" + tInt.ToString();
					}
				} else {
				}
							
				// enable bag
				obj.transform.GetChild (i).gameObject.SetActive (true);
				break;
			}
		}
		countBagsInPlay ();
	}

	void Update ()
	{
		// After a win, all touch handling and dragging stop.
		if (gameEnded) {
			return;
		}
		foreach (Touch touch in Input.touches) {
			// Phases are read from touch 0 whichever touch is being iterated. The ray is cast from
			// the pointer position for up to 100 units.
			if (Input.GetTouch (0).phase == TouchPhase.Began && firstTouch) {
				firstTouch = false;

				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast (ray, out hit, 100)) {
					GameObject gridOb = null;
					string gridObName = hit.transform.name;
					// detect if raycast hit within the blue or red grid
					if (hit.transform.parent.name.Contains ("Blue")) {
						gridOb = GameObject.Find ("bagsBlue");
					}
					if (hit.transform.parent.name.Contains ("Red")) {
						gridOb = GameObject.Find ("bagsRed");
					}

					// detect if touched on bagsTotalaccept button
					if (gridOb == null) {
						if (hit.transform.parent.name.Contains ("buttonAccept")) {
							print (hit.transform.name);
							if (hit.transform.GetComponent<Button> ().interactable) {
								clickedAcceptRound ();
							}
						}
						return;
					}
					// if touched hits red/blue grid then allow collider to not react if there are not any bags in play in this grid
					// check for any bag in play
					int bagCount = 0;
					// Active bags are counted only in a cell with exactly four children. With none
					// active there is nothing to pick up, so no drag starts.
					for (int i = 0; i < 4; i++) {
						if (gridOb.transform.FindChild (gridObName).childCount == 4 && gridOb.transform.FindChild (gridObName).GetChild (i).gameObject.activeInHierarchy) {
							bagCount++;
						}
					}
					if (bagCount == 0) 
					{
						return;
					}

					// The cell where the pickup happened is stored so that a drop outside this
					// side's board can put the bag back there.
					if (gridOb.name == "bagsBlue") {
						bagBlueLastPos = hit.transform.name;
						dragBlue = true;
						bagBlue.GetComponent<Image> ().enabled = true;
					}
				
					if (gridOb.name == "bagsRed") {
						bagRedLastPos = hit.transform.name;
						dragRed = true;
						bagRed.GetComponent<Image> ().enabled = true;
					}

					withdrawBag (gridOb.transform.FindChild (gridObName).gameObject);
				}
			}

			// On release the ray is cast again. Blue is checked before red, so if both drag flags
			// were set, only the blue bag is put down.
			if (Input.GetTouch (0).phase == TouchPhase.Ended) {
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;
				GameObject gridOb = null;
				string gridObName = string.Empty;
				if (Physics.Raycast (ray, out hit, 100)) {
					gridObName = hit.transform.name;

					if (hit.transform.parent.name.Contains ("Blue")) {
						gridOb = GameObject.Find ("bagsBlue");
					}

					if (hit.transform.parent.name.Contains ("Red")) {
						gridOb = GameObject.Find ("bagsRed");
					}
				}

				// a bag let go off its own side's board goes back where it was taken
				if (dragBlue && gridOb != null && gridOb.name == "bagsBlue") {
					depositBag (gridOb.transform.FindChild (gridObName).gameObject);
				} else if (dragBlue) {
					depositBag (GameObject.Find ("bagsBlue").transform.FindChild (bagBlueLastPos).gameObject);
				} else if (dragRed && gridOb != null && gridOb.name == "bagsRed") {
					depositBag (gridOb.transform.FindChild (gridObName).gameObject);
				} else if (dragRed) {
					depositBag (GameObject.Find ("bagsRed").transform.FindChild (bagRedLastPos).gameObject);
				}

				// Both drags are cleared and both floating images hidden on every release, and the
				// latch is armed again for the next press.
				dragBlue = false;
				bagBlue.GetComponent<Image> ().enabled = false;
				dragRed = false;
				bagRed.GetComponent<Image> ().enabled = false;
				firstTouch = true;
			}
		}

		Vector3 _mousePos = Input.mousePosition;
		_mousePos.z = 10f; // select distance = 10 units from the camera

		// Turns the pointer into a world point 10 units in front of the main camera; it is used as
		// the floating bag's local position.
		_mousePos = Camera.main.ScreenToWorldPoint (_mousePos);

		if (dragBlue) {
			bagBlue.GetComponent<RectTransform> ().localPosition = new Vector3 (_mousePos.x, _mousePos.y, _mousePos.z);
			// Size is the distance from (0, 0.7) divided by 2.5, clamped to 0.5 to 1. For example,
			// a distance of 1 gives 0.4, clamped to 0.5; 2 gives 0.8; 3 gives 1.2, clamped to 1.
			bagBlue.GetComponent<RectTransform> ().sizeDelta = new Vector2 (Mathf.Clamp (Vector2.Distance (bagBlue.GetComponent<RectTransform> ().position, new Vector2 (0, 0.7f)) / 2.5f, bagSizeSmall.x, bagSizeLarge.x), Mathf.Clamp (Vector2.Distance (bagBlue.GetComponent<RectTransform> ().position, new Vector2 (0, 0.7f)) / 2.5f, bagSizeSmall.y, bagSizeLarge.y));
		}
		if (dragRed) {
			bagRed.GetComponent<RectTransform> ().localPosition = new Vector3 (_mousePos.x, _mousePos.y, _mousePos.z);
			bagRed.GetComponent<RectTransform> ().sizeDelta = new Vector2 (Mathf.Clamp (Vector2.Distance (bagRed.GetComponent<RectTransform> ().position, new Vector2 (0, 0.7f)) / 2.5f, bagSizeSmall.x, bagSizeLarge.x), Mathf.Clamp (Vector2.Distance (bagRed.GetComponent<RectTransform> ().position, new Vector2 (0, 0.7f)) / 2.5f, bagSizeSmall.y, bagSizeLarge.y));
		}
	}

	/// <summary>
	/// Works out the round scores again from every object tagged "bagInPlay". The side comes from
	/// the grandparent's name and the points from the container's name: containing "3" adds 3 and
	/// containing "1" adds 1, while other containers count as bags but add no points.
	/// </summary>
	public void countBagsInPlay ()
	{
		int bagCountRed = 0;
		int bagCountBlue = 0;
		int bagCountRed3 = 0;
		int bagCountBlue3 = 0;
		int bagCountRed1 = 0;
		int bagCountBlue1 = 0;
		int bagValueRed = 0;
		int bagValueBlue = 0;

		GameObject[] bags = GameObject.FindGameObjectsWithTag ("bagInPlay");
		foreach (GameObject bag in bags) {
			if (bag.activeInHierarchy && bag.transform.parent.parent.name.Contains ("Red")) {
				bagCountRed++;

				// if grid is 3
				if (bag.transform.parent.name.Contains ("3")) {
					bagCountRed3++;	
					bagValueRed += 3;
				}
				// if grid is 1
				if (bag.transform.parent.name.Contains ("1")) {
					bagCountRed1++;
					bagValueRed += 1;
				}
			}

			if (bag.activeInHierarchy && bag.transform.parent.parent.name.Contains ("Blue")) {
				bagCountBlue++;

				// if grid is 3
				if (bag.transform.parent.name.Contains ("3")) {
					bagCountBlue3++;	
					bagValueBlue += 3;
				}
				// if grid is 1
				if (bag.transform.parent.name.Contains ("1")) {
					bagCountBlue1++;
					bagValueBlue += 1;
				}
			}
		}

		// Each red/blue pair of 1-point bags cancels 1 point, and each pair of 3-point bags
		// cancels 3, with at most four pairs of each. The total is taken off both sides. For
		// example, blue 3,3,1 (7) against red 3,1,1 (5) gives one 1-pair and one 3-pair, so 4 is
		// cancelled and the sides show +3 and +1.
		scoreCancelled = 0;
		// find simular bags and cancel them
		for (int i = 0; i < 4; i++) { // check for the max 4 possible cancellations
			if (bagCountRed1 > 0 && bagCountBlue1 > 0) {
				print("Cancelling one!");
				scoreCancelled = scoreCancelled + 1;
				bagCountRed1--;
				bagCountBlue1--;
			} else {
				break;
			}
		}
		for (int i = 0; i < 4; i++) { // check for the max 4 possible cancellations
			if (bagCountRed3 > 0 && bagCountBlue3 > 0) {
				print("Cancelling three!");
				scoreCancelled = scoreCancelled + 3;
				bagCountRed3--;
				bagCountBlue3--;
			} else {
				break;
			}		
		}

		print ("Total cancelled: " + scoreCancelled);

		if (bagValueBlue - scoreCancelled >= 0)
			scoreAddBlue.text = "+" + (bagValueBlue - scoreCancelled);
		
		if (bagValueRed - scoreCancelled >= 0)
			scoreAddRed.text= "+" + (bagValueRed - scoreCancelled);

		// Projected totals if the round were accepted now.
		int _blueScoreTemp = int.Parse (scoreBlue.text) + int.Parse (scoreAddBlue.text);
		int _redScoreTemp = int.Parse (scoreRed.text) + int.Parse (scoreAddRed.text);

		// Accept is enabled when all eight bags are on the field, or when one side has all four
		// bags down and a projected total above 20. For example, blue at 18 with +3 and four bags
		// down gives 21, so accept is enabled.
		if ((bagCountBlue + bagCountRed == 8) || ((bagCountRed == 4 && _redScoreTemp > 20) || (bagCountBlue == 4 && _blueScoreTemp > 20))) {
			StartCoroutine (animateAcceptButton (true));
		} else {
			StartCoroutine (animateAcceptButton (false));
		}
	}

	/// <summary>
	/// true makes the button clickable and cross-fades to "acceptFlow". false rewinds, samples the
	/// first frame, waits one frame, then stops the animation and disables the button.
	/// </summary>
	public IEnumerator animateAcceptButton (bool allBagsInPlay)
	{
		if (allBagsInPlay) {
			acceptButton.GetComponent<Button> ().interactable = true; // allow user to input bags
			acceptButton.GetComponent<Animation> ().CrossFade ("acceptFlow");
		} else {
			acceptButton.GetComponent<Animation> ().Rewind ();
			acceptButton.GetComponent<Animation> ().Sample ();
			yield return null;
			acceptButton.GetComponent<Animation> ().Stop ();
			acceptButton.GetComponent<Button> ().interactable = false; // disallow user to input more bags
		}
	}

	/// <summary>
	/// Adds each round text into its total and sets the round texts back to "+0". resetBags runs
	/// before victoryConditions, so a win hides the bags that resetBags just restored, and the save
	/// comes last so it records gameEnded.
	/// </summary>
	public void clickedAcceptRound ()
	{
		int blueScore = int.Parse (scoreBlue.text);
		scoreBlue.text = (blueScore + int.Parse (scoreAddBlue.text)).ToString ();
		scoreAddBlue.text = "+0";

		int redScore = int.Parse (scoreRed.text);
		scoreRed.text = (redScore + int.Parse (scoreAddRed.text)).ToString ();
		scoreAddRed.text = "+0";

		resetBags ();
		victoryConditions ();

		saveGame ();

	}

	void victoryConditions ()
	{
		// A side wins only above 20 points. Both checks run, so both sides can pass in the same
		// round.
		if (int.Parse (scoreBlue.text) > 20) {
			print ("Blue Wins!");
			gameEnded = true;
		}
		if (int.Parse (scoreRed.text) > 20) {
			print ("Red Wins!");
			gameEnded = true;
		}

		// After a win every bag on both boards is hidden, including the off-field ones.
		if (gameEnded) {
			foreach (Transform containerTransform in  GameObject.Find("bagsBlue").transform) {
				foreach (Transform bagTransform in containerTransform) {
					bagTransform.gameObject.SetActive (false);
				}
			}
			foreach (Transform containerTransform in  GameObject.Find("bagsRed").transform) {
				foreach (Transform bagTransform in containerTransform) {
					bagTransform.gameObject.SetActive (false);
				}
			}
		}
	}
}
