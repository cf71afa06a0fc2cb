// Unity's part: builds in code (no scene file) the objects that the scripts look up or are handed,
// with their fields and buttons wired as the editor had them. Missing art is a blank placeholder.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Helpers make, name and wire single objects, and build lays out every screen with them; every
/// Image made here shares one blank sprite.
/// </summary>
public static class sceneBuilder
{
	/// <summary>
	/// One 1x1 texture is both the pixels behind that sprite and the webcam script's default player
	/// image.
	/// </summary>
	static readonly Texture2D m_blank = new Texture2D(1, 1, TextureFormat.RGBA32, false);
	static readonly Sprite m_blankSprite = Sprite.Create(m_blank, new Rect(0f, 0f, 1f, 1f), new Vector2(0f, 0f));

	/// <summary>
	/// The object is parented before its position is set, so x and y are offsets from the parent;
	/// in these stubs a world position is the sum of local positions up the chain.
	/// </summary>
	static GameObject make(string name, GameObject parent, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	/// <summary>
	/// Returns the object it was given, so a new object can be hidden inside the same expression
	/// that stores it.
	/// </summary>
	static GameObject inactive(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// The click calls the method named by the string on target, with argument when one is given,
	/// as a listener set in the editor would.
	/// </summary>
	static Button button(string name, GameObject parent, Object target, string method, object argument = null)
	{
		Button b = make(name, parent).AddComponent<Button>();
		b.onClick.AddPersistentListener(target, method, argument);
		return b;
	}

	static Text text(string name, GameObject parent, string value = "")
	{
		Text t = make(name, parent).AddComponent<Text>();
		t.text = value;
		return t;
	}

	static Image image(string name, GameObject parent)
	{
		Image i = make(name, parent).AddComponent<Image>();
		i.sprite = m_blankSprite;
		return i;
	}

	/// <summary>
	/// Ties the long-press event to a named method and optional argument, as the button helper does
	/// for clicks.
	/// </summary>
	static void longPress(GameObject go, Object target, string method, object argument = null)
	{
		go.AddComponent<longPressTrigger>().onLongPress.AddPersistentListener(target, method, argument);
	}

	/// <summary>
	/// If this runs before SceneManager.Load, no Awake runs yet; loading then wakes root objects in
	/// creation order, so the camera's scripts come first and the nav bar's last.
	/// </summary>
	public static void build()
	{
		GameObject cam = make("Main Camera", null);
		// Camera.main in these stubs looks for this tag, so without it Camera.main gives null.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<localizationManager>();

		GameObject eventSystem = make("EventSystem", null);
		eventSystem.AddComponent<EventSystem>();
		eventSystem.AddComponent<inputLimiter>();

		GameObject scripts = make("scripts", null);
		navigationHandler nav = scripts.AddComponent<navigationHandler>();
		scripts.AddComponent<locloader>();
		bbFileManager fm = scripts.AddComponent<bbFileManager>();
		WebCamPhotoCamera webcam = scripts.AddComponent<WebCamPhotoCamera>();
		localizedTextSetter texts = scripts.AddComponent<localizedTextSetter>();

		GameObject controller = make("controller", null);
		// The screens below sit at x 0, 10, 20 and -20 under this one controller, which the
		// navigation script is handed.
		nav.m_controller = controller;
		GameObject menu = make("menu", controller, 0f);
		GameObject team = make("team", controller, 10f);
		GameObject game = make("game", controller, 20f);
		make("history", controller, -20f).AddComponent<bbgamehistory>();

		// menu
		texts.continueText = text("Text", button("buttonContinue", menu, nav, "continueGame").gameObject);
		// The screen is named by a string argument; the same method serves the history button and
		// the nav bar's menu button with other names.
		texts.newGameText = text("Text", button("buttonNewGame", menu, nav, "moveController", "team").gameObject);
		texts.instructionsText = text("Text", button("buttonInstructions", menu, nav, "moveController", "info").gameObject);
		button("buttonHistory", menu, nav, "moveController", "history");
		// No argument is given, so the logo calls goURL with none.
		button("studioLogo", menu, nav, "goURL");

		// team screen
		teamCanvasOrganizer tco = team.AddComponent<teamCanvasOrganizer>();
		tco.m_teamListContent = make("teamList", team);
		// The add-team button is made inside the team list, so it counts among the list's
		// children.
		GameObject addTeam = make("addTeamButton", tco.m_teamListContent);
		tco.btn_addTeam = button("button", addTeam, tco, "addNewTeam");
		texts.AddTeamText = text("Text", addTeam);

		// The row template starts inactive, so name and tag lookups, which see only active objects
		// in these stubs, skip it; its tag and inactive state pass to each clone.
		GameObject prefab = inactive(make("teamPrefab", team));
		prefab.tag = "teamObj";
		teamHandler th = prefab.AddComponent<teamHandler>();
		th.m_sideToPlayOn = "";
		// Under these stubs' Instantiate each clone gets its own copy only if bbteam is marked
		// [Serializable]; otherwise all clones share this one.
		th.m_bbteam = new bbteam();
		GameObject field = make("InputField", prefab);
		InputField input = field.AddComponent<InputField>();
		input.textComponent = text("Text", field);
		// The end-edit event goes to a component on the field object itself, not to the row's
		// handler.
		input.onEndEdit.AddPersistentListener(field.AddComponent<updateInputFieldText>(), "doneText");
		GameObject picGrid = make("picGrid", prefab);
		th.b_pic1234 = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Each of the four hidden slots passes itself to both its click and its long press, so
			// one handler method serves all four.
			GameObject pic = inactive(make("pic" + (i + 1), picGrid));
			pic.AddComponent<Button>().onClick.AddPersistentListener(th, "openPhotoOption", pic);
			longPress(pic, th, "removePicFromTeam", pic);
			image("image", pic);
			th.b_pic1234[i] = pic;
		}
		th.b_picAdd = make("picAdd", picGrid);
		th.b_picAdd.AddComponent<Button>().onClick.AddPersistentListener(th, "openPhotoOption", th.b_picAdd);
		inactive(image("arrow", th.b_picAdd).gameObject).AddComponent<ParticleSystem>();
		// Both selectors pass themselves to selectSide; they are fetched back by name at once,
		// since FindChild looks only at direct children of the row.
		foreach (string side in new[] { "selectBlue", "selectRed" })
		{
			GameObject select = make(side, prefab);
			select.AddComponent<Button>().onClick.AddPersistentListener(th, "selectSide", select);
			select.AddComponent<Animation>();
		}
		th.m_selectBlue = prefab.transform.FindChild("selectBlue").gameObject;
		th.m_selectRed = prefab.transform.FindChild("selectRed").gameObject;
		// The glow objects stay active; only their Image components are switched off.
		image("glowBlue", prefab).enabled = false;
		image("glowRed", prefab).enabled = false;
		th.b_removeTeam = button("removeTeam", prefab, th, "removeTeam").gameObject;
		tco.m_teamPrefab = prefab;

		// photo options: camera and player list
		tco.photoOptionObj = inactive(make("photoOption", team));
		tco.btn_openPlayerList = button("btn_openPlayerList", tco.photoOptionObj, tco, "openPlayerList");
		RawImage cameraImage = make("cameraImage", tco.photoOptionObj).AddComponent<RawImage>();
		// The start-camera button's argument and the webcam script's target are the same RawImage.
		tco.btn_startCam = button("btn_startCam", tco.photoOptionObj, webcam, "showCamera", cameraImage);
		tco.btn_cancel = button("btn_cancel", tco.photoOptionObj, tco, "closePhotoStuff");
		webcam.trgImage = cameraImage;
		webcam.defaultPlayerImage = m_blank;
		webcam.takePhotoButton = inactive(button("takePhoto", tco.photoOptionObj, webcam, "TakePhoto").gameObject);
		// The hidden player list's content object, picture template and list handler are shared
		// below with the team organizer and the webcam script.
		tco.playerListSV = inactive(make("playerList", tco.photoOptionObj));
		GameObject content = make("content", tco.playerListSV);
		playerListHandler list = content.AddComponent<playerListHandler>();
		GameObject playerPic = inactive(make("playerPic", content));
		playerPicHandler pph = playerPic.AddComponent<playerPicHandler>();
		// Setting name on a component renames its GameObject, so the template is named empty from
		// here on, not playerPic.
		pph.name = "";
		playerPic.AddComponent<Button>().onClick.AddPersistentListener(pph, "onSelect");
		longPress(playerPic, pph, "longPressDELETE");
		image("image", playerPic);
		list.m_FM = fm;
		list.playerPicPrefab = playerPic;
		tco.m_playerListHandlerObj = content;
		webcam.m_content = content;
		webcam.m_playerPicPrefab = playerPic;
		// This cancel button lies under the team screen, outside the photo options panel.
		tco.cancelPhotoOptionButton = inactive(button("cancelPhotoOption", team, tco, "closePhotoStuff").gameObject);

		// game screen
		gameHandler gh = game.AddComponent<gameHandler>();
		gh.scoreBlue = text("scoreBlue", game, "0");
		gh.scoreAddBlue = text("scoreAddBlue", game, "+0");
		gh.scoreRed = text("scoreRed", game, "0");
		gh.scoreAddRed = text("scoreAddRed", game, "+0");
		// Row g sits at y = 2g - 3, so gridNull, grid0, grid1 and grid3 lie at -3, -1, 1 and 3.
		string[] grids = { "gridNull", "grid0", "grid1", "grid3" };
		foreach (string color in new[] { "Blue", "Red" })
		{
			// Blue bags sit at x -2 from the game screen's centre, red ones at x 2.
			GameObject bags = make("bags" + color, game, color == "Blue" ? -2f : 2f);
			for (int g = 0; g < grids.Length; g++)
			{
				GameObject grid = make(grids[g], bags, 0f, 2f * g - 3f);
				// The raycast in these stubs tests this 1x1 box around the row's summed position;
				// blue grid1 is hit at (-2, 1) relative to the game screen.
				grid.AddComponent<BoxCollider>();
				for (int b = 1; b <= 4; b++)
				{
					GameObject bag = image("bag" + b, grid).gameObject;
					// Only gridNull's four bags stay visible and untagged; the other three rows'
					// bags are tagged bagInPlay and hidden, 12 per side, and a tag search finds
					// them only once shown.
					if (g > 0)
					{
						bag.tag = "bagInPlay";
						bag.SetActive(false);
					}
				}
			}
			// Each team display sits further out, at x -4 or 4, with a name text and four picture
			// images.
			GameObject teamOnBoard = make("team" + color, game, color == "Blue" ? -4f : 4f);
			text("teamNameText", teamOnBoard);
			GameObject pics = make("picGrid", teamOnBoard);
			for (int i = 0; i < 4; i++) image("image", make("pic" + (i + 1), pics));
			if (color == "Blue") gh.m_teamBlue = teamOnBoard;
			else gh.m_teamRed = teamOnBoard;
		}
		// These loose bags stay active with their images switched off.
		gh.bagBlue = image("bagBlue", game).gameObject;
		gh.bagRed = image("bagRed", game).gameObject;
		gh.bagBlue.GetComponent<Image>().enabled = false;
		gh.bagRed.GetComponent<Image>().enabled = false;

		// nav bar, outside the controller
		GameObject bar = make("navBar", null, 0f, -5f);
		nav.m_buttonMenu = inactive(button("buttonMenu", bar, nav, "moveController", "menu").gameObject);
		nav.m_buttonBack = inactive(button("buttonBack", bar, nav, "goBack").gameObject);
		nav.m_buttonPlay = inactive(button("buttonPlay", bar, nav, "newGame").gameObject);
		nav.m_buttonRemind = inactive(button("buttonRemind", bar, nav, "remindPlayers").gameObject);
		nav.m_buttonAccept = inactive(make("buttonAccept", bar));
		// The accept button's parent goes to the navigation script and this child to the game
		// script; its Button starts non-interactable, while its BoxCollider lets a raycast hit it
		// once the parent is shown.
		GameObject accept = make("accept", nav.m_buttonAccept);
		accept.AddComponent<Button>().interactable = false;
		accept.AddComponent<Animation>();
		accept.AddComponent<BoxCollider>();
		gh.acceptButton = accept;
	}
}
