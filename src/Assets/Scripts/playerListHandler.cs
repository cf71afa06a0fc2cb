/*
 * Rebuilds a grid of player pictures each time the object is enabled and clears it when it is
 * disabled. One prefab is instantiated per image name that bbFileManager returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class playerListHandler : MonoBehaviour
{
public bbFileManager m_FM;
public GameObject playerPicPrefab;

    void OnEnable()
    {
	destroyPictures ();
	loadPictures();	
    }

    void OnDisable()
    {
	destroyPictures ();
    }

	void loadPictures ()
	{
	string[] filePaths = m_FM.getPlayerImageNames(); 
	print (filePaths.Length);

		// local pictures
		for (int c = 0; c < filePaths.Length; c++)
		{
		// Drops the last four characters, so "p1.png" becomes "p1". A name shorter than four
		// characters throws.
		string myFile = filePaths[c].Substring (0, filePaths[c].Length - 4);
		GameObject tempPic = Instantiate (playerPicPrefab, new Vector3(0f, 0f, 1f), Quaternion.identity) as GameObject;
		tempPic.transform.SetParent (this.transform);
		tempPic.SetActive (true);
		tempPic.GetComponent<RectTransform> ().localScale = new Vector3 (1f,1f,1f);
		tempPic.GetComponent<playerPicHandler>().name = myFile;
		tempPic.transform.GetChild (0).GetComponent<Image> ().sprite = m_FM.getImageForPlayer (myFile);
		tempPic.gameObject.name = myFile;
		}

	}

	void destroyPictures()
	{
	print ("destroying");
		foreach (Transform child in this.transform)
		{
		// Every child except one named playerPic is destroyed, so that child survives each
		// refresh.
		if (child.name != "playerPic") GameObject.Destroy (child.gameObject);
		}
	}

}
