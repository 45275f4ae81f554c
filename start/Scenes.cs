// The host's part: builds the game's scenes as the engine would load them (objects, components,
// inspector values, references), with blank placeholder textures and audio clips.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each scene is built in code, one GameObject and component at a time, through the small helpers
/// below. In the game scene the menus are wired to each other only after all of them exist, so a
/// menu can point to one made after it.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The positions match Build: 0 builds Obb, 1 builds Loading, and 2 builds Game.
	/// </summary>
	public static readonly string[] Names = { "obb", "splashscreen", "game" };
	/// <summary>
	/// Game turns each entry into one clip for SFXManager.clips, in this order, so the clip array
	/// lines up with this list index for index.
	/// </summary>
	public static readonly string[] Sounds = { "Rotate", "Confirm", "Cancel", "NavigateUp", "NavigateDown", "Pause", "End", "Bounce", "BallT", "GoldMedal", "SilverMedal", "BronsMedal" };

	/// <summary>
	/// Any index other than 0 or 1, including a negative one or one past the end of Names, builds
	/// the game scene.
	/// </summary>
	public static void Build(int index)
	{
		if (index == 0) Obb();
		else if (index == 1) Loading();
		else Game();
	}

	/// <summary>
	/// Passing active as false makes the object inactive, and so is anything parented under it
	/// later, until it is activated.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		g.SetActive(active);
		return g;
	}
	/// <summary>
	/// The component is returned so calls can nest. In the ReleaseManager line, for example, the
	/// profile is added to the same object inside the manager's setter.
	/// </summary>
	static T Add<T>(GameObject g, Action<T> set = null) where T : Component
	{
		T c = g.AddComponent<T>();
		if (set != null) set(c);
		return c;
	}
	static Texture2D Tex(string name) { return new Texture2D(1, 1) { name = name }; }
	/// <summary>
	/// The sample count is seconds times 44100, truncated. The default of 1 second gives 44100 mono
	/// samples, and 120 seconds gives 5292000.
	/// </summary>
	static AudioClip Clip(string name, float seconds = 1) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }
	/// <summary>
	/// A LocalizeWidget is added only for a key other than Key.none, so a label without a key keeps
	/// its literal text.
	/// </summary>
	static UILabel Label(string name, Transform parent, string text = "", Key key = Key.none)
	{
		GameObject g = Obj(name, parent);
		UILabel label = Add<UILabel>(g, l => l.text = text);
		if (key != Key.none) Add<LocalizeWidget>(g, w => w.stringKey = key);
		return label;
	}
	static UISprite Sprite(string name, Transform parent, string sprite) { return Add<UISprite>(Obj(name, parent), s => s.spriteName = sprite); }
	/// <summary>
	/// The sprite and label are children named Background and Label. The UIButton sits on the
	/// parent object, which is the one that gets tapped.
	/// </summary>
	static UIButton Button(string name, Transform parent, string sprite, string text = null, Key key = Key.none)
	{
		GameObject g = Obj(name, parent);
		Sprite("Background", g.transform, sprite);
		if (text != null) Label("Label", g.transform, text, key);
		return Add<UIButton>(g);
	}
	/// <summary>
	/// Menus start inactive unless active is passed as true. Each menu gets its own GamepadInput on
	/// the same object.
	/// </summary>
	static T Menu<T>(string name, Transform parent, bool active = false) where T : Component
	{
		GameObject g = Obj(name, parent, active);
		T menu = Add<T>(g);
		Add<GamepadInput>(g);
		return menu;
	}
	/// <summary>
	/// Fills the wheel fields of the menu: an outer ring, a main button with a sprite and a label,
	/// and an item template that stays inactive. The template's children are made in the order
	/// Background, Image, Label.
	/// </summary>
	static void Wheel(RotatingMenu menu, string item)
	{
		Transform t = menu.transform;
		menu.outerWheel = Sprite("wheel outer", t, "outerring").transform;
		GameObject main = Obj("Main Button", t);
		Add<UIButton>(main);
		Sprite("Button", main.transform, "halfcircle");
		Label("Label", main.transform);
		menu.mainButton = main;
		GameObject template = Obj(item, t, false);
		Sprite("Background", template.transform, "optional_graphic");
		Sprite("Image", template.transform, "");
		Label("Label", template.transform);
		menu.itemTemplate = template;
	}
	/// <summary>
	/// One label is made per name, in order, so callers index the result by each name's position.
	/// The names and the index assignments must stay matched.
	/// </summary>
	static UILabel[] Labels(Transform parent, params string[] names) { return names.Select(n => Label(n, parent)).ToArray(); }

	static void Obb()
	{
		Add<Camera>(Obj("Main Camera"));
		GameObject g = Obj("Downloader");
		Add<DownloadObbExample>(g, d => { d.buttonIMG = Tex("download_button"); d.skin = new GUISkin(); });
		Add<QuitScript>(g);
	}

	static void Loading()
	{
		Add<Camera>(Obj("Loading Camera"));
		GameObject g = Obj("Loading");
		Add<LoadingBar>(g, b => b.iconObject = Sprite("Icon", g.transform, "loading_icon").gameObject);
		Add<QuitScript>(g);
	}

	/// <summary>
	/// The order is managers first, then every menu, then the menu fields, then the content. The
	/// fields come after all menus exist because the references run in cycles, such as title to
	/// main and main back to title.
	/// </summary>
	static void Game()
	{
		Add<ControllerType>(Obj("ControllerType"));
		Add<KeyParser>(Obj("KeyParser"));
		Camera background = Add<Camera>(Obj("Background Camera"));
		GameObject managers = Obj("Managers");
		Transform m = managers.transform;
		LevelManager levels = Add<LevelManager>(Obj("LevelManager", m));
		GameObject release = Obj("ReleaseManager", m);
		Add<ReleaseManager>(release, r => r.currentProfile = Add<ReleaseProfile>(release, p => p.description = "full game"));
		Add<GameStore>(Obj("GameStore", m));
		Add<MusicManager>(Obj("MusicManager", m), music =>
		{
			music.titleTrack = Clip("SM_Title_theme", 120);
			music.tracks = new[] { Clip("SM_Level_theme_1", 90), Clip("SM_Level_theme_2", 90) };
		});
		// The result has one clip per entry of Sounds, in the same order.
		Add<SFXManager>(Obj("SFXManager", m), sfx => sfx.clips = Sounds.Select(s => Clip(s)).ToArray());
		Add<LevelTimer>(Obj("LevelTimer", m));
		Add<iO.InputManager>(Obj("InputManager", m));
		Add<AchievementManager>(Obj("AchievementManager", m));
		Add<FramesPerSecondManager>(Obj("FramesPerSecondManager", m), f => { f.debugFPS = true; f.debugTextColor = Color.white; });
		Add<ControllerDebug>(Obj("ControllerDebug", m));
		Add<ScoregroundPlugin>(Obj("ScoregroundPlugin", m), s => { s.apiKey = "scoreground-stand-in-key"; s.isTime = true; });

		Transform ui = Obj("UI Root").transform;
		// Only the title menu starts active; every other menu stays inactive until code activates
		// it.
		TitleMenu title = Menu<TitleMenu>("Title Menu", ui, true);
		Label("Press To Start", title.transform, "Press To Start", Key.PressToStart);
		MainMenu main = Menu<MainMenu>("Main Menu", ui);
		Wheel(main, "Main Item");
		LevelPackMenu packs = Menu<LevelPackMenu>("Level Pack Menu", ui);
		LevelGroupMenu groups = Menu<LevelGroupMenu>("Level Group Menu", ui);
		Wheel(groups, "Pack Item");
		LevelSelectMenu select = Menu<LevelSelectMenu>("Level Select Menu", ui);
		InfoMenu info = Menu<InfoMenu>("Info Menu", ui);
		SplashMenu splash = Menu<SplashMenu>("Splash Menu", ui);
		ControlsSelectionMenu controls = Menu<ControlsSelectionMenu>("Controls Menu", ui);
		InGameButtons buttons = Menu<InGameButtons>("In Game Buttons", ui);
		InGamePauzedMenu pause = Menu<InGamePauzedMenu>("Pause Menu", ui);
		Wheel(pause, "Pause Item");
		InGameCompletedMenu done = Menu<InGameCompletedMenu>("Completed Menu", ui);
		Wheel(done, "Completed Item");

		title.mainMenu = main;
		main.controlsMenu = controls; main.levelGroupMenu = groups; main.levelPackMenu = packs; main.infoMenu = info;
		// menuTrack gets its own new 120-second clip. It has the same name as music.titleTrack but
		// is a different object.
		main.splashMenu = splash; main.titleMenu = title; main.menuTrack = Clip("SM_Title_theme", 120); main.controlsSplash = Tex("controls_splash");

		Transform p = packs.transform;
		packs.mainMenu = main; packs.levelGroupMenu = groups; packs.levelSelectMenu = select;
		// The pack and group menu fields hold GameObjects, so .gameObject is stored here. The
		// level select menu below keeps the UIButton itself.
		packs.tutorialButton = Button("Tutorial", p, "optional_graphic", "Tutorial", Key.Tutorial).gameObject;
		packs.group1Button = Button("Levels", p, "optional_graphic", "Levels", Key.Levels).gameObject;
		// No key is passed, so this button's text stays "Impeccaball" and is not localized.
		packs.group2Button = Button("Impeccaball Packs", p, "optional_graphic", "Impeccaball").gameObject;
		packs.backButton = Button("Back", p, "back_button", "Back", Key.Back).gameObject;

		groups.mainMenu = main; groups.levelSelectMenu = select; groups.levelPackMenu = packs;
		groups.backButton = Button("Back", groups.transform, "back_button", "Back", Key.Back).gameObject;
		groups.titleLabel = Label("Title", groups.transform);
		groups.captionLabel = Label("Caption", groups.transform);

		Transform s = select.transform;
		select.backgroundCamera = background; select.levelPackMenu = packs; select.levelGroupMenu = groups;
		select.inGameButtons = buttons; select.splashMenu = splash;
		select.backButton = Button("Back", s, "back_button", "Back", Key.Back);
		select.levelSelectUpButton = Button("Up", s, "arrow_up");
		select.levelSelectDownButton = Button("Down", s, "arrow_down");
		select.itemOrigin = Obj("Origin", s).transform;
		// The level item is built at the scene root, not under this menu; it only reaches the menu
		// through this field.
		select.itemPrefab = LevelItem();

		info.mainMenu = main;
		info.backButton = Button("Back", info.transform, "back_button", "Back", Key.Back);
		GameObject panel = Obj("Panel", info.transform);
		info.dragPanel = Add<UIDraggablePanel>(panel);
		info.infoLabel = Label("Credits", panel.transform);
		// The credits are read from Resources/credits.txt under the application's base directory
		// when the scene is built. If the file or folder is missing, File.ReadAllText throws and
		// the rest of the game scene is not built.
		info.infoText = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "credits.txt"))) { name = "credits" };

		splash.image = Add<UITexture>(Obj("Splash Image", splash.transform));

		controls.backgroundCamera = background; controls.mainMenu = main;
		controls.backButton = Button("Back", controls.transform, "back_button", "Back", Key.Back).gameObject;
		controls.itemButton = Button("Scheme", controls.transform, "optional_graphic").gameObject;

		Transform b = buttons.transform;
		buttons.backgroundCamera = background; buttons.inGamePauzedMenu = pause; buttons.inGameCompletedMenu = done;
		buttons.pauzeButton = Button("Pause", b, "button");
		// The icon is a separate child under the button, not the button's own Background sprite.
		// The same holds for the restart icon.
		buttons.pauzeSprite = Add<UISlicedSprite>(Obj("Icon", buttons.pauzeButton.transform));
		buttons.restartButton = Button("Restart", b, "button");
		buttons.restartSprite = Add<UISlicedSprite>(Obj("Icon", buttons.restartButton.transform));
		// This is the same object as restartButton's, stored a second time as a GameObject.
		buttons.restartButtonObject = buttons.restartButton.gameObject;

		Transform t = pause.transform;
		pause.backgroundCamera = background; pause.splashMenu = splash; pause.inGameButtons = buttons; pause.levelSelectMenu = select;
		// This label is not stored in any field; it only shows its literal text.
		Label("Pauzed", t, "Pauzed");
		// The indices follow the names: 0 Number, 1 Title, 2 Caption, 3 Current Time, then the
		// gold, silver and bronze times at 4 to 6.
		UILabel[] l = Labels(t, "Number", "Title", "Caption", "Current Time", "Gold Time", "Silver Time", "Bronze Time");
		pause.numberLabel = l[0]; pause.titleLabel = l[1]; pause.captionLabel = l[2]; pause.currentTimeLabel = l[3];
		pause.goldTimeLabel = l[4]; pause.silverTimeLabel = l[5]; pause.bronzeTimeLabel = l[6];

		t = done.transform;
		done.backgroundCamera = background; done.inGameButtons = buttons; done.levelSelectMenu = select; done.splashMenu = splash;
		// Elapsed Time takes index 3 here, so Current Time and the three medal times each sit one
		// place later than in the pause menu.
		l = Labels(t, "Number", "Title", "Caption", "Elapsed Time", "Current Time", "Gold Time", "Silver Time", "Bronze Time");
		done.numberLabel = l[0]; done.titleLabel = l[1]; done.captionLabel = l[2]; done.elapsedTimeLabel = l[3];
		done.currentTimeLabel = l[4]; done.goldTimeLabel = l[5]; done.silverTimeLabel = l[6]; done.bronzeTimeLabel = l[7];
		done.awardSprite = Sprite("Medal", t, "");
		// The Scoreground button is put together by hand, with a sliced-sprite background, rather
		// than through Button. It is assigned to done only further down.
		GameObject scoreground = Obj("Scoreground", t);
		Add<UIButton>(scoreground);
		Add<UISlicedSprite>(Obj("Background", scoreground.transform), x => x.spriteName = "scoreground_button");

		levels.backgroundCamera = background; levels.splashMenu = splash; levels.inGameButtons = buttons;
		levels.FancyShader = new Material("Fancy line"); levels.noFancyShader = new Material("Line");
		done.scoregroundButton = scoreground;
		// Content runs last, after the LevelManager's scene references are set.
		Content(levels);
	}

	static LevelSelectMenuItem LevelItem()
	{
		GameObject g = Obj("Level Item");
		Transform t = g.transform;
		LevelSelectMenuItem item = Add<LevelSelectMenuItem>(g);
		item.outerWheel = Sprite("wheel outer", t, "outerring").transform;
		item.innerWheel = Sprite("wheel inner", t, "innerring").transform;
		item.backGroundButton = Button("Select", t, "optional_graphic");
		item.mainButton = Button("Play", t, "playbutton_active_graphic");
		UILabel[] l = Labels(t, "Number", "Title", "Caption");
		item.numberLabel = l[0]; item.titleLabel = l[1]; item.captionLabel = l[2];
		item.awardSprite = Sprite("Medal", t, "");
		// Engine.MakePrefab is called only after every child and field of the item is in place.
		Engine.MakePrefab(g);
		return item;
	}

	// Packs "demo", "fullgame" and "DLC" are unlocked by LevelManager.Start; "incrediball" is for sale.
	static void Content(LevelManager levels)
	{
		Transform root = Obj("Content").transform;
		// Level i of a collection is numbered i, named after the title plus i, and gets its goal
		// at x = 12 + 4·i. For example, level 3 of "Classic 2" ends at x = 24. A count of 0 gives
		// an empty collection.
		Func<string, string, int, Texture[], LevelCollection> collection = (name, title, count, splashes) =>
			Add<LevelCollection>(Obj(name, root), c =>
			{
				c.title = title;
				// When no splash array is given, startSplash becomes an empty array rather than
				// null.
				c.startSplash = splashes ?? new Texture[0];
				for (int i = 1; i <= count; i++)
					c.levels.Add(new LevelInfo { number = i.ToString(), name = title + " " + i, prefab = Level(title + " " + i, 12 + 4 * i) });
			});
		LevelCollection tutorial = collection("Tutorials", "Tutorial", 2, null);
		// This makes Classic 1 to Classic 6 with three levels each. Only Classic 1 is given splash
		// textures.
		LevelCollection[] classic = Enumerable.Range(1, 6).Select(i => collection("Classic " + i, "Classic " + i, 3, i == 1 ? new[] { Tex("splash_classic_1"), null, Tex("splash_classic_3") } : null)).ToArray();
		// Incrediball (dlc[2]) goes into the pack that is for sale. Only the first two collections
		// go into the "DLC" pack.
		LevelCollection[] dlc = new[] { "Impeccaball", "Impossiball", "Incrediball" }.Select(n => collection(n, n, 2, null)).ToArray();
		LevelCollection demo = collection("Demo", "Demo", 0, null);
		// The demo is created with a count of 0, and its two levels are added by hand. Only
		// Obstacle Course has leaderboards and medal limits, at 2.5, 3.5 and 4.5.
		demo.levels.Add(new LevelInfo { number = "1", name = "First Roll", prefab = Level("First Roll", 10) });
		demo.levels.Add(new LevelInfo { number = "2", name = "Obstacle Course", prefab = Level("Obstacle Course", 20), hasLeaderboards = true, timeLimitGold = 2.5f, timeLimitSilver = 3.5f, timeLimitBronze = 4.5f });
		Func<string, LevelCollection[], ContentPack> pack = (name, collections) =>
			Add<ContentPack>(Obj(name, root), c => { c.title = name; c.levelcollections = collections.ToList(); });
		ContentPack demoPack = pack("demo", new[] { demo });
		ContentPack forSale = pack("incrediball", new[] { dlc[2] });
		forSale.hideOnUnlock = demoPack;
		forSale.achievementId = "achievement_incrediball";
		// defaultLocked is not public, so it is set through reflection. If the field is renamed,
		// GetField returns null and the SetValue call throws a NullReferenceException.
		typeof(ContentPack).GetField("defaultLocked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(forSale, true);
		// The content order is fullgame, DLC, incrediball, demo. The fullgame pack holds the
		// tutorial collection followed by the six classic ones, seven collections in all.
		levels.content = new[] { pack("fullgame", new[] { tutorial }.Concat(classic).ToArray()), pack("DLC", dlc.Take(2).ToArray()), forSale, demoPack }.ToList();
		// The practice level takes the practice branch of Level: it gets no booster, pit or goal,
		// and its endX of 1000 only places the preview camera.
		levels.testControlsLevel = Level("Controls Practice", 1000, true);
	}

	// A level: the ball on a floor line, a booster, a wall line, a pit that pushes the ball out of
	// the level to the left, the goal at endX, the following main camera and the preview camera;
	// tutorial levels show a translated 3D text.
	static GameObject Level(string name, float endX, bool practice = false)
	{
		GameObject root = Obj(name);
		Transform r = root.transform;
		GameObject ball = Obj("Player", r);
		ball.tag = "Player";
		Add<SphereCollider>(ball);
		// With NegativeInfinity the practice ball never drops below its death height. Other levels
		// use -20.
		Player player = Add<Player>(ball, x => x.deathHeight = practice ? float.NegativeInfinity : -20);
		Add<PlayerCollisionHandler>(ball);
		ParticleSystem trail = Add<ParticleSystem>(Obj("Trail", ball.transform));
		Add<PlayerParticleTrails>(ball, x => x.particleSystems = new[] { trail });
		ParticleSystem tricycleTrail = Add<ParticleSystem>(Obj("Tricycle Trail", ball.transform));
		Add<TricycleParticleTrails>(ball, x => x.particleSystems = new[] { tricycleTrail });
		Add<PlayerSpinner>(ball, x => x.spinner = Obj("Spinner", ball.transform));
		GameObject blend = Obj("Ball Blend", ball.transform);
		Add<MeshRenderer>(blend);
		Add<PlayerBlend>(blend, x => { x.player = player; x.input = Player.PlayerProperty.ScaleInput; });
		GameObject tint = Obj("Ball Tint", ball.transform);
		Add<MeshRenderer>(tint);
		Add<PlayerTint>(tint, x => { x.player = player; x.input = Player.PlayerProperty.TorqueInput; x.to = Color.white; });
		GameObject sparks = Obj("Sparks", ball.transform);
		Add<ParticleSystem>(sparks);
		Add<PlayerCollisionSparks>(sparks, x => x.speedUpSound = Clip("SpeedUp"));
		GameObject smoke = Obj("Smoke", ball.transform);
		Add<ParticleSystem>(smoke);
		Add<PlayerCollisionSmoke>(smoke);
		// The light is placed under the level root, not the ball. It is given the ball's
		// Rigidbody, which is looked up after all the ball's components have been added.
		Add<PlayerBounceThingy>(Obj("Ball Light", r), x => x.parent = ball.GetComponent<Rigidbody>());

		// The floor is centred at y = -0.6 and is 0.2 thick, so its top is at y = -0.5. At a width
		// of 2000 it spans x = -1000 to 1000.
		Line("Line", r, new Vector3(0, -0.6f, 0), new Vector3(2000, 0.2f, 1), 0);
		// The wall stands at x = 8 and runs from y = 0.5 to 2.5. Every goal lies past it, since
		// endX is 10 or more.
		Line("Line", r, new Vector3(8, 1.5f, 0), new Vector3(0.2f, 2, 1), 0);
		// Only levels whose names start with "Tutorial", such as "Tutorial 1" and "Tutorial 2",
		// get this text.
		if (name.StartsWith("Tutorial")) Add<Localizer>(Add<TextMesh>(Obj("Tutorial Text", r)).gameObject, x => x.stringKey = Key.Tutorial);
		if (practice)
		{
			GameObject text = Obj("ControlsInstructionText", r);
			Add<UILabel>(text, x => x.text = "Controls");
			Add<TextMesh>(text);
			Add<LocalizeWidget>(text, x => x.stringKey = Key.Controls);
			Add<WidgetManager>(Obj("WidgetManager", r));
		}
		else
		{
			// Turned -90 degrees about z, the booster's up axis points along +x. The pit, turned
			// 180 degrees, has its up axis pointing along -y.
			Booster("Booster", r, new Vector3(4, 0, 0), -90);
			Booster("Pit", r, new Vector3(-6, 0, 0), 180);
			GameObject end = Obj("End", r);
			end.transform.position = new Vector3(endX, 0, 0);
			// The goal trigger is 4 units tall, centred at y = 0 at endX.
			end.transform.localScale = new Vector3(1, 4, 1);
			Add<BoxCollider>(end, x => x.isTrigger = true);
			// Emission starts off; End is handed the confetti system.
			ParticleSystem confetti = Add<ParticleSystem>(Obj("Confetti", end.transform), x => x.enableEmission = false);
			Add<End>(end, x => x.completedParticleSystems = new[] { confetti });
			// The fireworks object is created inactive and handed to EndEffects.
			Add<EndEffects>(end, x => x.activateOnTrigger = new[] { Obj("Fireworks", end.transform, false) });
		}

		GameObject cam = Obj("Main Camera", r);
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		Add<Camera>(cam);
		Add<AudioListener>(cam);
		Add<FollowCam>(cam);
		GameObject preview = Obj("Preview Camera", r);
		// The preview camera sits halfway to the goal. With an endX of 24, it is at x = 12.
		preview.transform.position = new Vector3(endX / 2, 0, -10);
		Add<PreviewCamera>(preview, x => x.camera.enabled = false);
		Engine.MakePrefab(root);
		return root;
	}

	/// <summary>
	/// The position is set as a world position and the size as the local scale. Every caller here
	/// passes an angle of 0, so the line is never rotated.
	/// </summary>
	static void Line(string name, Transform parent, Vector3 position, Vector3 size, float angle)
	{
		GameObject line = Obj(name, parent);
		line.tag = "line";
		line.transform.position = position;
		line.transform.localScale = size;
		line.transform.localRotation = Quaternion.Euler(0, 0, angle);
		Add<BoxCollider>(line);
		Add<MeshRenderer>(line);
	}

	// A force area pushing along its up direction, with its particle emitter.
	static void Booster(string name, Transform parent, Vector3 position, float angle)
	{
		GameObject area = Obj(name, parent);
		area.transform.position = position;
		area.transform.localRotation = Quaternion.Euler(0, 0, angle);
		// The area is 2 by 2 units around its position.
		area.transform.localScale = new Vector3(2, 2, 1);
		Add<BoxCollider>(area, x => x.isTrigger = true);
		GameObject particles = Obj("Force Particles", area.transform);
		Add<ParticleEmitter>(particles, x => x.localVelocity = new Vector3(0, 0, 2));
		Add<ParticleAnimator>(particles);
		Add<ParticleRenderer>(particles);
		// The curve rises linearly from 0 at 0.5 to 1 at 2, so a value of 1.25 maps to 0.5.
		Add<ForceArea>(area, x => { x.forceParticleSystems = new[] { particles.transform }; x.scaleCurve = AnimationCurve.Linear(0.5f, 0, 2, 1); x.force = 30; });
	}
}
