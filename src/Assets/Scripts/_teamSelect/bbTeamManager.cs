/*
 * Keeps the teams in a list in memory and saves the whole list to a binary file under the app's
 * persistent data path with BinaryFormatter. addTeam, deleteTeam and updateCurrentTeam each
 * rewrite that file after they change the list. initialize has to run before the other calls,
 * because it creates the singleton, sets the file path and loads the list. getTeamByGuid also sets
 * the current index that getCurrentTeam and updateCurrentTeam read. Game history is a separate
 * MonoBehaviour with its own file and keeps games newest first; each bbgame holds both teams, a
 * start time and a duration.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

public class bbTeamManager : MonoBehaviour
{
	/// <summary>
	/// Set by Instance(); other scripts reach the manager through this field, so it stays null
	/// until Instance or initialize has run.
	/// </summary>
	public static bbTeamManager instance;
	private static GameObject container;
	private List<bbteam> m_teams;
	/// <summary>
	/// Set only by getTeamByGuid and starts at 0, so the current team is the first one until a
	/// lookup finds a match.
	/// </summary>
	private int m_currentTeamIndex;
	
	private string m_fn;

	public void initialize()
	{
		Instance();
		
		m_fn = Application.persistentDataPath + "/bbteamdata.bin";
		restoreTeams();
	}
		
    public static bbTeamManager Instance()
    {
        // Unity's bool conversion treats a destroyed component as false, so a new container is
        // created both when none was ever made and after the old one was destroyed.
        if(!instance) 
        {
			container = new GameObject();
			container.name = "bbTeamManager";
			instance = container.AddComponent(typeof(bbTeamManager)) as bbTeamManager;
        }

        return instance;
    }

	private void restoreTeams()
	{
		// The list starts empty so that a missing file still leaves a usable list.
		// FileNotFoundException is an IOException, so it lands in the catch below.
		m_teams = new List<bbteam>();
		
		try
		{
			using (Stream stream = File.Open(m_fn, FileMode.Open))
			{
				var bformatter = new BinaryFormatter();
				m_teams = (List<bbteam>)bformatter.Deserialize(stream);

				Debug.Log ("RESTORING TEAMS beg");
				// DEBUG CODE
				foreach(var team in m_teams)
				{
					Debug.Log("Restored team: " + team.teamName + " number of players: " + team.getPlayers().Count);
				}
				Debug.Log ("RESTORING TEAMS end");
				

			}
		}
		catch (IOException e)
		{
			Debug.Log("Failed to restore history " + e.Message);
		}
	}
	
	private void storeTeams()
	{
		try
		{
			// FileMode.Create truncates any existing file, so every save writes out the full list.
			using (Stream stream = File.Open(m_fn, FileMode.Create))
			{
				var bformatter = new BinaryFormatter();
				bformatter.Serialize(stream, m_teams);
			}
		}
		catch (IOException e)
		{
			Debug.Log("Failed to stream teams " + e.Message);
		}
	}
	
	// HELPERS
	private void deleteAllTeams()
	{
		if(File.Exists(m_fn))
		{
			File.Delete(m_fn);
		}

		m_teams.Clear();
	}

	public void addTeam(object aTeam)
	{
		bbteam tmpTeam = (bbteam)aTeam;

		// Teams are matched by GUID ignoring case, so "ABC" replaces a stored "abc" in its current
		// position. A team with no match is appended.
		int idx = m_teams.FindIndex(e => e.GUID.Equals(tmpTeam.GUID, StringComparison.OrdinalIgnoreCase));  // found the index

		if(idx != -1)
		{
			// replace the team
			m_teams[idx] = tmpTeam;
		}
		else
		{
			// add a team
			m_teams.Add(tmpTeam);
		}

		storeTeams();
	}
	
	public void deleteTeam(object aTeam)
	{
		// A null argument or a GUID that isn't in the list changes nothing and doesn't touch the
		// file.
		if(aTeam != null)
		{	
			bbteam tmpTeam = (bbteam)aTeam;
		
			int idx = m_teams.FindIndex(e => e.GUID.Equals(tmpTeam.GUID, StringComparison.OrdinalIgnoreCase));  // found the index
			
			if(idx!=-1)
			{
				m_teams.RemoveAt(idx);
				storeTeams();
			}
		} // end if != null
	}

	public void updateCurrentTeam(object aTeam)
	{
		// Overwrites the slot last chosen by getTeamByGuid, or slot 0. This throws if the list is
		// empty.
		m_teams[m_currentTeamIndex] = (bbteam)aTeam;
		storeTeams();
	}

	public object getCurrentTeam()
	{
		if(m_teams.Count == 0)
		{
			return null;
		}

		return m_teams[m_currentTeamIndex];
	}

	public object getTeamByGuid(string aGuid)
	{	
		bbteam tmpTeam = null;
		
		for(int i = 0; i < m_teams.Count; i++)
		{
			// This comparison is case-sensitive, unlike the one in addTeam. When nothing matches
			// it returns null and leaves the current index as it was.
			if(m_teams[i].GUID.Equals(aGuid))
			{
				tmpTeam = m_teams[i];
				m_currentTeamIndex = i;
				break;
			}
		}

		return tmpTeam;
	}

	public List<bbteam> getTeams()
	{
		// Returns the live list, so edits made through it reach the file only at the next save.
		return m_teams;
	}

	public bbteam createNewTeam()
	{
		bbteam tmpTeam = new bbteam();
		// Gets a fresh GUID and is saved at once through addTeam, so the file already holds the
		// empty team.
		tmpTeam.GUID = System.Guid.NewGuid().ToString();

		addTeam(tmpTeam);

		return tmpTeam;
	}

}


// HISTORY
[Serializable()]
public class bbgamehistory : MonoBehaviour 
{
	// public for now so that I can print them out
	[SerializeField]
	public List<bbgame> gameHistory;

	private string m_fn;
	
	void Awake()
	{
		m_fn = Application.persistentDataPath + "/bbhistorydata.bin";
		restoreHistory();
	}
	
	
	private void restoreHistory()
	{
		gameHistory = new List<bbgame>();
		
		try
		{
			using (Stream stream = File.Open(m_fn, FileMode.Open))
			{
				var bformatter = new BinaryFormatter();
				gameHistory = (List<bbgame>)bformatter.Deserialize(stream);
			}
		}
		catch (IOException e)
		{
			Debug.Log("Failed to restore history " + e.Message);
		}
	}

	private void storeHistory()
	{
		try
		{
			using (Stream stream = File.Open(m_fn, FileMode.Create))
			{
				var bformatter = new BinaryFormatter();
				bformatter.Serialize(stream, gameHistory);
			}
		}
		catch (IOException e)
		{
			Debug.Log("Failed to stream history " + e.Message);
		}
	}

	// HELPERS
	public void addGame(bbgame aGame)
	{
		// Index 0 is always the most recent game.
		gameHistory.Insert(0, aGame);
		storeHistory();
	}


	/// <summary>
	/// Deletes the file and clears the list; nothing is written again until the next addGame.
	/// </summary>
	public void clearBeanBagHistory()
	{
		if(File.Exists(m_fn))
		{
			File.Delete(m_fn);
		}

		gameHistory.Clear();
	}

}




[Serializable()]
public class bbgame
{
	public bbteam teamA;
	public bbteam teamB;
	
	public System.DateTime date;
	public TimeSpan duration;
	
	public System.Guid gameID;
	
	public bbgame(bbteam aTeamA, bbteam aTeamB)
	{
		teamA = aTeamA;
		teamB = aTeamB;
		gameID = default(System.Guid);
	}
	
	public void startGame()
	{
		date = DateTime.Now;
		
	}
	
	public void stopGame()
	{
		// Measured from the time set by startGame, so startGame has to be called first.
		duration = DateTime.Now - date;
	}
}
