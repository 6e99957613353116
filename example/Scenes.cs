// The game's scenes as the editor would have set them up, built from the scripts' fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Nyancopter;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ScenePlayer
{
	/// <summary>
	/// Builds every scene's objects by reflection. Register hands Host one builder per scene, and
	/// each builder calls Managers first. Objects are then made through Add and Child, and Fill
	/// walks public fields to create missing children, templates and button listeners. Templates
	/// and character configs sit under the Assets holder, which outlives scene loads, so they are
	/// built once and reused.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// Child looks up "Nyancopter." plus an object's name in this assembly, so an object named
		/// like a script is given that script.
		/// </summary>
		static readonly Assembly game = typeof(GameManager).Assembly;
		/// <summary>
		/// Made lazily by Assets() and kept across loads; if it has been destroyed, the null check
		/// there remakes it.
		/// </summary>
		static GameObject assets;
		/// <summary>
		/// Cached by Characters() and reused only while the first config's PlayerPrefab still
		/// exists.
		/// </summary>
		static CharacterConfig[] characters;

		/// <summary>Registers the scenes in build order.</summary>
		public static void Register()
		{
			// Program starts "Top" unless its first argument names another of these scenes.
			Host.Register("Top", Top);
			Host.Register("FieldMap", FieldMap);
			Host.Register("Shop", Shop);
			Host.Register("Game", Game);
			Host.Register("Goal", Goal);
			Host.Register("GameOver", GameOver);
			Host.Register("RecTest", RecTest);
		}

		static void Top()
		{
			Managers();
			Build<TopGUIController>("TopGUIController");
			// With ui: false the object gets no RectTransform, Image or Text, so Commands.Screen
			// lists it only if it carries a Button.
			Build<TopInputController>("TopInputController", ui: false);
			// Add does not run Fill, so this script's fields are left as they are.
			Add<TopNativeCallback>("TopNativeCallback", null, false);
		}

		static void FieldMap()
		{
			Managers();
			// The map sends ClickMapForest to "ButtonForest"; without it the click would go to
			// "ButtonMapForest".
			var map = Build<FieldMapGUIController>("FieldMapGUIController", new Dictionary<string, string> { { "ClickMapForest", "ButtonForest" }, { "ClickMapSnow", "ButtonSnow" }, { "ClickMapVolcano", "ButtonVolcano" } });
			// Fill has already made MapForest and ScrollViewFrest as children of the controller,
			// and StageButtons moves the scroll view under its map.
			map.StageButtonsForest = StageButtons(map.MapForest, map.ScrollViewFrest);
			map.StageButtonsSnow = StageButtons(map.MapSnow, map.ScrollViewSnow);
			map.StageButtonsVolcano = StageButtons(map.MapVolcano, map.ScrollViewVolcano);
			// Child hid these dialogs. Once they are active under a map, Commands.Covered counts
			// each one as covering only that map's other children, not the whole scene.
			map.DialogReleaseSnow.transform.SetParent(map.MapSnow.transform, false);
			map.DialogReleaseSnow.SetActive(true);
			map.DialogReleaseVolcano.transform.SetParent(map.MapVolcano.transform, false);
			map.DialogReleaseVolcano.SetActive(true);
			Build<FieldMapInputController>("FieldMapInputController", ui: false);
		}

		static GameObject[] StageButtons(GameObject map, GameObject scrollView)
		{
			scrollView.transform.SetParent(map.transform, false);
			// Range(1, 40) yields 1 through 40, giving StageButton1 to StageButton40.
			return Enumerable.Range(1, 40).Select(n =>
			{
				var button = Add<StageButton>("StageButton" + n, scrollView.transform);
				button.gameObject.AddComponent<Button>();
				Fill(button);
				// Fill made the star images as children of the button; Nest moves them under their
				// group, so hiding the group hides them too.
				Nest(button.Stars, button.ImageStar1, button.ImageStar2, button.ImageStar3);
				Nest(button.CampaignStars, button.ImageCampaignStar1, button.ImageCampaignStar2, button.ImageCampaignStar3);
				button.CampaignStars.SetActive(false);
				button.TextCampaignStageNumber.SetActive(false);
				return button.gameObject;
			}).ToArray();
		}

		static void Shop()
		{
			Managers();
			// Uses Add, not Build, so the dialogs can be set before Fill. Fill skips any field
			// that already holds an object, so these ones are kept.
			var shop = Add<ShopGUIController>("ShopGUIController", null);
			var over = Add<DialogShortage>("DialogOverPossesion", shop.transform);
			Fill(over);
			shop.DialogOverPossesion = over.gameObject;
			// The name starts with Dialog, so Child leaves it hidden at the scene root.
			var complete = Child("DialogCompletePurchase", null);
			var purchase = Add<DialogPurchase>("DialogPurchase", null);
			purchase.DialogCompletePurchase = complete;
			Fill(purchase);
			// An active Dialog at the root would cover the whole scene for tap, so this one stays
			// hidden.
			purchase.gameObject.SetActive(false);
			shop.DialogPurchase = purchase.gameObject;
			Fill(shop);
			// One ShopCharacter for each of the five configs.
			foreach (var config in Characters())
			{
				var character = Add<ShopCharacter>("ShopCharacter" + config.Id, shop.transform);
				character.characterConfig = config;
				character.Controller = shop;
				// The empty name binds ClickCharacter to the character's own object, which Fill
				// gives a Button.
				Fill(character, new Dictionary<string, string> { { "ClickCharacter", "" } });
			}
			Build<ShopInputController>("ShopInputController", ui: false);
		}

		static void Game()
		{
			Managers();
			// Build fills the controller first, and then its DebugPlayerConfig is set to the first
			// character.
			Build<GameController>("GameController").DebugPlayerConfig = Characters()[0];
			Build<GameGUIController>("GameGUIController");
			new GameObject("EventSystem").AddComponent<EventSystem>();
			var camera = new GameObject("GameCamera") { tag = "MainCamera" };
			camera.AddComponent<Camera>().orthographicSize = 5f;
			camera.transform.position = new Vector3(3.333f, 5f, -10f);
			camera.AddComponent<GameCamera>();

			// Added without ui and without Fill; each prefab is assigned explicitly below.
			var stage = Add<Stage>("Stage", null, false);
			// StartGoal covers 2×1 cells. Tile makes its box solid because of this tag, while
			// every other tile with a collider gets a trigger.
			stage.StartGoalPrefab = Tile("StartGoal", TagName.StartGoal, true, 2, 1);
			stage.StartGoalPrefab.layer = Layer.StartGoal;
			stage.BlockForestPrefab = Tile("BlockForest", TagName.Block, true);
			stage.BlockSnowPrefab = Tile("BlockSnow", TagName.Block, true);
			stage.BlockVolcanoPrefab = Tile("BlockVolcano", TagName.Block, true);
			stage.MousePrefab = Tile("Mouse", TagName.Mouse, true);
			stage.WallPrefab = Tile("Wall", TagName.Wall, true, 2, 2);
			stage.ObstacleRepeaterPrefab = Tile("ObstacleRepeater", TagName.ObstacleRepeater, true, 2, 2);
			stage.VolcanoPrefab = Tile("Volcano", TagName.Obstacle, true);
			stage.PropellerPrefab = Tile("Propeller", TagName.Obstacle, true);
			stage.CranePrefab = Tile("Crane", TagName.Obstacle, true);
			// Mover adds a gravity-free Rigidbody2D and the script. Its check stops a reused
			// template from getting a second copy.
			stage.RocketPrefab = Mover<Rocket>(Tile("Rocket", TagName.Obstacle, true));
			stage.AirplanePrefab = Mover<Airplane>(Tile("Airplane", TagName.Obstacle, true));
			// Scenery tiles get no collider.
			stage.CavePrefab = Tile("Cave", "Untagged", false);
			stage.Tree1Prefab = Tile("Tree1", "Untagged", false);
			stage.Tree2Prefab = Tile("Tree2", "Untagged", false);
			stage.BlackBackgroundPrefab = Tile("BlackBackground", "Untagged", false);
			stage.GoalArrow = Tile("GoalArrow", "Untagged", false);

			// The trigger box is 40 by 2, centred at (3.333, -1.5). It spans x from -16.667 to
			// 23.333 and y from -2.5 to -0.5.
			var hole = new GameObject("Hole") { tag = TagName.Hole };
			hole.transform.position = new Vector3(3.333f, -1.5f);
			var box = hole.AddComponent<BoxCollider2D>();
			box.isTrigger = true;
			box.size = new Vector2(40, 2);
		}

		static void Goal()
		{
			Managers();
			var goal = Build<GoalGUIController>("GoalGUIController");
			// Nest groups the stars that Build has filled, and Unlit then gives each one the off
			// sprite.
			Nest(goal.ImageStars, goal.ImageStar1, goal.ImageStar2, goal.ImageStar3);
			Nest(goal.ImageCampaignStars, goal.ImageCampaignStar1, goal.ImageCampaignStar2, goal.ImageCampaignStar3);
			Unlit(goal.SpriteStarOff, goal.ImageStar1, goal.ImageStar2, goal.ImageStar3, goal.ImageCampaignStar1, goal.ImageCampaignStar2, goal.ImageCampaignStar3);
			Canvas(goal.ObjCanvas, goal.ObjContent);
			Build<GoalInputController>("GoalInputController", ui: false);
		}

		static void GameOver()
		{
			Managers();
			var over = Build<GameOverGUIController>("GameOverGUIController");
			Canvas(over.ObjCanvas, over.ObjContent);
			Build<GameOverInputController>("GameOverInputController", ui: false);
		}

		static void RecTest()
		{
			Managers();
			var rec = Build<RecTestController>("RecTestController");
			// Child gives this object a Button because of its name. PresentLobiPost does not start
			// with Click, so Fill would not bind it; it is bound here.
			Child("ButtonPresentLobiPost", rec.transform).GetComponent<Button>().onClick.AddPersistentListener(rec, "PresentLobiPost");
		}

		/// <summary>The managers every scene holds; the copies after the first destroy themselves.</summary>
		static void Managers()
		{
			// Every scene builds a fresh set of managers.
			var manager = Add<GameManager>("GameManager", null, false);
			manager.Persistent = true;
			Fill(manager);
			// Fill made LoadingPrefab as the template "Loading" under Assets. Commands.Covered
			// looks for its "(Clone)" by that name.
			manager.LoadingPrefab.GetComponent<Text>().text = "Loading";
			Add<SoundManager>("SoundManager", null, false).Persistent = true;
			Add<VideoAdManager>("VideoAdManager", null, false).Persistent = true;
			Add<CampaignManager>("CampaignManager", null, false).Persistent = true;
			new GameObject("NendAdBanner").AddComponent<NendUnityPlugin.AD.NendAdBanner>();
		}

		static void Nest(GameObject parent, params GameObject[] children)
		{
			// SetParent with false keeps each child's local position relative to its new parent.
			foreach (var child in children) child.transform.SetParent(parent.transform, false);
		}

		/// <summary>Star images start with the unlit star; the scripts only light them.</summary>
		static void Unlit(Sprite off, params GameObject[] stars)
		{
			foreach (var star in stars) star.GetComponent<Image>().sprite = off;
		}

		static void Canvas(GameObject canvas, GameObject content)
		{
			// The cast needs a RectTransform, which Child adds to every ui object.
			canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(640, 1136);
			((RectTransform)content.transform).sizeDelta = new Vector2(600, 500);
		}

		/// <summary>The five characters, each with its cat; assets, so they outlive the scenes.</summary>
		static CharacterConfig[] Characters()
		{
			// If the Assets holder is gone, the first cat compares equal to null in Unity, and all
			// five configs are rebuilt.
			if (characters != null && characters[0].PlayerPrefab != null) return characters;
			var names = new[] { "にゃんぷー", "デブねこ", "マッチョねこ", "赤ちゃんねこ", "ロボねこ" };
			var types = new[] { typeof(Nyancopter.Player), typeof(PlayerFat), typeof(PlayerMuscle), typeof(PlayerBaby), typeof(PlayerRobot) };
			characters = names.Select((name, i) =>
			{
				var config = ScriptableObject.CreateInstance<CharacterConfig>();
				config.name = "Character" + (i + 1);
				config.Id = i + 1;
				config.CharaName = name;
				// The first character costs 0 and the others 100 × (i + 1): 200, 300, 400, 500.
				config.Coin = i == 0 ? 0 : 100 * (i + 1);
				config.Description = name + "のせつめい";
				config.ShopIcon = Sprite.Create("ShopIcon" + (i + 1), new Vector2(1, 1), new Vector2(0.5f, 0.5f));
				config.SelectIcon = Sprite.Create("SelectIcon" + (i + 1), new Vector2(1, 1), new Vector2(0.5f, 0.5f));
				config.SelectedImage = Sprite.Create("SelectedImage" + (i + 1), new Vector2(1, 1), new Vector2(0.5f, 0.5f));
				// types[i] pairs each name with the script at the same index.
				config.PlayerPrefab = Cat("Cat" + (i + 1), types[i]);
				return config;
			}).ToArray();
			return characters;
		}

		/// <summary>A cat: its body with the script, and the colliders at its feet, for the walls and for the rest.</summary>
		static GameObject Cat(string name, Type script)
		{
			// Kept under the inactive holder, so the template takes no part in play.
			var cat = new GameObject(name) { tag = TagName.Player };
			cat.transform.SetParent(Assets(), false);
			cat.AddComponent<Rigidbody2D>().gravityScale = 0;
			cat.AddComponent<Animator>();
			cat.AddComponent<SpriteRenderer>().sprite = Sprite.Create(name, new Vector2(0.8f, 0.8f), new Vector2(0.5f, 0.5f));
			cat.AddComponent(script);
			// The body sprite is 0.8 high with a centred pivot, so its bottom is at -0.4. The
			// 0.1-high feet at offset -0.349 span -0.399 to -0.299, at x ±0.2.
			foreach (var side in new[] { "Left", "Right" })
			{
				// The ground colliders are solid; the wall box (0.7) and the player box (0.6) are
				// triggers.
				var ground = Part(cat, side + "GroundCollider", typeof(GroundCollider), false, new Vector2(0.3f, 0.1f));
				ground.transform.localPosition = new Vector3(side == "Left" ? -0.2f : 0.2f, 0);
				ground.GetComponent<BoxCollider2D>().offset = new Vector2(0, -0.349f);
			}
			Part(cat, "WallCollider", typeof(WallCollider), true, new Vector2(0.7f, 0.7f));
			Part(cat, "PlayerCollider", typeof(PlayerCollider), true, new Vector2(0.6f, 0.6f));
			return cat;
		}

		static GameObject Part(GameObject cat, string name, Type script, bool trigger, Vector2 size)
		{
			var part = new GameObject(name);
			part.transform.SetParent(cat.transform, false);
			part.AddComponent(script);
			var box = part.AddComponent<BoxCollider2D>();
			box.isTrigger = trigger;
			box.size = size;
			return part;
		}

		/// <summary>A stage's piece: cells from its lower left, with a box over them when it is met.</summary>
		static GameObject Tile(string name, string tag, bool collider, float width = 1, float height = 1)
		{
			// A tile already under the holder is returned as it is, so each name is made once and
			// shared by later scenes.
			var found = Assets().FindChild(name);
			if (found != null) return found.gameObject;
			var tile = new GameObject(name) { tag = tag };
			tile.transform.SetParent(Assets(), false);
			// The zero pivot puts the origin at the lower-left cell. The offset of half the size
			// centres the box, so a 2×2 Wall spans 0 to 2 on both axes.
			tile.AddComponent<SpriteRenderer>().sprite = Sprite.Create(name, new Vector2(width, height), Vector2.zero);
			if (collider)
			{
				var box = tile.AddComponent<BoxCollider2D>();
				box.isTrigger = tag != TagName.StartGoal;
				box.size = new Vector2(width, height);
				box.offset = new Vector2(width / 2, height / 2);
			}
			return tile;
		}

		static GameObject Mover<T>(GameObject tile) where T : Component
		{
			// Tile can return an existing template, so the component is added only once.
			if (tile.GetComponent<T>() != null) return tile;
			tile.AddComponent<Rigidbody2D>().gravityScale = 0;
			tile.AddComponent<T>();
			return tile;
		}

		/// <summary>The inactive holder of the templates (prefabs and assets), kept across scenes.</summary>
		static Transform Assets()
		{
			// The holder is inactive, so templates placed under it stay out of the running scene.
			if (assets == null)
			{
				assets = new GameObject("Assets");
				assets.SetActive(false);
				Object.DontDestroyOnLoad(assets);
			}
			return assets.transform;
		}

		static T Build<T>(string name, Dictionary<string, string> buttons = null, bool ui = true) where T : MonoBehaviour
		{
			var script = Add<T>(name, null, ui);
			Fill(script, buttons);
			return script;
		}

		static T Add<T>(string name, Transform parent, bool ui = true) where T : MonoBehaviour
		{
			// A component is passed, so Child adds T but skips Fill; Build runs Fill afterwards
			// with its button map.
			return (T)Child(name, parent, typeof(T), ui).GetComponent(typeof(T));
		}

		/// <summary>
		/// Sets the script's fields that are still empty as the editor would: a GameObject field is a
		/// child of that name (carrying the script of that name, if any), a "…Prefab" one a template, a
		/// component field a child with it, a Sprite a blank placeholder; each ClickX method is the click
		/// of the Button "ButtonX" (or of the object the buttons map names; "" is the script's own).
		/// </summary>
		static void Fill(MonoBehaviour script, Dictionary<string, string> buttons = null)
		{
			foreach (var field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				// A field is treated as empty when it compares equal to null as a Unity object,
				// destroyed objects included. Fields of other types then fall through to continue.
				if (field.GetValue(script) as Object != null) continue;
				var type = field.FieldType;
				object value;
				// Branches in order: a "…Prefab" GameObject drops its six-letter suffix, so
				// LoadingPrefab becomes template "Loading". Any other GameObject becomes a child,
				// a component becomes a child carrying it, and a Sprite becomes a 1×1 placeholder.
				if (type == typeof(GameObject) && field.Name.EndsWith("Prefab")) value = Template(field.Name.Substring(0, field.Name.Length - 6));
				else if (type == typeof(GameObject)) value = Child(field.Name, script.transform);
				else if (typeof(Component).IsAssignableFrom(type)) value = Child(field.Name, script.transform, type).GetComponent(type);
				else if (type == typeof(Sprite)) value = Sprite.Create(field.Name, new Vector2(1, 1), new Vector2(0.5f, 0.5f));
				else continue;
				field.SetValue(script, value);
			}
			// Only public, parameterless methods whose names start with Click are bound.
			foreach (var method in script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name.StartsWith("Click") && m.GetParameters().Length == 0))
			{
				string name;
				// Substring(5) drops "Click", so ClickRetry goes to "ButtonRetry".
				if (buttons == null || !buttons.TryGetValue(method.Name, out name)) name = "Button" + method.Name.Substring(5);
				// Reuses an existing child of that name, such as one Fill just made for a field;
				// otherwise it creates one, which gets a Button from its name.
				var target = name == "" ? script.gameObject : (script.transform.FindChild(name) != null ? script.transform.FindChild(name).gameObject : Child(name, script.transform));
				(target.GetComponent<Button>() ?? target.AddComponent<Button>()).onClick.AddPersistentListener(script, method.Name);
			}
		}

		/// <summary>
		/// The character dialog's selects, one a character, on the panel that its shop dialog hides; the
		/// first character is chosen at first, its frame alone on.
		/// </summary>
		static void CharacterDialog(DialogCharacterSelect dialog)
		{
			dialog.InitialSelectConfig = Characters()[0];
			Unlit(dialog.SpriteStarOff, dialog.ImageStar1, dialog.ImageStar2, dialog.ImageStar3);
			// Background is set on the DialogShop before Fill, so Fill keeps this panel.
			var panel = Child("Background", dialog.transform);
			var shop = Add<DialogShop>("DialogShop", dialog.transform);
			shop.Background = panel;
			Fill(shop);
			var selects = Characters().Select(config =>
			{
				var select = Add<CharacterSelect>("CharacterSelect" + config.Id, panel.transform);
				select.Config = config;
				// ButtonSelect is set before Fill with the config's Id, so each of the five
				// buttons has its own name.
				select.ButtonSelect = Child("ButtonSelect" + config.Id, select.transform);
				select.ImageSelected = dialog.ImageSelected;
				select.TextSelectedDescription = dialog.TextSelectedDescription;
				select.DialogShop = shop.gameObject;
				Fill(select);
				select.ImageSelectedFrame.GetComponent<Image>().sprite = Sprite.Create("ImageSelectedFrame", new Vector2(1, 1), new Vector2(0.5f, 0.5f));
				// Only the first character's frame starts on.
				select.ImageSelectedFrame.SetActive(config == dialog.InitialSelectConfig);
				return select;
			}).ToArray();
			// Each select is given the other four frames; for example select 1 gets frames 2 to 5.
			foreach (var select in selects) select.ImageSelectedFrameAnother = selects.Where(s => s != select).Select(s => s.ImageSelectedFrame).ToArray();
		}

		/// <summary>A template kept under the assets' holder, made once.</summary>
		static GameObject Template(string name)
		{
			var found = Assets().FindChild(name);
			if (found != null) return found.gameObject;
			var template = Child(name, Assets());
			// Child hid Dialog templates, so the template is turned on here; its inactive holder
			// still keeps it out of play.
			template.SetActive(true);
			// Only this template needs the extra wiring of selects and shop dialog.
			if (name == "DialogCharacterSelect") CharacterDialog(template.GetComponent<DialogCharacterSelect>());
			return template;
		}

		/// <summary>
		/// A UI object (RectTransform, Image, Text) under the parent, carrying the component given or the
		/// game's script of that name; a Button when named Button…; hidden when named Dialog….
		/// </summary>
		static GameObject Child(string name, Transform parent, Type component = null, bool ui = true)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			if (ui)
			{
				go.AddComponent<RectTransform>();
				go.AddComponent<Image>();
				go.AddComponent<Text>();
			}
			if (name.StartsWith("Button")) go.AddComponent<Button>();
			// With no component given, the script is found by the object's name.
			var script = component ?? game.GetType("Nyancopter." + name);
			// Skips names that match a non-component type, and does not add a script the object
			// already has.
			if (script != null && typeof(Component).IsAssignableFrom(script) && go.GetComponent(script) == null)
			{
				var added = go.AddComponent(script) as MonoBehaviour;
				// Only scripts found by name are filled here; a script passed in is left for the
				// caller, as Build does.
				if (added != null && component == null) Fill(added);
			}
			// Hidden last, after Fill has made its children.
			if (name.StartsWith("Dialog")) go.SetActive(false);
			return go;
		}
	}
}
