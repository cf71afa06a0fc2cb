/*
 * Shows a live webcam feed in a UI image and turns one frame into a player photo. showCamera
 * starts the camera after a short delay. TakePhoto then saves the frame as a PNG named by a new
 * GUID under currentPlayers, adds a thumbnail to the content list, and passes the photo to the
 * team canvas organizer, which closes the photo view shortly after. Escape stops the camera and
 * closes the view at any time. Start shows a saved picture, or the default image if there is none.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections;

public class WebCamPhotoCamera : MonoBehaviour {
	public teamCanvasOrganizer m_teamCanvasOrganizer;
	private WebCamTexture webCamTexture;
 
	public RawImage trgImage;
	public Texture defaultPlayerImage;
	public GameObject takePhotoButton;
	public GameObject m_content;
	public GameObject m_playerPicPrefab;
 
	public string playerName;

	void Start () {
		m_teamCanvasOrganizer = FindObjectOfType(typeof(teamCanvasOrganizer)) as teamCanvasOrganizer;
  		// The default device is opened here but not started; Play only runs in waitBeforeCamera.
  		webCamTexture = new WebCamTexture();
		trgImage.texture = loadFile();
	}
 
	public bool isPlaying() {
		return webCamTexture.isPlaying;
	}
 
	public void showCamera(RawImage aR) {
		trgImage = aR;
		StartCoroutine(waitBeforeCamera());
	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			AbortPhoto();
		}
	}
 
	public void TakePhoto () {
		playerName = System.Guid.NewGuid().ToString();
		// The photo has the webcam's current width and height, and Apply uploads the copied pixels
		// before the PNG is encoded.
		Texture2D photo = new Texture2D(webCamTexture.width, webCamTexture.height, TextureFormat.RGBA32, false);
		photo.SetPixels(webCamTexture.GetPixels());
		photo.Apply();
		//Encode to a PNG
		byte[] bytes = photo.EncodeToPNG();
		//Write out the PNG.
		File.WriteAllBytes(Application.persistentDataPath+"/currentPlayers/"+playerName+".png", bytes);
		print (">>>> writing file: "+Application.persistentDataPath+"/currentPlayers/"+playerName+".png");
		trgImage.texture = photo;
		webCamTexture.Stop();
		takePhotoButton.SetActive(false);

		Rect rec = new Rect(0, 0, photo.width, photo.height);
		// The thumbnail goes first in the list, and its scale is set back to 1 after reparenting.
		GameObject playerPic = Instantiate(m_playerPicPrefab, new Vector3(0, 0, 1), Quaternion.identity) as GameObject;
		playerPic.SetActive(true);
		playerPic.transform.SetParent(m_content.transform);
		playerPic.transform.SetAsFirstSibling();
		playerPic.transform.localScale = new Vector3(1,1,1);
		// This sprite is centred at 100 pixels per unit, while the one passed to the organizer
		// below is pivoted at the bottom-left.
		playerPic.transform.GetChild(0).GetComponent<Image>().sprite = Sprite.Create(photo,rec,new Vector2(0.5f,0.5f),100);
		playerPic.name = playerName;

		Sprite playerPhoto = Sprite.Create(photo, rec, new Vector2(0,0));
		// When the edited team has no target picture, the GUID is added to the team found by the
		// team object's name, and that team is passed back to the manager.
		if (m_teamCanvasOrganizer.teamToEdit.GetComponent<teamHandler>().targetPic == null)
		{
			bbteam tempTeam = (bbteam)bbTeamManager.instance.getTeamByGuid(m_teamCanvasOrganizer.teamToEdit.gameObject.name);
			tempTeam.addPlayer(playerName);
			bbTeamManager.instance.addTeam(tempTeam);
		}
		m_teamCanvasOrganizer.selectedPhoto(playerPhoto, playerName);

		StartCoroutine("waitForCamera");
	}

	private void AbortPhoto() {
		webCamTexture.Stop();
		takePhotoButton.SetActive(false);
		m_teamCanvasOrganizer.closePhotoStuff();
	}

	private IEnumerator waitBeforeCamera() {
		yield return new WaitForSeconds(0.1f);
		webCamTexture.Play();
		trgImage.texture = webCamTexture;
		takePhotoButton.SetActive(true);
	}
	private IEnumerator waitForCamera() {
		yield return new WaitForSeconds(0.11f);
		m_teamCanvasOrganizer.closePhotoStuff();
	}
	/// <summary>
	/// The path is fixed; if that file is absent, defaultPlayerImage is returned.
	/// </summary>
	private Texture loadFile() {
		string fileName = Application.persistentDataPath+"/"+"beanbagPic.png";
		Texture textureToLoad = null;
		if (File.Exists(fileName)) {
				byte[] fileData = File.ReadAllBytes(fileName);
				// The 1x1 size is only a placeholder; LoadImage resizes the texture to the decoded
				// image.
				Texture2D tex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
				tex.LoadImage(fileData);
				textureToLoad = tex;
		} else {
			textureToLoad = defaultPlayerImage;
		};
		return textureToLoad;
	}	
}
