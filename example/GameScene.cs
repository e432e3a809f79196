// The console host builds the "game" scene (index 1) in code, and the prefabs that the game's scripts load or
// instantiate: levels under "Levels/NAME", platform blocks, pickups, obstacles, shields and effects. Art is blank.
using System.Collections.Generic;
using Soomla.Store.ViLStore;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VikingsInLove.Example
{
	/// <summary>
	/// Everything here is static and linked only through Build, which wires together the objects
	/// the helpers return. The order of Build's steps matters wherever one piece reads another. The
	/// HUD must exist before the game manager takes its mug counter, and the item prefabs before
	/// the item manager and the levels.
	/// </summary>
	static class GameScene
	{
		/// <summary>
		/// The viking spawns 1.1 above this line and the women 1.2 above it; the near scenery sits
		/// 1.2 below it.
		/// </summary>
		const float BottomY = -2.4f;     // the bottom platform layers
		const float UpperY = 0f;         // the upper platform layers
		/// <summary>
		/// Upper levels add it to every layer's y and lower levels subtract it. Asgard's clouds
		/// layer, for example, sits at -2.4 + 10 = 7.6 and Helheim's bottom layer at -2.4 - 10 =
		/// -12.4.
		/// </summary>
		const float LevelStep = 10f;     // how far Asgard is above, and Helheim below, the village
		/// <summary>
		/// Other layers scale it: the village's near scenery runs at 1.2 × 6 = 7.2, and Helheim's
		/// repeating backgrounds at 0.5 × 6 = 3.
		/// </summary>
		const float Speed = 6f;          // the platforms' scrolling speed: meters a second

		/// <summary>
		/// Builds the whole game scene once: camera, master manager when missing, audio, item
		/// prefabs, HUD, viking, managers, and then the seven level prefabs that the game loads by
		/// name.
		/// </summary>
		public static void Build()
		{
			// Tagging it MainCamera is what lets Camera.main find it on the next line.
			Make.Obj("Main Camera").AddComponent<Camera>().tag = "MainCamera";
			// Ten units back on z, so sprites at z 0 lie in front of the camera.
			Camera.main.transform.position = new Vector3(0, 0, -10);

			// started from the menu, the MasterManager is kept from there
			if (MasterManager.instance == null)
			{
				// Only when the scene runs on its own: a master manager of its own, with a card
				// manager holding no viking cards.
				GameObject master = Make.Obj("MasterManager");
				master.AddComponent<MasterManager>();
				// An empty array, not null, so the card list is there but has nothing in it.
				master.AddComponent<CardsManager>().vikingCards = new GameObject[0];
			}

			// One AudioManager, each of its sources on a child object of its own.
			Audio();
			// Made once here and shared: the item manager, the tutorial's obstacle and the village
			// and Helheim alternate blocks all use these same prefabs.
			ItemPrefabs items = new ItemPrefabs();
			// Must run before the mug counter wiring below, which takes the MugCounter added
			// inside the HUD.
			HUD hud = Hud();
			Make.Obj("MissionManager").AddComponent<MissionManager>();
			Player player = Viking();
			Transform layers = Make.Obj("Scrolling Layers").transform;

			// One object carries the game, tutorial and item managers together.
			GameObject managers = Make.Obj("GameManager");
			GameManager gm = managers.AddComponent<GameManager>();
			TutorialManager tutorial = managers.AddComponent<TutorialManager>();
			// the scene's value: HUD.Start reads it before TutorialManager.Start sets the player's choice
			tutorial.isOnTutorial = true;
			ItemManager im = managers.AddComponent<ItemManager>();
			gm.player = player;
			gm.scrollingLayers = layers;
			// The MugCounter component that Hud put on the mug counter image.
			gm.mugCounter = hud.mugCounterMug.GetComponent<MugCounter>();
			gm.runcloud = Make.Obj("Run Cloud");
			gm.runcloud.AddComponent<ParticleSystem>();
			gm.ambientParticles = Make.Obj("Ambient Particles");
			gm.updateCloudDistanceDelta = 0.1f;
			// Two identical blocks of six platforms starting at x -6, with the default platform
			// height of 0.6.
			gm.fallFromCloudsBlock = PlatformBlock("Fall From Clouds Block", "Platform Bottom", 6, -6f);
			gm.diveToDeadBlock = PlatformBlock("Dive To Dead Block", "Platform Bottom", 6, -6f);
			// Three platforms, thinner at 0.4, like the cloud levels' own blocks.
			gm.cloudsBlock = PlatformBlock("Clouds Block", "Platform Bottom", 3, 0, 0.4f);
			// The tutorial uses the same barrel prefab as the item manager's first obstacle.
			tutorial.obstaclePrefab = items.barrel;

			im.pickupPrefab = items.mug;
			// Only the statue of these three is deadly; see Obstacle below.
			im.obstaclePrefabs = new[] { items.barrel, items.statue, items.rollingBarrel };
			im.itemPositioning = new ItemManager.ItemPositioning { lowHeight = 0.8f, highHeight = 2.2f };
			im.obstaclePositioning = new ItemManager.ObstaclePositioning { height = 0.3f };
			// The heart has no minimum distance and a chance of 3, where every trophy and special
			// item below has 1.
			im.heart = Special(items.heart, 0, 3);
			// The sword and purple cup need a distance of 100, the golden cup and helmet 150.
			im.trophies = new[] { Special(items.sword, 100, 1), Special(items.purpleCup, 100, 1), Special(items.goldenCup, 150, 1), Special(items.helmet, 150, 1) };
			im.specialItems = new[] {
				Special(items.magnet, 50, 1), Special(items.chest, 100, 1), Special(items.hammer, 150, 1), Special(items.scythe, 150, 1),
				Special(items.shield, 50, 1), Special(items.meadBarrel, 100, 1), Special(items.beerBarrel, 100, 1) };
			// The portal is built as an obstacle, tagged "Portal Dead".
			im.portalPrefab = items.portal;

			// Seven level prefabs in all: two above, three in the middle, two below. Each name
			// gets a level object of its own.
			foreach (string name in new[] { "ASGARD", "GIANTS" }) Resources.Register("Levels/" + name, UpperLevel(name));
			// Harbor, village and ship come out the same apart from their names; the item prefabs
			// feed their dragon blocks.
			foreach (string name in new[] { "HARBOR", "VILLAGE", "SHIP" }) Resources.Register("Levels/" + name, MidLevel(name, items));
			foreach (string name in new[] { "HELHEIM", "FOREST" }) Resources.Register("Levels/" + name, LowerLevel(name, items));
		}

		/// <summary>
		/// Packs a prefab with its minimum distance and chance for the item manager's lists.
		/// </summary>
		static ItemManager.SpecialItem Special(Transform prefab, float minDistance, float chance)
		{
			return new ItemManager.SpecialItem { prefab = prefab, minDistance = minDistance, chance = chance };
		}

		/// <summary>
		/// Nine sources, each a child of "Audio"; none is given a clip here.
		/// </summary>
		static void Audio()
		{
			AudioManager audio = Make.Obj("Audio").AddComponent<AudioManager>();
			Transform t = audio.transform;
			audio.music = Make.Obj("Music", t).AddComponent<AudioSource>();
			audio.gameStartHorn = Make.Obj("Horn", t).AddComponent<AudioSource>();
			audio.bumpOnObject = Make.Obj("Bump", t).AddComponent<AudioSource>();
			audio.waterSplash = Make.Obj("Splash", t).AddComponent<AudioSource>();
			audio.breakObject = Make.Obj("Break", t).AddComponent<AudioSource>();
			audio.swipePower = Make.Obj("Swipe Power", t).AddComponent<AudioSource>();
			audio.pickupSpecial = Make.Obj("Pickup Special", t).AddComponent<AudioSource>();
			audio.pickupMug = Make.Obj("Pickup Mug", t).AddComponent<AudioSource>();
			audio.vikingRun = Make.Obj("Viking Run", t).AddComponent<AudioSource>();
		}

		// ---------------------------------------------------------------- the viking

		static Player Viking()
		{
			// scaled as the game's beer barrel growth expects (from 0.04 to 0.12): its own sizes are in 1/0.04 units
			const float V = 25f;
			// Starts at x -5 and y = -2.4 + 1.1 = -1.3, ahead of the women at x -9.5.
			GameObject go = Make.Obj("Viking", null, -5f, BottomY + 1.1f);
			// The scale is 1/25 = 0.04, so a local size of 0.8 × 25 = 20 shows as 0.8 world units.
			go.transform.localScale = new Vector3(1 / V, 1 / V, 1);
			go.tag = "Player";
			go.AddComponent<SpriteRenderer>().sprite = Make.Blank(0.8f * V, 1.2f * V);
			Rigidbody2D body = go.AddComponent<Rigidbody2D>();
			// Falls twice as fast as the default gravity.
			body.gravityScale = 2f;
			// The body box matches the sprite: 20 by 30 local units, or 0.8 by 1.2 in the world.
			Make.Box(go, 0.8f * V, 1.2f * V, true);
			go.AddComponent<Animator>();
			Player p = go.AddComponent<Player>();
			// Distance value for the mega jump, passed as is to the Player.
			p.DistCloudInMegaJump = 1f;

			// Local y -0.6 × 25 = -15 is 0.6 world units down: the bottom edge of the 1.2-high
			// body.
			GameObject feet = Make.Obj("Feet", go.transform, 0, -0.6f * V);
			feet.tag = "FootCollider";
			// 0.6 by 0.2 in the world, narrower than the 0.8-wide body.
			Make.Box(feet, 0.6f * V, 0.2f * V, false);
			feet.AddComponent<FootCollider>();
			// Centred on the viking, its box spans 8 by 6 world units once scaled down.
			GameObject magnet = Make.Obj("Mug Magnet Zone", go.transform);
			Make.Box(magnet, 8f * V, 6f * V, true);
			// A kinematic body of its own on the zone.
			magnet.AddComponent<Rigidbody2D>().isKinematic = true;
			magnet.AddComponent<MugMagnetZone>();

			// The trailing false makes these three start inactive.
			p.swipePowerEffect = Make.Obj("Swipe Power Effect", go.transform, 0, 0, false).transform;
			// 0.4 world units toward the run direction, at the front edge of the body.
			p.shieldAttachPoint = Make.Obj("Shield Attach Point", go.transform, 0.4f * V, 0).transform;
			p.hammer = Make.Obj("Hammer", go.transform, 0, 0.8f * V, false).transform;
			p.swordHand = Make.Obj("Sword Hand", go.transform, 0.4f * V, 0, false).transform;
			// Both feet points are children of Feet, 0.2 world units either side of its centre.
			p.leftFoot = Make.Obj("Left Foot", feet.transform, -0.2f * V, 0).transform;
			p.rightFoot = Make.Obj("Right Foot", feet.transform, 0.2f * V, 0).transform;
			// The after-image is sized in the viking's local units, 20 by 30.
			p.toClone = Engine.MakePrefab(Make.Sprite("viking after image", null, 0, 0, 0.8f * V, 1.2f * V).gameObject);

			// Five slots, one for each name in the list below.
			p.shieldPrefabs = new Transform[5];
			string[] shields = { "wooden shield", "viking shield", "metal shield", "silver shield", "gold shield" };
			for (int i = 0; i < shields.Length; i++)
			{
				// Shields are sized in world units (0.6 by 0.8), not in the viking's 1/0.04 units.
				SpriteRenderer s = Make.Sprite(shields[i], null, 0, 0, 0.6f, 0.8f);
				s.gameObject.AddComponent<Animator>();
				s.gameObject.AddComponent<Exploder>();
				Make.Box(s.gameObject, 0.6f, 0.8f, true).enabled = false;	// ItemIcons turns it off; off, it doesn't widen the viking
				Make.Obj("Shine", s.transform).AddComponent<ParticleSystem>();
				// Each shield prefab carries an Animator, an Exploder, a disabled box and a Shine
				// particle child.
				p.shieldPrefabs[i] = Engine.MakePrefab(s.gameObject).transform;
			}
			// Five effects; only the two pickup effects also carry ParticleAux.
			p.fxWaterSplash = Effect("water splash");
			p.fxPickupItem = Effect("pickup flash");
			p.fxPickupItem.AddComponent<ParticleAux>();
			p.fxPickupItem2 = Effect("pickup fireworks");
			p.fxPickupItem2.AddComponent<ParticleAux>();
			p.fxDeath = Effect("death");
			p.fxDestroyObstacle = Effect("obstacle destroyed");
			return p;
		}

		/// <summary>
		/// An effect is a bare particle-system object, named with the "CFXM " prefix and made into
		/// a prefab.
		/// </summary>
		static GameObject Effect(string name)
		{
			GameObject go = Make.Obj("CFXM " + name);
			go.AddComponent<ParticleSystem>();
			return Engine.MakePrefab(go);
		}

		// ---------------------------------------------------------------- pickups and obstacles

		class ItemPrefabs
		{
			/// <summary>
			/// Eighteen prefabs in all. jumpOutOfDead is used only by the Helheim levels' dragon
			/// blocks, and none of the others goes there.
			/// </summary>
			public Transform mug, barrel, statue, rollingBarrel, portal, heart, sword, purpleCup, goldenCup, helmet;
			public Transform magnet, chest, hammer, scythe, shield, meadBarrel, beerBarrel, jumpOutOfDead;

			/// <summary>
			/// The constructor builds every prefab, so one instance holds the full set.
			/// </summary>
			public ItemPrefabs()
			{
				// The mug is the only Pickup marked as not special, and the only one tagged
				// "Pickup".
				mug = Item<Pickup>("mug", 0.5f, 0.5f, false);
				mug.tag = "Pickup";
				// Barrel, statue, rolling barrel and portal are obstacles. Only the statue, twice
				// as tall at 1.6, is deadly.
				barrel = Obstacle("barrel", 0.8f, 0.8f, false);
				statue = Obstacle("statue", 0.8f, 1.6f, true);
				rollingBarrel = Obstacle("rolling barrel", 0.8f, 0.8f, false);
				// Added after Obstacle made the prefab, so the rolling barrel carries both
				// Obstacle and MovingObstacle.
				rollingBarrel.gameObject.AddComponent<MovingObstacle>();
				portal = Obstacle("portal", 1f, 2f, false);
				portal.tag = "Portal Dead";
				// A special item, like every item below it.
				heart = Item<Heart>("heart", 0.5f, 0.5f, true);
				sword = Trophy("sword", Pickup.EPICKUP.SWORD);
				purpleCup = Trophy("purple cup", Pickup.EPICKUP.PURPLECUP);
				goldenCup = Trophy("golden cup", Pickup.EPICKUP.GOLDENCUP);
				helmet = Trophy("helmet", Pickup.EPICKUP.HELMET);
				// Power-up sizes run from 0.6 to 0.8 wide. The barrels are 0.7 square and the
				// chest 0.8 by 0.6.
				magnet = Item<MugMagnet>("mug magnet", 0.6f, 0.6f, true);
				chest = Item<TreasureChest>("treasure chest", 0.8f, 0.6f, true);
				hammer = Item<ThorHammer>("thor hammer", 0.6f, 0.6f, true);
				scythe = Item<Scythe>("scythe", 0.6f, 0.6f, true);
				shield = Item<Shield>("shield", 0.6f, 0.6f, true);
				meadBarrel = Item<MeadBarrel>("mead barrel", 0.7f, 0.7f, true);
				beerBarrel = Item<BeerBarrel>("beer barrel", 0.7f, 0.7f, true);
				// The super version's sprite, the same 0.7 size as the plain one.
				beerBarrel.GetComponent<BeerBarrel>().superSprite = Make.Blank(0.7f, 0.7f);
				jumpOutOfDead = Item<JumpOutOfDead>("jump out of dead", 0.6f, 0.6f, true);
			}

			/// <summary>
			/// A sprite with a matching box, an Animator and the item component T, made into a
			/// prefab. The special flag is set on the component before the prefab is made.
			/// </summary>
			static Transform Item<T>(string name, float w, float h, bool special) where T : Item
			{
				SpriteRenderer r = Make.Sprite(name, null, 0, 0, w, h);
				Make.Box(r.gameObject, w, h, true);
				r.gameObject.AddComponent<Animator>();
				r.gameObject.AddComponent<T>().isSpecialItem = special;
				return Engine.MakePrefab(r.gameObject).transform;
			}

			/// <summary>
			/// Every trophy is a special 0.6 square item; only its pickup type differs.
			/// </summary>
			static Transform Trophy(string name, Pickup.EPICKUP type)
			{
				Transform t = Item<Trophy>(name, 0.6f, 0.6f, true);
				t.GetComponent<Trophy>().type = type;
				return t;
			}

			/// <summary>
			/// Like Item, but with no Animator: the Obstacle component takes the deadly flag, and
			/// an Exploder is added too.
			/// </summary>
			static Transform Obstacle(string name, float w, float h, bool deadly)
			{
				SpriteRenderer r = Make.Sprite(name, null, 0, 0, w, h);
				Make.Box(r.gameObject, w, h, true);
				r.gameObject.AddComponent<Obstacle>().isDeadly = deadly;
				r.gameObject.AddComponent<Exploder>();
				return Engine.MakePrefab(r.gameObject).transform;
			}
		}

		// ---------------------------------------------------------------- platforms and levels

		// A block of platforms side by side; x is where the block starts when it is a layer's first block.
		static PlatformBlock PlatformBlock(string name, string platformTag, int platforms, float x, float height = 0.6f, string blockTag = "Untagged")
		{
			// Each call makes a fresh 4-wide platform prefab, so no two blocks share one.
			SpriteRenderer platform = Make.Sprite("platform", null, 0, 0, 4f, height);
			// The platform's tag, "Platform Bottom" or "Platform Upper", is what the host's gap
			// finder looks for.
			platform.tag = platformTag;
			Make.Box(platform.gameObject, 4f, height, false);
			Engine.MakePrefab(platform.gameObject);

			// The block's own x; the start block uses -9, the two 6-platform blocks -6, and all
			// others 0.
			GameObject go = Make.Obj(name, null, x, 0);
			// Left Untagged, except for the two dragon blocks.
			go.tag = blockTag;
			PlatformBlock block = go.AddComponent<PlatformBlock>();
			block.platformSpriteConnections = go.AddComponent<PlatformSpriteConnections>();
			// An empty array, not null: the block has no sprite connections.
			block.platformSpriteConnections.platformSpriteRelativePositions = new PlatformSpriteConnections.PlatformSpriteConnection[0];
			block.platformSpritesPrefabs = new Transform[platforms];
			// Every slot holds the same platform transform, so a block of 4 lists one prefab four
			// times.
			for (int i = 0; i < platforms; i++) block.platformSpritesPrefabs[i] = platform.transform;
			// Returns the component from the prefab made here.
			return Engine.MakePrefab(go).GetComponent<PlatformBlock>();
		}

		/// <summary>
		/// A layer object at (0, y) under the level. Every layer gets the same pair of offsets, a
		/// level step apart in each direction: -LevelStep for a big jump and +LevelStep for a big
		/// dive.
		/// </summary>
		static T Layer<T>(string name, Transform level, float y, float speed) where T : ScrollingLayer
		{
			T layer = Make.Obj(name, level, 0, y).AddComponent<T>();
			layer.speed = speed;
			layer.bigJumpOffsetY = -LevelStep;
			layer.bigDiveOffsetY = LevelStep;
			return layer;
		}

		/// <summary>
		/// Minimum and maximum space between blocks. PlatformLayers come here too, which the
		/// language allows only because PlatformLayer derives from RandomLayer.
		/// </summary>
		static void Space(RandomLayer layer, float min, float max)
		{
			layer.minSpaceBetweenBlocks = min;
			layer.maxSpaceBetweenBlocks = max;
		}

		/// <summary>
		/// Scenery has no collider: a sprite that scrolls and nothing more.
		/// </summary>
		static ScrollingBlock Scenery(string name, float w, float h)
		{
			SpriteRenderer r = Make.Sprite(name, null, 0, 0, w, h);
			r.gameObject.AddComponent<ScrollingBlock>();
			return Engine.MakePrefab(r.gameObject).GetComponent<ScrollingBlock>();
		}

		// Asgard's clouds, above the village
		static GameObject UpperLevel(string name)
		{
			// The clouds layer sits at -2.4 + 10 = 7.6 and the upper clouds at 0 + 10 = 10, the
			// village's two rows one step up.
			Level level = Make.Obj(name).AddComponent<Level>();
			Transform t = level.transform;
			PlatformLayer clouds = Layer<PlatformLayer>("Clouds Layer", t, BottomY + LevelStep, Speed);
			// Two platforms per block, 0.4 high, with spaces of 1 to 2 between blocks.
			clouds.blocks = new ScrollingBlock[] { PlatformBlock("Cloud Block", "Platform Bottom", 2, 0, 0.4f) };
			// The only bottom layer in this file with obstacles turned off.
			clouds.hasObstacles = false;
			Space(clouds, 1f, 2f);
			RandomLayer upper = Layer<RandomLayer>("Upper Clouds Layer", t, UpperY + LevelStep, Speed);
			upper.blocks = new ScrollingBlock[] { PlatformBlock("Upper Cloud Block", "Platform Upper", 2, 0, 0.4f) };
			Space(upper, 3f, 6f);
			// An upper level fills only the cloud slots of its Level.
			level.cloudsLayer = clouds.gameObject;
			level.upperCloudsLayer = upper.gameObject;
			return level.gameObject;
		}

		// the village or harbour in the middle: where a run starts, with the women
		static GameObject MidLevel(string name, ItemPrefabs items)
		{
			Level level = Make.Obj(name).AddComponent<Level>();
			Transform t = level.transform;
			// 300 here against 200 in Helheim.
			level.distanceToAppearAlternatePlatform = 300;
			RandomLayer upper = Layer<RandomLayer>("Upper Platforms Layer", t, UpperY, Speed);
			upper.blocks = new ScrollingBlock[] { PlatformBlock("Upper Block", "Platform Upper", 2, 0) };
			// Only the village's upper layer sets firstBlockOffScreen.
			upper.firstBlockOffScreen = true;
			Space(upper, 4f, 8f);
			// At -2.4 - 1.2 = -3.6, below the platforms, and at 1.2 × 6 = 7.2 it moves faster than
			// them.
			RandomLayer near = Layer<RandomLayer>("Near Layer", t, BottomY - 1.2f, Speed * 1.2f);
			near.blocks = new[] { Scenery("boat", 3f, 1f), Scenery("rock", 1.5f, 1f) };
			Space(near, 2f, 6f);
			PlatformLayer bottom = Layer<PlatformLayer>("Bottom Platforms Layer", t, BottomY, Speed);
			// Two block kinds, of 4 and 6 platforms.
			bottom.blocks = new ScrollingBlock[] { PlatformBlock("Bottom Block", "Platform Bottom", 4, 0), PlatformBlock("Long Bottom Block", "Platform Bottom", 6, 0) };
			// Twelve platforms starting at x -9, the ground under the viking at the start. The
			// next line turns its obstacles off.
			bottom.startBlock = PlatformBlock("Start Block", "Platform Bottom", 12, -9f);
			((PlatformBlock)bottom.startBlock).supportsObstacles = false;
			Space(bottom, 3f, 4f);	// from the first platform's middle: gaps of 1 to 2

			// At -9.5 the women start 4.5 behind the viking, level with his start height of -1.2.
			GameObject women = Make.Obj("Women", t, -9.5f, BottomY + 1.2f);
			women.AddComponent<SpriteRenderer>().sprite = Make.Blank(1.5f, 1.2f);
			women.AddComponent<Animator>();
			Rigidbody2D body = women.AddComponent<Rigidbody2D>();
			// Kinematic with no gravity, so the women's own script moves them.
			body.isKinematic = true;
			body.gravityScale = 0f;
			WomenGroup group = women.AddComponent<WomenGroup>();
			group.closeInSpeed = 0.12f;
			// Middle and bottom are the same height, -1.2.
			group.middleY = group.bottomY = BottomY + 1.2f;

			// Tagged "Dragon Block", unlike every other block, and carrying Thor's hammer 6 units
			// along.
			PlatformBlock alternate = PlatformBlock("Dragon Block", "Platform Bottom", 4, 0, 0.6f, "Dragon Block");
			PlaceOn(alternate, items.hammer, 6f);
			level.alternatePlatform = alternate.gameObject;
			// The mid level fills the upper, near, bottom and women slots; cloudsLayer stays unset
			// here.
			level.upperPlatformsLayer = upper.gameObject;
			level.nearLayer = near.gameObject;
			level.bottomPlatformsLayer = bottom.gameObject;
			level.women = group;
			return level.gameObject;
		}

		// Helheim, the land of the dead below the village
		static GameObject LowerLevel(string name, ItemPrefabs items)
		{
			Level level = Make.Obj(name).AddComponent<Level>();
			Transform t = level.transform;
			// The alternate block is offered at 200, sooner than the village's 300.
			level.distanceToAppearAlternatePlatform = 200;
			// The village's rows one step down: upper at -10, bottom at -12.4.
			RandomLayer upper = Layer<RandomLayer>("Upper Platforms Layer", t, UpperY - LevelStep, Speed);
			upper.blocks = new ScrollingBlock[] { PlatformBlock("Dead Upper Block", "Platform Upper", 2, 0) };
			// addBlocks is false on both of Helheim's platform layers.
			upper.addBlocks = false;
			Space(upper, 4f, 8f);
			PlatformLayer bottom = Layer<PlatformLayer>("Bottom Platforms Layer", t, BottomY - LevelStep, Speed);
			bottom.blocks = new ScrollingBlock[] { PlatformBlock("Dead Bottom Block", "Platform Bottom", 4, 0) };
			// Helheim's bottom layer is the only one given an end block, of 2 platforms.
			bottom.endBlock = PlatformBlock("Dead End Block", "Platform Bottom", 2, 0);
			bottom.addBlocks = false;
			Space(bottom, 3f, 4f);	// from the first platform's middle: gaps of 1 to 2
			// Three repeating layers at -13.6, -10 and -8, all at half speed.
			Repeat("Near Layer", t, BottomY - LevelStep - 1.2f);
			Repeat("Background Layer", t, -LevelStep);
			Repeat("Background 2 Layer", t, 2f - LevelStep);
			// Fog is a plain sprite under the level, with no scrolling component.
			Make.Sprite("Fog Layer", t, 0, BottomY - LevelStep, 18f, 2f);

			// The same dragon-block shape as the village's, carrying the jump-out-of-dead item
			// instead of the hammer.
			PlatformBlock alternate = PlatformBlock("Dead Dragon Block", "Platform Bottom", 4, 0, 0.6f, "Dragon Block");
			PlaceOn(alternate, items.jumpOutOfDead, 6f);
			level.alternatePlatform = alternate.gameObject;
			// Upper and bottom are the only layer slots a lower level fills.
			level.upperPlatformsLayer = upper.gameObject;
			level.bottomPlatformsLayer = bottom.gameObject;
			return level.gameObject;
		}

		/// <summary>
		/// Three 18-wide sprites as live children of the layer, not prefabs like the other layers'
		/// blocks.
		/// </summary>
		static void Repeat(string name, Transform level, float y)
		{
			RepeatLayer layer = Layer<RepeatLayer>(name, level, y, Speed * 0.5f);
			// Exactly three blocks, filled by the loop below.
			layer.blocks = new ScrollingBlock[3];
			for (int i = 0; i < 3; i++)
			{
				SpriteRenderer r = Make.Sprite(name + " " + i, layer.transform, 0, 0, 18f, 2f);
				layer.blocks[i] = r.gameObject.AddComponent<ScrollingBlock>();
			}
		}

		// an item that a block always carries (the alternate platforms' ways to another level)
		static void PlaceOn(PlatformBlock block, Transform prefab, float x)
		{
			// Instantiate appends "(Clone)" to the name, so the next line restores the prefab's
			// name.
			Transform item = Object.Instantiate(prefab);
			item.name = prefab.name;
			item.parent = block.transform;
			// Six units along the block and 1.1 up, in the block's local space.
			item.localPosition = new Vector3(x, 1.1f, 0);
			Engine.MakePrefab(item.gameObject);	// part of the block prefab, not a live object of the scene
		}

		// ---------------------------------------------------------------- the HUD

		static HUD Hud()
		{
			// A 1280 by 720 canvas centred at (640, 360).
			RectTransform canvas = Make.UI("HUD", null, 640, 360, 1280, 720);
			HUD hud = canvas.gameObject.AddComponent<HUD>();
			Make.Text("Countdown", canvas, "", 0, 100).gameObject.AddComponent<PauseCountdown>();

			RectTransform info = Make.UI("Game Info", canvas, 0, 0, 1280, 720);
			hud.gameInfoParent = info.gameObject;
			// The lambda looks GameManager.Instance up at click time. That matters because Hud
			// runs before Build adds the GameManager.
			hud.pauseButton = Make.Button("Pause", info, () => GameManager.Instance.OnPauseClicked(), "II", -580, 300).GetComponent<RectTransform>();
			hud.heartBarBackground = Make.Image("Heart Bar Background", info, -300, 300).GetComponent<RectTransform>();
			Image heartBar = Make.Image("Heart Bar", info, -300, 300);
			// Fill 0, so the heart bar starts empty.
			heartBar.fillAmount = 0;
			heartBar.gameObject.AddComponent<Animator>();
			heartBar.gameObject.AddComponent<HeartBar>();
			Make.Obj("Heart Bar Sparks", heartBar.transform).AddComponent<ParticleSystem>();
			hud.heartBar = heartBar.GetComponent<RectTransform>();
			Text distance = Make.Text("Distance", info, "", 0, 300);
			distance.gameObject.AddComponent<DistanceCounter>();
			hud.distance = distance.GetComponent<RectTransform>();
			hud.mugCounterPanel = Make.UI("Mug Counter Panel", info, 450, 300);
			Image mug = Make.Image("Mug Counter", hud.mugCounterPanel, -60, 0);
			mug.gameObject.AddComponent<Animator>();
			MugCounter counter = mug.gameObject.AddComponent<MugCounter>();
			// The mug count text starts at "0".
			counter.mugCounterText = Make.Text("Mugs", hud.mugCounterPanel, "0", 40, 0);
			counter.pas = Make.Obj("Mug Sparks", mug.transform).AddComponent<ParticleSystem>();
			hud.mugCounterMug = mug.GetComponent<RectTransform>();
			hud.mugParticleSystem = Make.Obj("Mission Mugs", info).AddComponent<ParticleSystem>();
			Make.Text("FPS", info, "", 560, -330).gameObject.AddComponent<FPSCounter>();

			hud.itemIcons = Make.UI("Item Icons", info, 0, 220, 400, 80).gameObject.AddComponent<ItemIcons>();
			// Four empty icon slots, 100 apart at x -150, -50, 50 and 150.
			for (int i = 0; i < 4; i++)
			{
				Image icon = Make.Image("Icon " + (i + 1), hud.itemIcons.transform, -150 + 100 * i, 0);
				icon.sprite = null;
				// No sprite and alpha 0: invisible until given an icon.
				icon.color = new Color(1, 1, 1, 0);
				icon.gameObject.AddComponent<Animator>();
				Make.Text("Count", icon.transform);
				Make.Obj("Sparks", icon.transform).AddComponent<ParticleSystem>();
			}

			// Nine tutorial panels; only jump and glide get checkboxes.
			hud.tutorialJump = Tutorial("Tutorial Jump", canvas, "Tap to jump, tap again in the air to jump twice", true);
			hud.tutorialGlide = Tutorial("Tutorial Glide", canvas, "Hold while falling to glide", true);
			hud.tutorialJumpToUpper = Tutorial("Tutorial Jump To Upper", canvas, "Jump up to the upper platforms", false);
			hud.tutorialSlideDown = Tutorial("Tutorial Slide Down", canvas, "Swipe down to go back down", false);
			hud.tutorialHearts = Tutorial("Tutorial Hearts", canvas, "Collect hearts to fill the bar", false);
			hud.tutorialSlideRight = Tutorial("Tutorial Slide Right", canvas, "Heart bar full: swipe right to dash", false);
			hud.tutorialSlideRight2 = Tutorial("Tutorial Slide Right 2", canvas, "Swipe right to smash the obstacle", false);
			hud.tutorialReady = Tutorial("Tutorial Ready", canvas, "Ready?", false);
			hud.tutorialGo = Tutorial("Tutorial Go", canvas, "GO!", false);
			// Like the pause button, the lambda finds TutorialManager.Instance only when clicked;
			// the button starts hidden.
			hud.tutorialSkip = Make.Button("Skip Tutorial", canvas, () => TutorialManager.Instance.OnSkipClicked(), "Skip", 560, 300, false).GetComponent<RectTransform>();

			RectTransform banner = Make.UI("Mission Complete", canvas, 0, 150);
			MissionComplete complete = banner.gameObject.AddComponent<MissionComplete>();
			complete.messageText = Make.Text("Text", banner);
			hud.missionCompleteText = complete.messageText;

			hud.white_background = Make.Image("White Background", canvas, 0, 0, false).gameObject;
			hud.pauseMenu = PauseMenu(canvas);
			hud.controlTunning = ControlTuner(canvas);
			// Built before the end screen, which is handed the store.
			StoreInGame store = Store(canvas, hud);
			hud.endScreen = EndScreen(canvas, store);
			hud.continueScreen = ContinueScreen(canvas, hud);
			// Two hidden loading images, with a hidden text and shield beside them.
			hud.loadingScreens = new[] { Make.Image("Loading Screen 1", canvas, 0, 0, false).gameObject, Make.Image("Loading Screen 2", canvas, 0, 0, false).gameObject };
			hud.loadingText = Make.Text("Loading Text", canvas, "Loading...", 0, -80, false);
			hud.loadingShield = Make.Image("Loading Shield", canvas, 0, 0, false).gameObject;
			hud.loadingShield.AddComponent<Animator>();
			return hud;
		}

		/// <summary>
		/// A hidden 800 by 200 panel with its text, and three toggles at x -60, 0 and 60 when
		/// checkboxes is set. The UIFaderGroup on the panel is what the HUD keeps.
		/// </summary>
		static UIFaderGroup Tutorial(string name, Transform canvas, string text, bool checkboxes)
		{
			RectTransform t = Make.UI(name, canvas, 0, 0, 800, 200, false);
			Make.Text("Tutorial Text", t, text);
			if (checkboxes)
			{
				RectTransform group = Make.UI("Checkboxes", t, 0, -60);
				for (int i = 0; i < 3; i++) Make.UI("Checkbox " + (i + 1), group, -60 + 60 * i, 0).gameObject.AddComponent<Toggle>();
				group.gameObject.AddComponent<TutorialCheckboxGroup>();
			}
			return t.gameObject.AddComponent<UIFaderGroup>();
		}

		/// <summary>
		/// Hidden at first. It holds three mission rows at y 150, 70 and -10 and three buttons
		/// along y -200.
		/// </summary>
		static PauseMenu PauseMenu(Transform canvas)
		{
			RectTransform t = Make.UI("Pause Menu", canvas, 0, 0, 900, 600, false);
			PauseMenu menu = t.gameObject.AddComponent<PauseMenu>();
			Make.Text("Paused", t, "Paused", 0, 250);
			menu.missionText = new MissionText[3];
			for (int i = 0; i < 3; i++)
			{
				MissionText m = Make.UI("Mission " + (i + 1), t, 0, 150 - 80 * i, 800, 60).gameObject.AddComponent<MissionText>();
				m.description = Make.Text("Description", m.transform, "", -150, 0);
				m.progress = Make.Text("Progress", m.transform, "", 300, 0);
				menu.missionText[i] = m;
			}
			// Resume calls the same OnPauseClicked as the HUD's pause button.
			Make.Button("Resume", t, () => GameManager.Instance.OnPauseClicked(), "Resume", -250, -200);
			Make.Button("Restart", t, menu.Restart, "Restart", 0, -200);
			Make.Button("Main Menu", t, menu.GoToMainMenu, "Main menu", 250, -200);
			return menu;
		}

		/// <summary>
		/// Three sliders named maxTapTime, swipeH and swipeV, each with a label named after it plus
		/// "ValueLabel", 300 apart. ControlTunner goes on last, after these children exist.
		/// </summary>
		static RectTransform ControlTuner(Transform canvas)
		{
			RectTransform t = Make.UI("Control Tuner", canvas, 0, -300, 900, 100, false);
			string[] names = { "maxTapTime", "swipeH", "swipeV" };
			for (int i = 0; i < names.Length; i++)
			{
				Make.UI(names[i], t, -300 + 300 * i, 0).gameObject.AddComponent<Slider>();
				Make.Text(names[i] + "ValueLabel", t, "", -300 + 300 * i, -40);
			}
			t.gameObject.AddComponent<ControlTunner>();
			return t;
		}

		/// <summary>
		/// The screen object stays active while its Continue Panel starts hidden.
		/// </summary>
		static ContinueScreen ContinueScreen(Transform canvas, HUD hud)
		{
			RectTransform t = Make.UI("Continue Screen", canvas, 0, 0, 900, 600);
			ContinueScreen screen = t.gameObject.AddComponent<ContinueScreen>();
			screen.hud = hud;
			screen.continueParent = Make.UI("Continue Panel", t, 0, 0, 900, 600, false).gameObject;
			Transform p = screen.continueParent.transform;
			Make.Text("Continue?", p, "Continue?", 0, 200);
			screen.countdownText = Make.Text("Continue Countdown", p, "", 0, 100);
			screen.livesText = Make.Text("Lives", p, "", 0, 0);
			Make.Button("Continue", p, screen.Continue, "Use a life", -150, -150);
			Make.Button("Skip", p, screen.Skip, "Skip", 150, -150);
			return screen;
		}

		/// <summary>
		/// Hidden at first; the panel's own Image serves as its background.
		/// </summary>
		static EndScreen EndScreen(Transform canvas, StoreInGame store)
		{
			RectTransform t = Make.UI("End Screen", canvas, 0, 0, 1280, 720, false);
			EndScreen end = t.gameObject.AddComponent<EndScreen>();
			end.store = store;
			end.imageBG = t.gameObject.AddComponent<Image>();
			end.newCardEndScreen = Make.Blank();
			end.newBest = Make.Text("New Best", t, "New best!", 0, 280, false).gameObject;
			end.newBest.AddComponent<Animator>();
			end.scoreBoost = Make.Text("Score Boost", t, "", 0, 240).gameObject;
			end.scoreBoost.AddComponent<Animator>().AddEvent("score_boost", 0.5f, "PlayParticles");    // the clip's event
			end.scoreBoost.AddComponent<ScoreBoost>().ps = Make.Obj("Boost Sparks", t).AddComponent<ParticleSystem>();
			end.currentDistance = Make.Text("Distance", t, "", -200, 150);
			end.currentMugs = Make.Text("Beers", t, "", -200, 80);
			end.bestDistance = Make.Text("Best Distance", t, "", 200, 150);
			end.totalMugs = Make.Text("Total Beers", t, "", 200, 80);
			end.totalLives = Make.Text("Total Lives", t, "", 200, 10);
			// Two hidden objects, a text and a badge, each given an Animator in the next line.
			end.NewStuff = new[] { Make.Text("New Cards", t, "New cards!", 0, -60, false).gameObject, Make.Image("New Cards Badge", t, 300, -200, false).gameObject };
			foreach (GameObject g in end.NewStuff) g.AddComponent<Animator>();
			end.doubleMugsButton = Make.Button("Double Beers", t, end.ShowVideoPopup, "Double your beers", 0, -120);
			Make.Button("Play Again", t, end.PlayAgain, "Play again", -300, -250);
			Make.Button("Open Store", t, end.OpenStore, "Store", 0, -250);
			Make.Button("Main Menu", t, end.GoToMainMenu, "Main menu", 300, -250);
			return end;
		}

		// ---------------------------------------------------------------- the in-game store

		static StoreInGame Store(Transform canvas, HUD hud)
		{
			RectTransform t = Make.UI("Store", canvas, 0, -1260, 1280, 720);
			StoreInGame store = t.gameObject.AddComponent<StoreInGame>();
			store.title = Make.Text("Store Title", t, "", 0, 320);
			store.mugs = Make.Text("Store Beers", t, "", -400, 320);
			store.lives = Make.Text("Store Lives", t, "", 400, 320);
			Make.Button("Back", t, store.Back, "Back", -580, 320);

			store.storeParent = Make.UI("Store Menu", t).gameObject;
			Transform menu = store.storeParent.transform;
			Make.Button("Power Ups", menu, () => store.ShowPowerups(), "Power ups", -300, 100);
			Make.Button("Shields", menu, () => store.ShowShields(), "Shields", 0, 100);
			Make.Button("Free Beer", menu, () => store.ShowFreeBeer(), "Free beer", 300, 100);
			Make.Button("Cards", menu, () => store.ShowCards(), "Cards", -300, -100);
			Make.Button("Buy Beer", menu, store.ShowBuyBeer, "Buy beer", 0, -100);
			Make.Button("Buy Lives", menu, store.ShowHearts, "Buy lives", 300, -100);

			store.powerUpsParent = Panel("Power Ups Panel", t);
			// Eight power-up bars, each with a name, a key, the flag false, a price from 100 to
			// 400 and its buy method.
			Make.StoreBar(store.powerUpsParent.transform, "Super Mug", "superMugActive", false, 100, store.BuySuperMug);
			Make.StoreBar(store.powerUpsParent.transform, "Super Beer Barrel", "superBeerActive", false, 150, store.BuySuperBeer);
			Make.StoreBar(store.powerUpsParent.transform, "Super Magnet", "superMagnetActive", false, 150, store.BuySuperMagnet);
			Make.StoreBar(store.powerUpsParent.transform, "Super Shield", "superShieldActive", false, 200, store.BuySuperShield);
			Make.StoreBar(store.powerUpsParent.transform, "Score Booster", "scoreBoosterActive", false, 250, store.BuyScoreBooster);
			Make.StoreBar(store.powerUpsParent.transform, "Odins Helmet", "odinHelmetActive", false, 300, store.BuyOdinsHelmet);
			Make.StoreBar(store.powerUpsParent.transform, "Purple Cup", "purpleCupActive", false, 300, store.BuyPurpleCup);
			Make.StoreBar(store.powerUpsParent.transform, "Golden Cup", "goldenCupActive", false, 400, store.BuyGoldCup);

			store.shieldsParent = Panel("Shields Panel", t);
			Make.ShieldBars(store.shieldsParent.transform);

			store.freeBeerParent = Panel("Free Beer Panel", t);
			store.heartsParent = Panel("Lives Panel", t);
			Transform lives = store.heartsParent.transform;
			// Six lives packs and, further down, five beer packs, each handed its store buy
			// method.
			Make.LivesButtons(lives, store.buy5Hearts, store.buy12Hearts, store.buy25Hearts, store.buy50Hearts, store.buy100Hearts, store.buy300Hearts);
			store.buyBeerParent = Panel("Beer Panel", t);
			Transform beer = store.buyBeerParent.transform;
			Make.BeerButtons(beer, store.buy2500Beers, store.buy7500Beers, store.buy15000Beers, store.buy50000Beers, store.buy100000Beers);

			// active in the scene, as the level cards must be awake when HUD.Start fills them; the store's Show hides it
			store.cardsParent = Make.UI("Cards Panel", t, 0, 0, 1280, 500).gameObject;
			Transform cards = store.cardsParent.transform;
			Make.Button("Characters", cards, store.ShowCharacters, "Characters", -200, 250);
			Make.Button("Levels", cards, store.ShowLevels, "Levels", 200, 250);
			store.charactersParent = Make.UI("Characters Panel", cards).gameObject;
			// Two character cards built by the menu scene's helper, at x -300 and 300.
			store.characters = new[] {
				MenuScene.CharacterCardObject(store.charactersParent.transform, store, CharacterLoader.ETHEME.BJORN, -300),
				MenuScene.CharacterCardObject(store.charactersParent.transform, store, CharacterLoader.ETHEME.HELGA, 300) };
			store.levelsParent = Make.UI("Levels Panel", cards, 0, 0, 1280, 400).gameObject;
			// Five level cards 250 apart from x -500 to 500. Each has a target distance and a beer
			// cost; the harbor card, placed last, is the cheapest at 250 m and 50. The list goes
			// to the HUD, which is why Store takes it.
			hud.LevelCards = new[] {
				LevelCardObject(store, LevelCard.E_LEVELS.VILLAGE, LevelCard.E_LEVEL_CAT.MID, 500, 100, -500),
				LevelCardObject(store, LevelCard.E_LEVELS.GIANTS, LevelCard.E_LEVEL_CAT.UPPER, 1000, 200, -250),
				LevelCardObject(store, LevelCard.E_LEVELS.SHIP, LevelCard.E_LEVEL_CAT.MID, 1500, 300, 0),
				LevelCardObject(store, LevelCard.E_LEVELS.FOREST, LevelCard.E_LEVEL_CAT.LOWER, 2000, 400, 250),
				LevelCardObject(store, LevelCard.E_LEVELS.HARBOR, LevelCard.E_LEVEL_CAT.MID, 250, 50, 500) };

			// the popup is the whole game's (end screen, continue, quit), not only the store's: it shows with the store hidden
			store.popupParent = Make.Popup("Store Popup", canvas, out store.popUpTitle, out store.popUpText1, out store.popUpText2, store.ConfirmPopup, store.CancelPopup);

			// the free beer video is the end screen's
			return store;
		}

		/// <summary>
		/// Every store panel starts hidden, 1280 by 500.
		/// </summary>
		static GameObject Panel(string name, Transform parent)
		{
			return Make.UI(name, parent, 0, 0, 1280, 500, false).gameObject;
		}



		/// <summary>
		/// The card is added only after Make.Button, so the listener is wired afterwards; both the
		/// card and its inner action button call ButtonClick.
		/// </summary>
		static LevelCard LevelCardObject(StoreInGame store, LevelCard.E_LEVELS level, LevelCard.E_LEVEL_CAT category, int meters, int beers, float x)
		{
			Button cardButton = Make.Button("Level " + level, store.levelsParent.transform, null, null, x, 0);
			LevelCard card = cardButton.gameObject.AddComponent<LevelCard>();
			cardButton.onClick.AddListener(card.ButtonClick);
			card.store = store;
			card.identifier = level;
			card.category = category;
			card.targetMeters = meters;
			card.beerCost = beers;
			card.lockedImage = Make.Image("Locked", cardButton.transform).gameObject;
			// The unlocked face is the level's enum name as text; the locked face is an image.
			card.unlockedImage = Make.Text("Level", cardButton.transform, level.ToString(), 0, 50).gameObject;
			Button action = Make.Button(level + " Button", cardButton.transform, card.ButtonClick, null, 0, -150);
			card.button = action.gameObject;
			card.buttonText = Make.Text("Button Text", action.transform);
			card.costText = Make.Text("Cost", cardButton.transform, "", 0, -200);
			return card;
		}
	}
}
