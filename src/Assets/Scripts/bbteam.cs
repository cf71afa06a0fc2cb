/*
 * Serializable team record holding a name, score, GUID and list of player names; bbTeamManager
 * stores lists of these with BinaryFormatter.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

[Serializable()]
public class bbteam
{	
	public string teamName;
	public int teamScore;
	public string GUID;
	public List<string> m_playerImages;
	
	public bbteam()
	{
		teamName = string.Empty;
		teamScore = 0;
		GUID = string.Empty;
		m_playerImages = new List<string>();
	}

	public bbteam(object b)
	{
		bbteam copyMe = (bbteam) b;
		teamName = copyMe.teamName;
		teamScore = copyMe.teamScore;
		GUID = copyMe.GUID;
		// Copies the player list, so changes to the copy's players leave the source team
		// unchanged.
		m_playerImages = new List<string>(copyMe.getPlayers());
	}

	public void addPlayer(string aPlayer)
	{
		m_playerImages.Add(aPlayer);
	}
	
	public void removePlayer(string aPlayer)
	{
		// Removes only the first matching name; a name that isn't present changes nothing.
		m_playerImages.Remove(aPlayer);
	}
	
	public List<string> getPlayers()
	{
		return m_playerImages;
	}

	public void shuffleTeamOrder()
	{
		m_playerImages.Shuffle();
	}



}
