/*
 * Handles taps and long presses on one player picture. A tap adds the player to the team being
 * edited and saves it through bbTeamManager when that team has no target picture. It then hands
 * the sprite to teamCanvasOrganizer and closes the picker. A long press shrinks the picture, then
 * moves its PNG into deletedPlayers and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class playerPicHandler : MonoBehaviour
{
public string name;
public teamCanvasOrganizer m_teamCanvasOrganizer;

    void Start()
    {
	m_teamCanvasOrganizer = FindObjectOfType(typeof(teamCanvasOrganizer)) as teamCanvasOrganizer;
    }

    public void onSelect()
    {
	// add player to team (data)
	if (m_teamCanvasOrganizer.teamToEdit.GetComponent<teamHandler>().targetPic == null)
	{
	// Team rows are named by GUID, so the row name looks up the stored team.
	bbteam selectedTeam = (bbteam)bbTeamManager.instance.getTeamByGuid (m_teamCanvasOrganizer.teamToEdit.gameObject.name);
	selectedTeam.addPlayer (name);
	bbTeamManager.instance.addTeam(selectedTeam);
	}
	
	m_teamCanvasOrganizer.selectedPhoto(gameObject.transform.GetChild(0).GetComponent<Image>().sprite, name);
	m_teamCanvasOrganizer.closePhotoStuff();
    }

    public void longPressDELETE()
    {
    iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(0.0f,0.0f, 0.0f), "time", 0.6f, "easetype", "easeInOutQuad", "islocal", true, "oncomplete", "setDeleted", "oncompletetarget", gameObject));
    }

    void setDeleted()
    {
    // move player picture to the deleted players
    File.Move((Application.persistentDataPath + "/currentPlayers/" + name + ".png"), (Application.persistentDataPath + "/deletedPlayers/" + name + ".png"));
    Destroy(this.gameObject);
    }
}
