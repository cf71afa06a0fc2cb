using UnityEngine;
using UnityEngine.UI;


public class updateInputFieldText : MonoBehaviour {

	public void doneText()
	{
		saveTextToTeamID(transform.FindChild("Text").GetComponent<Text>().text);
		print ("done.");
	}

	/// <summary>
	/// Edits the team held by the parent teamHandler, then saves it. addTeam replaces the stored
	/// entry with the same GUID.
	/// </summary>
	public void saveTextToTeamID(string name)
	{
		// 1. get my team
		bbteam tmpTeam = transform.parent.GetComponent<teamHandler>().m_bbteam;

		// 2. set name
		tmpTeam.teamName = name;

		// 3. add team back to team manager
		bbTeamManager.instance.addTeam(tmpTeam);
	}

}
