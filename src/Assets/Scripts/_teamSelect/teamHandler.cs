/*
 * Runs one team panel on the team-select screen. There are up to four player-photo slots in
 * b_pic1234, an add button, and a remove-team button that shows only while the team has no
 * players. The panel's GameObject name is used as the team GUID when looking the team up in
 * bbTeamManager, and changes are saved back through addTeam. Removing a player plays a shrink
 * animation with input blocked, and the work finishes in doRemovePicFromTeam through iTween's
 * oncomplete callback. selectSide toggles the chosen side together with its glow and pop
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.Serialization.Formatters.Binary;

public class teamHandler : MonoBehaviour {

	public WebCamPhotoCamera m_webcam;
	public navigationHandler m_navHandler;
	public teamCanvasOrganizer m_teamCanvasOrganizer;
	public playerListHandler m_playerListHandler;
	public bbFileManager m_FM;
	public GameObject targetPic;
	public GameObject[] b_pic1234;
	public GameObject b_picAdd;
	public GameObject b_removeTeam;
	public string m_sideToPlayOn;
	public GameObject m_selectBlue;
	public GameObject m_selectRed;
	public bbteam m_bbteam;

	/// <summary>
	/// The loops below read b_pic1234 at indexes 0–3, so the array needs at least four slots.
	/// </summary>
	const int MAX_PLAYER_COUNT = 4;

	void Start () {
		m_webcam = FindObjectOfType(typeof(WebCamPhotoCamera)) as WebCamPhotoCamera;
		m_navHandler = FindObjectOfType(typeof(navigationHandler)) as navigationHandler;
		m_teamCanvasOrganizer = FindObjectOfType(typeof(teamCanvasOrganizer)) as teamCanvasOrganizer;
		// Passing true lets it find the handler even while it sits on an inactive child.
		m_playerListHandler = m_teamCanvasOrganizer.GetComponentInChildren<playerListHandler>(true);
		m_FM = FindObjectOfType(typeof(bbFileManager)) as bbFileManager;
	}

	public void startUp()
	{
		// startUp can run before Start has filled this field, so it looks up the file manager
		// itself.
		if(m_FM == null)
		{
			m_FM = FindObjectOfType(typeof(bbFileManager)) as bbFileManager;
		}

		var players = m_bbteam.getPlayers();
		int pCount = players.Count;

		for (int i = 0; i < pCount; i++) 
		{
			// Slot i shows player i, and only inactive slots are filled, so calling this again
			// won't overwrite slots already shown. For example, three players fill slots 0–2 and
			// the add button stays visible.
			if(!b_pic1234[i].activeInHierarchy)
			{
				string currentName = players[i];

				b_pic1234[i].transform.GetChild(0).GetComponent<Image>().sprite = m_FM.getImageForPlayer(currentName);
				b_pic1234[i].name = currentName;
				b_pic1234[i].SetActive(true);
				b_removeTeam.SetActive(false);
			}
		}

		// The add button is hidden only when the team has exactly four players.
		if(pCount == MAX_PLAYER_COUNT)
		{
			b_picAdd.SetActive(false);
		}
	}

	public void removePicFromTeam(GameObject pic)
	{
		targetPic = pic;
		// Disabled so the slot can't be clicked again while its animation runs.
		pic.GetComponent<Button>().interactable = false;


		// Input stays blocked until doRemovePicFromTeam turns it back on.
		GameObject.Find("EventSystem").GetComponent<inputLimiter>().toggleInput(false);
		// Shrinks the slot to zero over 0.6 s and then calls doRemovePicFromTeam on this panel's
		// GameObject.
		iTween.ScaleTo(pic,iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time",  0.6f, "easetype", "easeInOutQuad",
		                               "islocal",true, "oncomplete", "doRemovePicFromTeam", "oncompletetarget", gameObject));
	}

	void doRemovePicFromTeam()
	{
		GameObject.Find("EventSystem").GetComponent<inputLimiter>().toggleInput(true);
		
		targetPic.GetComponent<Button>().interactable = true;
		targetPic.SetActive(false);
		// Puts the scale back to 1 so addPlayerPic can reuse the slot.
		targetPic.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
		b_picAdd.SetActive(true);

		int cnt = 0;
		for(int i=0;i<MAX_PLAYER_COUNT;i++)
		{
			if(b_pic1234[i].activeInHierarchy)
			{
				cnt++;
			}
		}
		
		// The removed slot is already inactive here, so a count of zero means the team is empty
		// and the remove-team button shows.
		if(cnt == 0)
		{
			b_removeTeam.SetActive(true);
		}

		// 1. get my team
		bbteam tmpTeam = (bbteam)bbTeamManager.instance.getTeamByGuid(gameObject.name);
		
		// 2. remove player from team
		m_bbteam.removePlayer(targetPic.name);
		
		// 3. add team back to team manager
		bbTeamManager.instance.addTeam(tmpTeam);
		
		// This only applies while the panel has a side chosen. An empty team then disables Play
		// and shows the reminder.
		if(m_sideToPlayOn != string.Empty)
		{
			if(b_removeTeam.gameObject.activeInHierarchy)
			{
				// disable forward nav because there are no players on the team
				m_navHandler.m_buttonPlay.GetComponent<Button>().interactable = false;
				m_navHandler.m_buttonRemind.SetActive(true);
			}
		}
	}


	public void openPhotoOption(GameObject target)
	{
		// The "picAdd" button means a new player, and a null targetPic tells addPlayerPic to fill
		// the first empty slot.
		if(target.name != "picAdd")
		{
			targetPic = target;
		}
		else 
		{
			targetPic = null;
		}
		
		m_teamCanvasOrganizer.openPhotoOption(targetPic,gameObject);

		// The returned team isn't used; the call makes this panel's team the manager's current
		// team.
		bbTeamManager.instance.getTeamByGuid(gameObject.name);
	}

	public void addPlayerPic(Sprite selectedPhoto, string pName)
	{
		// A new player goes into the first inactive slot. If all four slots are active, nothing is
		// placed.
		if(targetPic == null)
		{
			for(int i = 0; i < MAX_PLAYER_COUNT; i++)
			{
				// find first empty man 1-4
				if(!b_pic1234[i].activeInHierarchy)
				{

					b_pic1234[i].SetActive(true);
					b_pic1234[i].transform.GetChild(0).GetComponent<Image>().sprite = selectedPhoto;
					b_pic1234[i].name = pName;
					break;
				}
			}
		}
		else
		{		
			// A replaced player has their old name removed and the new name added, so the new
			// player moves to the end of the stored list.
			targetPic.transform.GetChild(0).GetComponent<Image>().sprite = selectedPhoto;

			// 1. get my team
			bbteam tmpTeam = (bbteam)bbTeamManager.instance.getTeamByGuid(gameObject.name);
			
			// 2. remove player from team copy
			tmpTeam.removePlayer(targetPic.name);

			// 3. add player to team copy
			tmpTeam.addPlayer(pName);

			// 4. add team back to team manager
			bbTeamManager.instance.addTeam(tmpTeam);
			// The slot is renamed so that later removals look up the new player's name.
			targetPic.name = pName;
		}
		

		int cnt = 0;
		for(int i=0;i<MAX_PLAYER_COUNT;i++)
		{
			if(b_pic1234[i].activeInHierarchy)
			{
				cnt++;
			}
		}

		if(cnt == MAX_PLAYER_COUNT)
		{
			b_picAdd.SetActive(false);
		}

		b_removeTeam.SetActive(false);

		// Cleared so the next openPhotoOption starts with a clean target.
		targetPic = null;
	}


	public void selectSide(GameObject side)
	{
		// This works as a toggle. With no side set, the clicked side is stored; any later click
		// clears it. A name containing "Blue" lights the blue glow, and any other name lights the
		// red one.
		if(m_sideToPlayOn == string.Empty)
		{
			m_sideToPlayOn = side.name;
		
			m_teamCanvasOrganizer.sideSelect(side);
			
			if(side.name.Contains("Blue"))
			{
				transform.FindChild("glowBlue").GetComponent<Image>().enabled = true;
			}
			else
			{
				transform.FindChild("glowRed").GetComponent<Image>().enabled = true;
			}
			
			//# 2. animate (pop-in-out) object
			transform.FindChild(side.name).GetComponent<Animation>().Play ();
		}
		else
		{
			m_sideToPlayOn = string.Empty;
			
			m_teamCanvasOrganizer.sideReset(side);
			transform.FindChild("glowBlue").GetComponent<Image>().enabled = false;
			transform.FindChild("glowRed").GetComponent<Image>().enabled = false;
			
			//# 2. stop animation by rewinding to beginning and then stopping
			transform.FindChild (side.name).GetComponent<Animation>().Rewind ();
			// Rewind followed by Sample applies the first frame before Stop, so the object goes
			// back to its starting pose.
			transform.FindChild (side.name).GetComponent<Animation>().Sample();
			transform.FindChild (side.name).GetComponent<Animation>().Stop();
		}
 	}

	public void removeTeam()
	{
		//1. clear default playpref guid if this is trying to be removed
		string aGuidBlue = PlayerPrefs.GetString("game_teamGUIDBlue", "blueTim");
		// "blueTim" and "redTim" are the fallback values used when no pref is stored.
		string aGuidRed = PlayerPrefs.GetString("game_teamGUIDRed", "redTim");
		
		// If this team is the saved default for a side, that pref is reset to its fallback so it
		// no longer points at the deleted GUID.
		if(m_bbteam.GUID == aGuidBlue)
		{
			aGuidBlue = null;
			PlayerPrefs.SetString("game_teamGUIDBlue", "blueTim");
		}
		
		if(m_bbteam.GUID == aGuidRed)
		{
			aGuidRed = null;
			PlayerPrefs.SetString("game_teamGUIDRed", "redTim");
		}

		// The chosen side is released in the organizer before the panel is destroyed.
		if(m_sideToPlayOn != string.Empty)
		{
			m_teamCanvasOrganizer.sideReset(transform.FindChild(m_sideToPlayOn).gameObject);
		}

		//2. remove the team
		bbTeamManager.instance.deleteTeam(bbTeamManager.instance.getTeamByGuid(m_bbteam.GUID));

		//3. close the panel
		Destroy(gameObject);
		
	}

}
