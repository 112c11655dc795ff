/*
 * Builds at runtime, through reflection, the objects the game's components expect to find: shared
 * prefabs, the boot objects with their whole UI tree, and a builder for the "Play" scene. Launch
 * clears the static fields of the game's types and re-runs their static constructors, registers
 * BuildPlayScene with Host, makes the prefabs here and in Prefabs, and then builds the boot
 * objects. Root objects are created inactive and queued in roots. Wake turns them on only after
 * every component field is wired, so each Awake sees finished references. Add gives a new
 * component the defaults a scene load would give its serialized fields, and Set then assigns
 * fields from name and value pairs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// What the editor's scenes and prefabs would hold: the boot objects, the "Play" scene, the Resources.
public static class GameScenes
{
	/// <summary>
	/// DeclaredOnly limits GetFields and GetField to members declared on the exact type asked, so
	/// Add and Set walk BaseType themselves to reach inherited fields.
	/// </summary>
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	/// <summary>
	/// Add stops climbing base types at the first type outside this assembly, so fields declared by
	/// Unity's own base classes are never defaulted.
	/// </summary>
	static readonly Assembly game = typeof(GameController).Assembly;
	/// <summary>
	/// Objects made by Root and waiting for Wake; Wake empties it, so each boot or Play build
	/// activates only the roots it created.
	/// </summary>
	static readonly List<GameObject> roots = new List<GameObject>();
	/// <summary>
	/// Made once per launch in MakePrefabs; BuildPlayScene reuses star and raindrop on every scene
	/// build, and every hero prefab holds beam.
	/// </summary>
	static GameObject beam, raindrop, star;

	// A fresh app launch in this process.
	public static void Launch()
	{
		Host.Reset();
		// A new process also starts the stand-ins' own state afresh.
		foreach (Type t in new List<Type>(game.GetTypes()) { typeof(AudioListener), typeof(Tapdaq.TDCallbacks), typeof(Tapdaq.AdManager), typeof(UnityEngine.Purchasing.UnityPurchasing), typeof(GooglePlayGames.PlayGamesPlatform) })
		{
			// Static fields of an open generic type definition cannot be written, and its
			// initializer cannot be called, so such types are skipped.
			if (t.ContainsGenericParameters) continue;
			foreach (FieldInfo f in t.GetFields(All))
				if (f.IsStatic && !f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			// ConstructorInfo.Invoke does not run a static constructor again; a direct call does.
			if (t.TypeInitializer == null) continue;
			// The method is attached to t's module and skips visibility checks so it can call the
			// private type initializer; its body is only that call followed by ret.
			DynamicMethod init = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
			init.GetILGenerator().Emit(OpCodes.Call, t.TypeInitializer);
			init.GetILGenerator().Emit(OpCodes.Ret);
			// Running the initializer re-applies the static field initializers after the clearing
			// above. Types are handled in list order: the game assembly's types first, then the
			// five added library types.
			init.Invoke(null, null);
		}
		// The builder is only registered here; BuildPlayScene relies on the boot objects and on
		// Prefabs.Make having run first.
		Host.RegisterScene("Play", BuildPlayScene);
		// Comes before Prefabs.Make and BuildBoot, so star, raindrop and every hero prefab with
		// its resource path exist before any boot component wakes.
		MakePrefabs();
		// Fills the prototype factory that Prefabs.Fill copies into each Play scene's factory, so
		// it must run before any Play load.
		Prefabs.Make();
		// Last, because its closing Wake activates the boot roots and starts their Awake calls.
		BuildBoot();
	}

	/// <summary>
	/// Makes the beam, raindrop and star prefabs, then one hero prefab for each path in
	/// Hero.heroPaths.
	/// </summary>
	static void MakePrefabs()
	{
		beam = Go("Beam", null, false);
		// The single beam line draws with a LineRenderer on the prefab itself. Passing the array
		// through Add replaces the empty array that Add gives beamLines first.
		Add<Beam>(beam, "beamLines", new[] { new Beam.BeamLine { lineRenderer = beam.AddComponent<LineRenderer>(), numPoints = 2,
			startColor = Color.white, endColor = Color.white, startWidth = 0.1f, endWidth = 0.1f, fadeDuration = 0.2f } });
		raindrop = Go("Raindrop", null, false);
		raindrop.AddComponent<LineRenderer>();
		star = Go("Star", null, false);
		star.AddComponent<Star>();
		foreach (GameObject p in new[] { beam, raindrop, star }) Host.MakePrefab(p);
		// Only BeamHero attacks (Hero's own attack just logs), and every character has a damage stat.
		string[] paths = (string[])typeof(Hero).GetField("heroPaths", All).GetValue(null);
		for (int i = 0; i < paths.Length; i++)
		{
			// The object is named after the text after the last slash, so a path "a/b" gives a
			// prefab named "b".
			GameObject hero = Go(paths[i].Substring(paths[i].LastIndexOf('/') + 1), null, false);
			GameObject body = Go("Body", hero.transform);
			body.AddComponent<MeshRenderer>();
			// Index i becomes the CharacterType, so heroPaths must be in enum order. Each hero
			// fires the beam prefab with range 8 and has one Body part.
			Add<BeamHero>(hero, "type", (CharacterType)i, "parts", new[] { body }, "primaryAttackEffect", beam, "primaryAttackRange", 8f);
			Host.MakePrefab(hero);
			// Registered under the full path string from heroPaths.
			Host.RegisterResource(paths[i], hero);
		}
	}

	/// <summary>
	/// Builds the boot objects and the Canvas UI under them, wires every controller's fields, and
	/// wakes the roots at the end.
	/// </summary>
	static void BuildBoot()
	{
		Add<GameData>(Root("GameData"));
		Add<GameServiceManager>(Root("GameServiceManager"));
		GameObject soundsGo = Root("SoundsManager", true);
		soundsGo.AddComponent<AudioSource>();
		string[] soundNames = Enum.GetNames(typeof(SoundType));
		// One silent clip per SoundType name. Array.ConvertAll keeps the order, so sounds[i] is
		// the clip for (SoundType)i.
		Add<SoundsManager>(soundsGo, "sounds", Array.ConvertAll(soundNames, Clip));
		Purchaser purchaser = Add<Purchaser>(Root("Purchaser"));
		AdController ads = Add<AdController>(Root("AdController"));
		Add<QualityController>(Root("QualityController"));
		SocialPrize social = Add<SocialPrize>(Root("SocialPrize", true));
		WizWebsite web = Add<WizWebsite>(Root("WizWebsite", true));
		// When the environment variable is unset, the url keeps its value from before: an
		// initializer's value, or "" if Add found it null.
		web.url = Environment.GetEnvironmentVariable("AD_CONFIG_URL") ?? web.url;
		Root("EventSystem", true).AddComponent<EventSystem>();
		GameController gc = Add<GameController>(Root("GameController", true));
		Transform c = Root("Canvas", true).transform;

		// The only Canvas child created active at the top level besides StartMenu, Info and
		// GamePadButtonsScreen; gc gets it as initialBackground.
		Image initialBg = Img("InitialBackground", c);
		GameObject titleGo = Go("TitleBackground", c, false);
		FadeUIImage titleBg = Add<FadeUIImage>(titleGo, "image", titleGo.AddComponent<Image>(), "time", 1f);
		GameObject start = Go("StartMenu", c);
		Transform s = start.transform;
		StartMenuController sm = Add<StartMenuController>(start);
		GameObject death = Go("DeathMenu", c, false);
		GameObject hud = Go("GameplayUI", c, false);
		GameObject cd = Go("CountDown", c, false);
		GameObject popup = Go("ContinuePopup", c, false);
		// Win creates each window inactive, with a close button that hides it again.
		Transform vip = Win("VipWindow", c), diamondCoins = Win("DiamondCoinsWindow", c), returnReward = Win("ReturnRewardWindow", c);
		Transform shop = Win("ShopWindow", c), insta = Win("InstagramWindow", c), shares = Win("SharesWindow", c), settings = Win("SettingsWindow", c);
		Transform charMenu = Win("CharacterMenu", c);

		// Start menu: title, coins, the 3D character picker and its shared buttons.
		Animation title = start.AddComponent<Animation>();
		// The intro mutes the listener (OpenPlayMenu); its end fades the sound back in.
		title.AddClip(Anim("TitleIn", 1f, "FadeVolume", 1f), "TitleIn");
		// Animation events go to components on the animated object, so FadeVolumeIn must sit on
		// start to receive the "FadeVolume" event at 1 s.
		Add<FadeVolumeIn>(start);
		title.AddClip(Anim("TitleOut", 1f), "TitleOut");
		Text best = Txt("BestScoreText", s);
		GameObject coinGo = Go("CoinText", s);
		coinGo.AddComponent<Text>();
		coinGo.AddComponent<AudioSource>();
		GameObject plus = Go("PlusCoins", coinGo.transform, false);
		Animation plusAnim = plus.AddComponent<Animation>();
		// The "Disable" event fires at the clip's 1 s end and reaches components on plus, such as
		// PlusCoins.
		plusAnim.clip = Anim("PlusCoins", 1f, "Disable", 1f);
		PlusCoins plusCoins = Add<PlusCoins>(plus, "coinsText", Txt("PlusCoinsText", plus.transform));
		CoinText coinText = Add<CoinText>(coinGo, "coinSound", Clip("Coin1"), "coinSound2", Clip("Coin2"), "plusCoins", plusCoins);
		GameObject unlocked = Go("UnlockedCharactersText", s);
		unlocked.AddComponent<Text>();
		Add<UnlockedCharactersCounter>(unlocked);
		// Does nothing when clicked; gc gets it as its "button" field.
		GameObject defaultButton = Btn("DefaultButton", s, () => { });
		Btn("ShopButton", s, purchaser.OpenShopWindow);
		Btn("VipButton", s, () => vip.gameObject.SetActive(true));
		Btn("SettingsButton", s, () => settings.gameObject.SetActive(true));
		GameObject noAds = Btn("NoAdsButton", s, purchaser.BuyNoAds);
		GameObject auth = Go("AuthPanel", s, false);
		Btn("SignInButton", auth.transform, gc.Authenticate);
		Btn("AuthOptOutButton", auth.transform, gc.OptOutAndroid);
		GameObject scrollView = Go("CharacterScrollView", s);
		// Adding a RectTransform replaces the object's Transform; ScrollBox3D uses it as its
		// scrollPanel.
		RectTransform scrollPanel = scrollView.AddComponent<RectTransform>();
		ScrollRect scroll = scrollView.AddComponent<ScrollRect>();
		Add<ScrollableMenuSelectionItem>(scrollView);
		Text charName = Txt("CharacterNameText", s), health = Txt("HealthText", s), damage = Txt("DamageText", s), speed = Txt("SpeedText", s);
		GameObject b1 = Btn("PlayButton", s, sm.Button1Pressed);
		Txt("PlayButtonText", b1.transform);
		Image coin1 = Img("Coin1Icon", b1.transform);
		GameObject b2 = Btn("Button2", s, sm.Button1Pressed);
		Txt("Button2Text", b2.transform);
		GameObject b3 = Btn("Button3", s, sm.Button2Pressed);
		Txt("Button3Text", b3.transform);
		Image coin2 = Img("Coin2Icon", b3.transform), vid = Img("VidIcon", b3.transform);
		GameObject daily = Go("DailyPrize", s, false);
		// The picker sits far below the board; an item is selected while its forward ray meets SelectZone.
		Transform picker = Go("CharacterPicker", s).transform;
		// Places the picker 1000 units below the board, out of the board's space.
		picker.position = new Vector3(0, -1000, 0);
		GameObject zone = Go("SelectZone", picker);
		// Layer 5 is Unity's built-in UI layer.
		zone.layer = 5;
		// SelectZone sits 5 units ahead along the picker's local z, and SelectSpot 1 unit behind.
		zone.transform.localPosition = new Vector3(0, 0, 5);
		zone.AddComponent<BoxCollider>();
		Transform spot = Go("SelectSpot", picker).transform;
		spot.localPosition = new Vector3(0, 0, -1);
		GameObject row = Go("CharacterRow", picker);
		// One menu item for each CharacterType before COUNT.
		MenuCharacter[] items = new MenuCharacter[(int)CharacterType.COUNT];
		for (int i = 0; i < items.Length; i++)
		{
			CharacterType type = (CharacterType)i;
			GameObject item = Go("Character" + type, row.transform);
			// Items are spaced 2 units apart along x; item i sits at x = 2i, so the third is at x
			// = 4.
			item.transform.localPosition = new Vector3(2 * i, 0, 0);
			GameObject model = Go("Model", item.transform);
			model.AddComponent<MeshRenderer>();
			// Every MenuCharacter shares the same name text, the three buttons, the icons and the
			// stat texts; only characterType and name differ between items.
			items[i] = Add<MenuCharacter>(item, "characterType", type, "name", type.ToString(), "nameObj", charName, "button1", b1, "button2", b2, "button3", b3,
				"greenCol", new Color(0.2f, 0.8f, 0.2f), "blueCol", new Color(0.2f, 0.5f, 1f), "orangeCol", new Color(1f, 0.6f, 0.1f), "dailyPrize", daily,
				"coin1", coin1, "coin2", coin2, "vid", vid, "healthText", health, "damageText", damage, "speedText", speed);
			Add<MenuItemPicker>(item, "objectTransform", model.transform, "selectSpot", spot, "growTime", 0.25f, "growSize", 1.3f);
		}
		// The row's ScrollBox3D gets the first and last items and the panel. Its Scrolled runs on
		// each onValueChanged of the scroll view, which fires when the normalized position
		// changes.
		scroll.onValueChanged.AddListener(Add<ScrollBox3D>(row, "firstInList", items[0].transform, "lastInList", items[items.Length - 1].transform, "scrollPanel", scrollPanel).Scrolled);
		// Set runs only after every window exists, because it passes their GameObjects.
		Set(sm, "anim", title, "bestScore", best, "instagramWindow", insta.gameObject, "sharesWindow", shares.gameObject, "shopWindow", shop.gameObject,
			"vipWindow", vip.gameObject, "returnRewardWindow", returnReward.gameObject, "diamondCoinsWindow", diamondCoins.gameObject);

		// Death menu.
		Transform d = death.transform;
		// The death menu shares the start menu's CoinText instead of having its own.
		DeathMenuController dm = Add<DeathMenuController>(death, "score", Txt("DeathScoreText", d), "bestScore", Txt("DeathBestScoreText", d), "coinText", coinText);
		Btn("LeaderboardButton", d, dm.ShowLeaderboard);
		Btn("AchievementsButton", d, dm.ShowAchievements);
		Btn("HomeButton", d, () => gc.OpenPlayMenu(true));
		GameObject signIn = Go("SignInPanel", d, false);
		Btn("SignInConfirmButton", signIn.transform, dm.DoSignIn);
		Btn("SignInCancelButton", signIn.transform, dm.CancelSignIn);
		Set(dm, "signInPanel", signIn);

		// In-game HUD.
		Transform h = hud.transform;
		GameObject pause = Btn("PauseButton", h, () => gc.Pause(true));
		// The unpause button starts hidden; clicking it runs gc's pause countdown.
		GameObject unpause = Btn("UnpauseButton", h, gc.RunPauseCountdown, false);
		GameObject score = Go("ScoreText", h);
		score.AddComponent<Text>();
		Add<ScoreText>(score, "topScore", Txt("TopScoreText", h));
		GameObject ingameCoins = Go("IngameCoinsText", h);
		ingameCoins.AddComponent<Text>();
		Add<IngameCoins>(ingameCoins);
		GameObject hearts = Go("Hearts", h);
		Transform heartRow = Go("HeartRow", hearts.transform).transform;
		// Six hearts named Heart1 to Heart6 under HeartRow, which HeartScript gets as heartPanel.
		for (int i = 1; i <= 6; i++) Img("Heart" + i, heartRow);
		Animation blood = Go("BloodFlash", hearts.transform).AddComponent<Animation>();
		blood.clip = Anim("BloodFlash", 0.5f);
		Add<HeartScript>(hearts, "bloodAnim", blood, "heartPanel", heartRow);
		GameObject powerups = Go("Powerups", h);
		// Sized to the number of PickupType names, so labels[(int)type] matches a type. Only
		// Magnet, Speed and Shield get a Text; every other slot stays null.
		Text[] timers = new Text[Enum.GetNames(typeof(PickupType)).Length];
		foreach (PickupType p in new[] { PickupType.Magnet, PickupType.Speed, PickupType.Shield })
		{
			timers[(int)p] = Txt(p + "TimeText", powerups.transform);
			// Each timer text starts hidden.
			timers[(int)p].gameObject.SetActive(false);
		}
		Add<PowerupsGUI>(powerups, "labels", timers);
		CountDown countDown = Add<CountDown>(cd, "label", cd.AddComponent<Text>());

		// Revive offer.
		Transform pp = popup.transform;
		GameObject cont = Btn("ContinueButton", pp, gc.PressedContinue);
		Text contText = Txt("ContinueButtonText", cont.transform);
		Image contVid = Img("ContinueVidIcon", cont.transform), contCoin = Img("ContinueCoinIcon", cont.transform), fill = Img("ContinueFill", pp);
		Text contScore = Txt("ContinueScoreText", pp);
		Btn("SkipButton", pp, gc.PressedSkipContinue);

		// Windows.
		Text memPrice = Txt("VipPriceText", vip), memDesc = Txt("VipDescriptionText", vip);
		Btn("VipBuyButton", vip, () => purchaser.BuyProduct("jh2_diamond_membership"));
		Btn("TermsButton", vip, gc.OpenTermsOfUse);
		Btn("PrivacyButton", vip, gc.OpenPrivacyPolicy);
		// Claiming grants 2000 coins through the shared CoinText and closes the window; the return
		// reward claim below grants 500.
		Btn("DiamondCoinsClaimButton", diamondCoins, () => { coinText.GetCoins(2000); diamondCoins.gameObject.SetActive(false); });
		GameObject adButton = Btn("ReturnRewardAdButton", returnReward, ads.PressedReturnRewardAd);
		GameObject claim = Btn("ReturnRewardClaimButton", returnReward, () => { coinText.GetCoins(500); returnReward.gameObject.SetActive(false); });
		// ReturnRewardWindow gets the claim button's transform and an empty ClaimAltPos object as
		// another place for it.
		Add<ReturnRewardWindow>(returnReward.gameObject, "adButton", adButton, "claimPos", claim.transform, "claimAltPos", Go("ClaimAltPos", returnReward).transform);
		Text coinsPrice = Txt("CoinsPriceText", shop), dinoPrice = Txt("DinoPackPriceText", shop), junglePrice = Txt("JunglePackPriceText", shop);
		Btn("BuyCoinsButton", shop, () => purchaser.BuyProduct("jh2_coins"));
		Btn("BuyDinoPackButton", shop, () => purchaser.BuyProduct("jh2_dino_pack"));
		Btn("BuyJunglePackButton", shop, () => purchaser.BuyProduct("jh2_jungle_pack"));
		Btn("InstagramPrizeButton", insta, social.OpenInstagramForPrize);
		GameObject sharesCount = Go("SharesCountText", shares);
		sharesCount.AddComponent<Text>();
		Add<SharesCountText>(sharesCount);
		Btn("ShareButton", shares, social.Share);
		SettingsMenuController sc = Add<SettingsMenuController>(settings.gameObject);
		SendEmailToSupport email = Add<SendEmailToSupport>(settings.gameObject, "appName", "Game");
		// The button fields are filled in one Set. GraphicsLowButton starts inactive and the other
		// four start active.
		Set(sc, "soundOnButton", Btn("SoundOnButton", settings, sc.turnOffSound), "soundOffButton", Btn("SoundOffButton", settings, sc.turnOnSound),
			"graphicsHighButton", Btn("GraphicsHighButton", settings, () => sc.SetQualityMode(true)),
			"graphicsLowButton", Btn("GraphicsLowButton", settings, () => sc.SetQualityMode(false), false), "signOutButton", Btn("SignOutButton", settings, sc.SignOut));
		string[] labels = { "SOUND: ON", "SOUND: OFF", "GRAPHICS: HIGH", "GRAPHICS: LOW" };
		// Read back from the fields Set just filled, so toggles[i] gets labels[i]; SoundOnButton,
		// for example, gets a child SoundOnButtonText showing "SOUND: ON".
		GameObject[] toggles = { sc.soundOnButton, sc.soundOffButton, sc.graphicsHighButton, sc.graphicsLowButton };
		for (int i = 0; i < toggles.Length; i++) Txt(toggles[i].name + "Text", toggles[i].transform).text = labels[i];
		Btn("RestoreButton", settings, purchaser.RestorePurchases);
		Btn("ReloadDataButton", settings, gc.ReloadGameData);
		Btn("SupportButton", settings, email.SendEmail);
		Btn("RateUsButton", settings, social.OpenRateUs);
		Btn("FacebookButton", settings, social.OpenFacebook);
		Btn("TwitterButton", settings, social.OpenTwitter);
		Btn("YoutubeButton", settings, social.OpenYoutube);
		Btn("DiscordButton", settings, social.OpenDiscord);
		Btn("RedditButton", settings, social.OpenReddit);
		Btn("InstagramButton", settings, social.OpenInstagram);
		// Added with plain AddComponent, so its fields do not get Add's empty strings and arrays.
		OpenAppLink appLink = settings.gameObject.AddComponent<OpenAppLink>();
		Btn("StorePageButton", settings, appLink.OpenAppUrl);
		Btn("FacebookPageButton", settings, appLink.OpenFBUrl);
		Btn("TwitterPageButton", settings, appLink.OpenTwitterUrl);
		Btn("YoutubePageButton", settings, appLink.OpenYoutubeUrl);
		CharacterMenuController cm = Add<CharacterMenuController>(charMenu.gameObject, "gc", gc);
		Btn("CharacterMenuPlayButton", charMenu, cm.PlayPressed);
		// Shows the character window, then calls its Open.
		Btn("CharactersButton", s, () => { charMenu.gameObject.SetActive(true); cm.Open(); });
		// Coins menu: a 3D picker of coin packs (placeholder amounts) below the character picker, its scroll view moving a content panel.
		Transform coinsMenu = Win("CoinsWindow", c);
		CoinsMenuController coinsMc = Add<CoinsMenuController>(coinsMenu.gameObject);
		Btn("CoinsButton", s, () => { coinsMenu.gameObject.SetActive(true); coinsMc.Open(); });
		ScrollRect coinsScroll = Go("CoinsScrollView", coinsMenu).AddComponent<ScrollRect>();
		coinsScroll.content = Go("CoinsContent", coinsScroll.transform).AddComponent<RectTransform>();
		// The coins content panel is 1000 by 100.
		coinsScroll.content.sizeDelta = new Vector2(1000, 100);
		Text packName = Txt("CoinPackNameText", coinsMenu), packError = Txt("CoinPackErrorText", coinsMenu);
		GameObject pay = Btn("CoinPackPayButton", coinsMenu, () => { });
		Transform coinsPicker = Go("CoinsPicker", coinsMenu).transform;
		// The coins picker sits at y -2000, another 1000 below the character picker.
		coinsPicker.position = new Vector3(0, -2000, 0);
		// The coins zone keeps the default layer 0, unlike SelectZone on layer 5.
		Go("CoinsSelectZone", coinsPicker).AddComponent<BoxCollider>().transform.localPosition = new Vector3(0, 0, 5);
		Transform coinsSpot = Go("CoinsSelectSpot", coinsPicker).transform;
		Transform coinsRow = Go("CoinsRow", coinsPicker).transform;
		int[] packs = { 1000, 5000, 10000 };
		// Three packs named CoinPack1000, CoinPack5000 and CoinPack10000, at x 0, 2 and 4. They
		// share the name text, error text and pay button.
		for (int i = 0; i < packs.Length; i++)
		{
			GameObject pack = Go("CoinPack" + packs[i], coinsRow);
			pack.transform.localPosition = new Vector3(2 * i, 0, 0);
			Add<MenuItemCoins>(pack, "numCoins", packs[i], "nameObj", packName, "networkErrorText", packError, "payButton", pay);
			Add<MenuItemPicker>(pack, "objectTransform", Go("Model", pack.transform).transform, "selectSpot", coinsSpot, "growTime", 0.25f, "growSize", 1.3f);
		}
		// The row's first and last children are the first and last packs. scrollBox is assigned
		// directly, and its Scrolled is then hooked to the coins scroll view.
		coinsMc.scrollBox = Add<ScrollBox3D>(coinsRow.gameObject, "firstInList", coinsRow.GetChild(0), "lastInList", coinsRow.GetChild(packs.Length - 1), "scrollPanel", coinsScroll.content);
		coinsScroll.onValueChanged.AddListener(coinsMc.scrollBox.Scrolled);
		// Pad hints: shown on the first pad press, hidden by a press after their grace time.
		GameObject padHints = Go("PadHintsPanel", c, false);
		Add<GamePadButtonsThing>(padHints);
		// The screen object holds the hidden hints panel, which carries GamePadButtonsThing.
		Add<GamePadButtonsScreen>(Go("GamePadButtonsScreen", c), "gamePadButtonsObj", padHints);
		GameObject info = Go("Info", c);
		Animation infoAnim = info.AddComponent<Animation>();
		infoAnim.clip = Anim("Info", 2f);
		Add<InfoAnimController>(info, "anim", infoAnim, "text", Txt("InfoText", info.transform));

		// gc gets its references last, after every object they name exists and before Wake.
		Set(gc, "titleBG", titleBg, "startMenu", sm, "deathMenu", dm, "gameplayUI", hud, "pauseButton", pause, "unpauseButton", unpause, "countDown", countDown,
			"button", defaultButton, "initialBackground", initialBg.gameObject, "continuePopup", popup, "continueVidIcon", contVid.gameObject,
			"continueCoinIcon", contCoin.gameObject, "continueButtonText", contText, "continueFill", fill, "continueScore", contScore,
			"authPanel", auth, "scrollView", scrollView);
		Set(purchaser, "scrollItems", row, "coinsPrice", coinsPrice, "dinoPackPrice", dinoPrice, "junglePackPrice", junglePrice, "diamondMemPrice", memPrice,
			"diamondMemPriceDesc", memDesc, "shopWindow", shop.gameObject, "diamondWindow", vip.gameObject, "diamondCoinsWindow", diamondCoins.gameObject);
		Set(ads, "characterObjs", row, "noAdsButton", noAds, "returnRewardWindow", returnReward.gameObject, "diamondWindow", vip.gameObject);
		// The Instagram and shares prizes show the OWEN and RAPTOR menu items.
		Set(social, "instaCharacter", items[(int)CharacterType.OWEN], "sharesCharacter", items[(int)CharacterType.RAPTOR], "instaMenu", insta.gameObject,
			"sharesMenu", shares.gameObject, "urlDiscord", "https://chat.example/studio", "urlReddit", "https://forum.example/r/studio");
		// Activates every boot root, so their Awake methods run with all fields set.
		Wake();
	}

	// The "Play" scene, built again on every Application.LoadLevel("Play").
	public static void BuildPlayScene()
	{
		// The new scene factory gets the prototype's prefab references before this scene's Wake.
		Prefabs.Fill(Add<PrefabFactory>(Root("PrefabFactory")));
		Add<MapGenerator>(Root("MapGenerator"));
		// TapFinger starts hidden under the PlayUI root.
		GameObject finger = Go("TapFinger", Root("PlayUI").transform, false);
		finger.AddComponent<Image>();
		// The tutorial hints, one per TutorialTriggerType before Clear.
		GameObject[] hints = new GameObject[(int)TutorialTriggerType.Clear];
		for (int i = 0; i < hints.Length; i++)
		{
			// A type X gives an object named XHint showing X in capitals.
			Text hint = Txt((TutorialTriggerType)i + "Hint", finger.transform.parent);
			hint.text = ((TutorialTriggerType)i).ToString().ToUpper();
			(hints[i] = hint.gameObject).SetActive(false);
		}
		Add<TutorialController>(finger.transform.parent.gameObject, "hints", hints);
		GameObject player = Root("MainPlayer");
		// Layer 8: the player, what enemy strikes look for.
		player.layer = 8;
		// The player, the boat and the camera rig all start at x 4.
		player.transform.position = new Vector3(4, 0.5f, 0);
		CapsuleCollider body = player.AddComponent<CapsuleCollider>();
		body.radius = 0.3f;
		body.height = 1f;
		// A kinematic body moves only when its transform is set, but its collider still reports
		// contacts.
		player.AddComponent<Rigidbody>().isKinematic = true;
		player.AddComponent<AudioSource>();
		// The magnet has its own body so its trigger contacts are not sent to the player.
		GameObject magnet = Go("Magnet", player.transform);
		SphereCollider reach = magnet.AddComponent<SphereCollider>();
		reach.isTrigger = true;
		reach.radius = 3f;
		magnet.AddComponent<Rigidbody>().isKinematic = true;
		// gameplayUI comes from GameController.gc, so a Play build needs the boot objects awake
		// first.
		Add<MainPlayer>(player, "tapFinger", finger, "magnet", Add<Magnet>(magnet), "gameplayUI", GameController.gc.gameplayUI);
		GameObject boat = Root("Catamaran");
		boat.transform.position = new Vector3(4, 0, 0);
		Animation takeoff = boat.AddComponent<Animation>();
		takeoff.AddClip(Anim("Takeoff", 1f), "Takeoff");
		Add<Catamaran>(boat);
		GameObject anchor = Go("StartGameAnchor", boat.transform);
		// The anchor sits half a unit above the boat, at the player's starting height of 0.5.
		anchor.transform.localPosition = new Vector3(0, 0.5f, 0);
		Add<StartGameAnchor>(anchor);

		// The cameras shake in local space under the rig that follows the player.
		GameObject rig = Root("CameraRig");
		// The rig starts 12 up and 6 behind the player's start, pitched 55 degrees down.
		rig.transform.position = new Vector3(4, 12, -6);
		rig.transform.rotation = Quaternion.Euler(55, 0, 0);
		GameObject cam = Go("MainCamera", rig.transform);
		// The MainCamera tag is what Camera.main looks up; the AudioListener rides on this camera.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		Add<GameCamera>(cam);
		GameObject back = Go("BackgroundCamera", rig.transform);
		back.AddComponent<Camera>();
		Add<GameCamera>(back);
		GameObject stars = Go("StarParticles", rig.transform);
		stars.AddComponent<ParticleSystem>();
		// The star prefab serves as both the background and the foreground star in the starfield.
		Add<CameraFollow>(rig, "fogParticles", Go("FogParticles", rig.transform).AddComponent<ParticleSystem>(), "starParticles", Add<ParticleFix>(stars),
			"starfield", Add<Starfield>(Go("Starfield", rig.transform), "backgroundStarPrefab", star, "foregroundStarPrefab", star));
		GameObject rain = Go("RainEffect", rig.transform);
		rain.AddComponent<ParticleSystem>();
		rain.AddComponent<AudioSource>().loop = true;
		// A looping AudioSource, with drops from the raindrop prefab and a single thunder clip.
		Add<RainEffect>(rain, "range", new Vector3(8, 0, 8), "dropsPerSecond", 60f, "dropTTL", 0.3f, "dropColor", new Color(0.7f, 0.8f, 1f, 0.6f),
			"splashColor", Color.white, "dropPrefab", raindrop, "thunderClips", new[] { Clip("Thunder") });
		GameObject sun = Root("Sun");
		sun.AddComponent<Light>();
		Add<Sun>(sun, "loopAudioSource", sun.AddComponent<AudioSource>());
		// Activates this scene's roots only; roots was emptied by the boot Wake.
		Wake();
	}

	static void Wake()
	{
		// Roots are activated in the order they were created, then forgotten, so a later Wake
		// touches only newer roots.
		foreach (GameObject r in roots) r.SetActive(true);
		roots.Clear();
	}

	internal static GameObject Go(string name, Transform parent, bool active = true)
	{
		GameObject g = new GameObject(name);
		// worldPositionStays false keeps local values, so a new child starts at its parent's
		// origin.
		if (parent != null) g.transform.SetParent(parent, false);
		g.SetActive(active);
		return g;
	}

	// Roots stay inactive until Wake, so every field is set before any Awake runs.
	static GameObject Root(string name, bool keepAround = false)
	{
		GameObject g = Go(name, null, false);
		if (keepAround) g.AddComponent<KeepAround>();
		roots.Add(g);
		return g;
	}

	static Transform Win(string name, Transform parent)
	{
		GameObject g = Go(name, parent, false);
		// The close button drops "Window" from the name, so ShopWindow gets ShopCloseButton and
		// CharacterMenu gets CharacterMenuCloseButton.
		Btn(name.Replace("Window", "") + "CloseButton", g.transform, () => g.SetActive(false));
		return g.transform;
	}

	static GameObject Btn(string name, Transform parent, UnityAction click, bool active = true)
	{
		GameObject g = Go(name, parent, active);
		g.AddComponent<Image>();
		g.AddComponent<Button>().onClick.AddListener(click);
		return g;
	}

	static Text Txt(string name, Transform parent) { return Go(name, parent).AddComponent<Text>(); }

	static Image Img(string name, Transform parent) { return Go(name, parent).AddComponent<Image>(); }

	/// <summary>
	/// 4410 mono samples at 44100 Hz make each clip 0.1 s long.
	/// </summary>
	static AudioClip Clip(string name) { return AudioClip.Create(name, 4410, 1, 44100, false); }

	// A blank clip with events: pairs of function name and time.
	internal static AnimationClip Anim(string name, float length, params object[] events)
	{
		AnimationClip c = new AnimationClip { name = name, length = length };
		// Events come in pairs of a string and a float; ("FadeVolume", 1f) adds one event calling
		// FadeVolume at 1 s.
		for (int i = 0; i < events.Length; i += 2) c.AddEvent(new AnimationEvent { functionName = (string)events[i], time = (float)events[i + 1] });
		return c;
	}

	// Adds a game component as a scene asset holds it (serialized arrays empty, strings "", serializable classes made), then sets fields.
	internal static T Add<T>(GameObject g, params object[] fields) where T : Component { return (T)Add(g, typeof(T), fields); }

	internal static Component Add(GameObject g, Type type, params object[] fields)
	{
		Component c = g.AddComponent(type);
		// Climbs from the component's type through each base type declared in the game assembly.
		for (Type t = type; t.Assembly == game; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(All))
			{
				Type ft = f.FieldType;
				// Skips static fields, fields that already hold a value, and fields Unity would
				// not serialize (not public and without SerializeField).
				if (f.IsStatic || f.GetValue(c) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
				if (ft == typeof(string)) f.SetValue(c, "");
				else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.Assembly == game && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft)) f.SetValue(c, Activator.CreateInstance(ft));
			}
		// The given pairs are applied after the defaults, so they override them.
		return Set(c, fields);
	}

	// Sets inspector fields by name (public or [SerializeField]); pairs of name and value.
	internal static T Set<T>(T o, params object[] fields)
	{
		for (int i = 0; i < fields.Length; i += 2)
		{
			FieldInfo f = null;
			// Climbs base types until a field with that name turns up, because of DeclaredOnly.
			for (Type t = o.GetType(); f == null; t = t.BaseType) f = t.GetField((string)fields[i], All);
			// The value is stored as given; SetValue throws ArgumentException if its type does not
			// fit the field.
			f.SetValue(o, fields[i + 1]);
		}
		return o;
	}
}
