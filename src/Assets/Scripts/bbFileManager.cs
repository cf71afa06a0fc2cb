/*
 * Stores player photos as PNGs in two folders under persistentDataPath, currentPlayers and
 * deletedPlayers, which Start creates if needed. Saved images are named by whole Unix seconds.
 * Marking a player deleted moves its file from one folder to the other. Lookup checks the current
 * folder first and then the deleted folder. The folder paths are set only in Start, so the other
 * methods depend on it having run.
 */
using System;
using UnityEngine;
using System.IO;

public class bbFileManager : MonoBehaviour {
	private string m_deletedPlayerImages;
	private string m_currentPlayerImages;

	void Start () {
		m_deletedPlayerImages = Application.persistentDataPath+"/deletedPlayers";
		m_currentPlayerImages = Application.persistentDataPath+"/currentPlayers";
		createFolders();
	}

	private string dateTimeToUnixTimestamp( DateTime dateTime ) {
		DateTime unixStart = new DateTime(1970, 1, 1,0,0,0,DateTimeKind.Utc);
		// The local time is converted to UTC first. For example, 00:01:40 UTC on 1970-01-01 gives
		// "100".
		return Convert.ToInt32((dateTime.ToUniversalTime() - unixStart).TotalSeconds).ToString();
	}

	private string getFileName(string aFn) {
		return m_currentPlayerImages+"/"+aFn+".png";
	}

	private void createFolders() {
		// Only IOException is caught and logged, so folder creation failing does not stop Start.
		try {
			if (!Directory.Exists(m_deletedPlayerImages))  
			{  
			    Directory.CreateDirectory(m_deletedPlayerImages);
			} 
			if (!Directory.Exists(m_currentPlayerImages))  
			{  
			    Directory.CreateDirectory(m_currentPlayerImages);
			}
		} catch (IOException e)
		{
		    Debug.Log(e.Message);
		}
	}

	public Sprite spriteFromFile(string aFn) {
		Texture2D tT = loadTextureFromFile(aFn);
		return Sprite.Create(tT,new Rect(0.0f, 0.0f, tT.width, tT.height),new Vector2(0, 0));
	}

	public Texture2D loadTextureFromFile(string aFn) {
		// aFn is a full path here, unlike the bare names that the other public methods take.
		Texture2D tT = new Texture2D(1, 1, TextureFormat.RGBA32, false);
		byte[] fileData = File.ReadAllBytes(aFn);
		tT.LoadImage(fileData);
		return tT;
	}

	private string[] getFileNames(string aPath,string aFilter) {
		var files = Directory.GetFiles(aPath, aFilter);
		for (var i = 0; i < files.Length; i++) {
			// Only the folder is removed, so the names keep their ".png" extension.
			files[i] = Path.GetFileName(files[i]);
  		}
  		return files;
	}

	public string saveImage(Texture2D aTexture) {
		string newFileName = dateTimeToUnixTimestamp(DateTime.Now);
		byte[] bytes = aTexture.EncodeToPNG();
		File.WriteAllBytes(getFileName(newFileName), bytes);
		// The returned bare name is the key that setPlayerImageAsDeleted and getImageForPlayer
		// expect.
		return newFileName;
	}

	public void setPlayerImageAsDeleted(string aPlayerName) {
		string to = m_deletedPlayerImages+"/"+aPlayerName+".png";
		string from = m_currentPlayerImages+"/"+aPlayerName+".png";
		// File.Move throws if the source is missing or the target already exists.
		File.Move(from, to);
	}

	public Sprite getImageForPlayer(string aPlayerName) {
		Sprite sP = null;
		if (File.Exists(m_currentPlayerImages+"/"+aPlayerName+".png")) {
			sP = spriteFromFile(m_currentPlayerImages+"/"+aPlayerName+".png");
		} else if (File.Exists(m_deletedPlayerImages+"/"+aPlayerName+".png")) 
		{
			sP = spriteFromFile(m_deletedPlayerImages+"/"+aPlayerName+".png");
		}
		// The result is null when the image is in neither folder.
		return sP;
	}
 
	public string[] getPlayerImageNames() {
		return getFileNames(m_currentPlayerImages, "*.png");
	}
}
