// The start's placeholder prefabs: for every path the code loads, a blank object with the components its callers get.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public static class Prefabs
{
	// Layers: 2 furniture bodies (footprints, not touched), 9 coins, 30 notes, 31 emoticons.
	public const int BodyLayer = 2, CoinLayer = 9, NoteLayer = 30, EmoticonLayer = 31;

	/// <summary>
	/// Each Reg maps a resource path to a factory for its placeholder. The paths come from the XML
	/// files under EngineHost.ResourcesPath plus a few fixed ones, and the foreach variables
	/// captured by the factories are fresh on each iteration.
	/// </summary>
	public static void Register()
	{
		foreach (XElement e in Data("GenericItemData", "ItemGenericData")) {
			string asset = (string)e.Element("assetPath");
			// A missing categoryIndex becomes -1, which Item builds as a bare object; a
			// non-numeric one throws.
			int cat = int.Parse((string)e.Element("categoryIndex") ?? "-1");
			if (!string.IsNullOrEmpty(asset))
				Reg("prefabs/" + asset, () => Item(cat, asset));
		}
		Reg("prefabs/customers/customer_0", () => CustomerModel("customer_0"));
		foreach (string a in Values("VIPData", "assetPath"))
			Reg("prefabs/" + a, () => CustomerModel(Path.GetFileName(a)));
		Reg("prefabs/notes/normalNote", () => Note("normalNote"));
		Reg("prefabs/notes/actionNote", () => Note("actionNote"));
		// The heart effect carries a ParticleEmitter, while the gift effect is an empty object.
		Reg(Customer.HappyEffPath, () => { GameObject g = new GameObject("particle_heart"); g.AddComponent<ParticleEmitter>(); return g; });
		Reg("particle/event/particle_gift", () => new GameObject("particle_gift"));
		foreach (string m in Values("InteractiveEventDatas", "modelPath"))
			Reg(m, () => EventModel(Path.GetFileName(m)));
		// A building without buildingModelPath gives a null path, which Reg drops. The factory
		// adds a looping AudioSource and a clip named after the building.
		foreach (XElement b in Data("EnviromentData", "BuildingData")) {
			string name = (string)b.Element("buildingName");
			Reg((string)b.Element("buildingModelPath"), () => {
				GameObject g = new GameObject(name);
				g.AddComponent<BuildingInfo>();
				EnviromentBuildingSFXController sfx = g.AddComponent<EnviromentBuildingSFXController>();
				sfx.audioSource = g.AddComponent<AudioSource>();
				sfx.audioSource.loop = true;
				sfx.audioClip = new AudioClip { name = name };
				return g;
			});
		}
		foreach (string p in new[] { CoinsRewardCreator.OnlineCoinPath, CoinsRewardCreator.OfflineCoinPath, CoinsRewardCreator.PremiumCoinPath })
			Reg(p, () => Coin(Path.GetFileName(p)));
		foreach (string p in new[] { RecieveAndSpendCoinEffController.GainCoinsEffPath, RecieveAndSpendCoinEffController.GainPremiumCoinsEffPath })
			Reg(p, () => { GameObject g = new GameObject(Path.GetFileName(p)); Child<TextMesh>(g, "Text"); return g; });
		Reg(RewardStarCreator.PrefabPath, () => new GameObject("rewardStar"));
		Reg(ProductProgressCompleteRewardStar.PrefabPath, () => new GameObject("productRewardStar"));
		foreach (string id in Values("StaffData", "staffID"))
			Reg("prefabs/staff/" + id, () => {
				GameObject g = new GameObject(id);
				Staff st = g.AddComponent<Staff>();
				g.AddComponent<SimpleWalkAgentComponent>();
				st.animationStaff = g.AddComponent<Animation>();
				// The carry point sits 1 unit up and 0.3 forward of the staff's origin.
				st.carryPoint = Child<Transform>(g, "CarryPoint", new Vector3(0, 1, 0.3f));
				return g;
			});
		for (int i = 0; i < 2; i++) {
			// lv copies i because one for variable is shared by all the closures. Without the
			// copy, both cars would read i after the loop ends (2) and get level 5 instead of 1
			// and 3.
			int lv = 1 + 2 * i;
			Reg("prefabs/cars/car_" + i, () => {
				GameObject g = new GameObject("car");
				EnviromentCarInfo info = g.AddComponent<EnviromentCarInfo>();
				info.maxSpeed = 3;
				info.unlockLv = lv;
				info.carAudioSource = g.AddComponent<AudioSource>();
				info.carAudioClip = new AudioClip { name = "car_" + lv };
				return g;
			});
		}
	}

	/// <summary>
	/// Null or empty paths register nothing, so data entries without a path are skipped without
	/// notice.
	/// </summary>
	static void Reg(string path, Func<GameObject> make)
	{
		if (!string.IsNullOrEmpty(path))
			EngineHost.RegisterPrefab(path, make);
	}

	static IEnumerable<XElement> Data(string file, string element)
	{
		string path = Path.Combine(EngineHost.ResourcesPath, "XML", file + ".xml");
		// Matches the element at any depth. A missing file gives an empty list, so its prefabs or
		// anchors simply don't appear.
		return File.Exists(path) ? XDocument.Load(path).Descendants(element).ToList() : new List<XElement>();
	}

	// The values a data file lists under element (item paths, anchor names …).
	public static IEnumerable<string> Values(string file, string element)
	{
		// Values are trimmed, blanks dropped and duplicates removed, so a path listed by several
		// entries is registered or anchored once.
		return Data(file, element).Select(e => e.Value.Trim()).Where(v => v != "").Distinct().ToList();
	}

	static T Child<T>(GameObject parent, string name, Vector3 at = default(Vector3)) where T : Component
	{
		GameObject g = new GameObject(name);
		g.layer = parent.layer;
		g.transform.SetParent(parent.transform, false);
		g.transform.localPosition = at;
		// GetComponent comes first because every object already has a Transform, which can't be
		// added twice; Child<Transform> therefore returns the new object's own transform.
		return g.GetComponent<T>() ?? g.AddComponent<T>();
	}

	static List<EntrancePoint> Entrances(GameObject go, params Vector3[] at)
	{
		// The points are named EntrancePoint0, EntrancePoint1 and so on, in the order the
		// positions are given.
		return at.Select((p, i) => Child<EntrancePoint>(go, "EntrancePoint" + i, p)).ToList();
	}

	// A piece of furniture: a body (collider, footprint) on the floor grid, its facility
	// component and a selectable part above it that design mode picks.
	static GameObject Item(int cat, string asset)
	{
		GameObject go = new GameObject(Path.GetFileName(asset));
		go.layer = BodyLayer;
		// Walls (4), tiles (5) and categories outside 0 to 7, including -1 for a missing category,
		// get no collider, facility or selectable part.
		if (cat == 4 || cat == 5 || cat < 0 || cat > 7) {
			if (cat == 4) go.AddComponent<Wall>();
			if (cat == 5) go.AddComponent<Tile>();
			return go;
		}
		BoxCollider body = go.AddComponent<BoxCollider>();
		// Category 2 hangs on a wall: a 0.2-deep box pushed back to z -0.4 and no footprint. The
		// other categories get a unit cube standing on the floor, with its centre at y 0.5.
		body.center = new Vector3(0, 0.5f, cat == 2 ? -0.4f : 0);
		body.size = cat == 2 ? new Vector3(1, 1, 0.2f) : Vector3.one;
		if (cat != 2)
			go.AddComponent<FootprintComponent>();
		// Categories 0, 1, 2, 6 and 7 have branches of their own, so only category 3 reaches the
		// robot test. A category 3 asset without "robot" becomes a ground decoration.
		bool robot = asset.Contains("robot");
		Component main;
		// A category 0 asset whose path contains "host" becomes the host table. Other category 0
		// assets become tables that can own up to four chairs.
		if (cat == 0 && asset.Contains("host")) {
			HostTable h = go.AddComponent<HostTable>();
			h.entrancePoints = Entrances(go, new Vector3(-1, 0, 0), new Vector3(0, 0, 1));
			h.stayPoint = Child<StayPoint>(go, "StayPoint", new Vector3(1, 0, 0));
			h.focusPoint = Child<Transform>(go, "FocusPoint");
			h.staffDutyStatus = new StaffDutyStatus();
			main = h;
		}
		else if (cat == 0) {
			Table t = go.AddComponent<Table>();
			t.attachPoint = Child<AttachPoint>(go, "AttachPoint", new Vector3(0, 0.5f, 0));
			t.maxNumChairsToOwn = 4;
			t.staffDutyStatus = new StaffDutyStatus();
			main = t;
		}
		else if (cat == 1) {
			Chair c = go.AddComponent<Chair>();
			c.tablePoint = Child<Transform>(go, "TablePoint", new Vector3(0, 0, 1));
			c.stayPoint = Child<StayPoint>(go, "StayPoint");
			c.entrancePoints = Entrances(go, new Vector3(-1, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 0, -1));
			c.checkTableMask = -1;
			main = c;
		}
		else if (cat == 2) main = go.AddComponent<WallDecoration>();
		else if (cat == 6) main = go.AddComponent<ProductCreator>();
		else if (cat == 7) main = go.AddComponent<ProductCounter>();
		else if (robot) {
			FunctionalGameObject f = go.AddComponent<FunctionalGameObject>();
			go.AddComponent<Animation>();
			if (asset.Contains("coin")) {
				MagneticHelper m = go.AddComponent<MagneticHelper>();
				m.itemType = FunctionalItemType.PickAllCoins;
				m.rewardMagnet = Child<RewardMagnet>(go, "RewardMagnet", new Vector3(0, 0.5f, 0));
				// The magnet's mask holds the coin layer alone: 1 << 9 = 512.
				m.rewardMagnet.layers = 1 << CoinLayer;
				m.rewardMagnet.magnetic = m.rewardMagnet.gameObject.AddComponent<Magnetic>();
				m.rewardMagnet.gameObject.AddComponent<BoxCollider>().isTrigger = true;
				m.rewardMagnet.gameObject.AddComponent<Rigidbody>();
				f.functionalItem = m;
			}
			else {
				f.functionalItem = go.AddComponent<FunctionalItem>();
				f.functionalItem.itemType = FunctionalItemType.CleanGarbage;
			}
			// A power-up runs this long once activated, then ends.
			f.functionalItem.functionalDuration = 30;
			main = f;
		}
		else main = go.AddComponent<GroundDecoration>();

		// The selectable box is 1.2 tall and 1.05 wide, a little over the 1-unit body; wall
		// decorations get a depth of 0.3.
		Vector3 sel = new Vector3(1.05f, 1.2f, cat == 2 ? 0.3f : 1.05f);
		// Any main component that is not a NormalFacility is cast to ActionFacility, so each
		// category's component must be one of the two or the cast throws.
		if (main is NormalFacility nf) {
			nf.simpleSelectableItem = Child<SimpleSelectableItem>(go, "Selectable");
			nf.simpleSelectableItem.pt_normalNote = Child<Transform>(nf.simpleSelectableItem.gameObject, "NotePoint", new Vector3(0, 1.5f, 0));
			Body(nf.simpleSelectableItem.gameObject, sel, body.center);
		}
		else {
			ActionFacility af = (ActionFacility)main;
			af.actionSelectableItem = Child<ActionSelectableItem>(go, "Selectable");
			af.actionSelectableItem.pt_normalNote = Child<Transform>(af.actionSelectableItem.gameObject, "NotePoint", new Vector3(0, 1.5f, 0));
			af.actionSelectableItem.pt_actionNote = Child<Transform>(af.actionSelectableItem.gameObject, "ActionNotePoint", new Vector3(0, 2f, 0));
			Body(af.actionSelectableItem.gameObject, sel, body.center);
		}
		if (cat == 6 || cat == 7)
			Wire.Fill(main, 1);
		return go;
	}

	/// <summary>
	/// The box stands on the part's origin: a 1.2-tall box gets centre y 0.6. Its x and z follow
	/// the body, e.g. z -0.4 for a wall decoration.
	/// </summary>
	static void Body(GameObject g, Vector3 size, Vector3 center)
	{
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.size = size;
		b.center = new Vector3(center.x, size.y / 2, center.z);
		g.AddComponent<MeshRenderer>();
	}

	// A walker: customer, path agent and walker on the root (PATH_NOTES), an animation and an
	// emoticon above the head.
	static GameObject CustomerModel(string name)
	{
		GameObject go = new GameObject(name);
		Customer c = go.AddComponent<Customer>();
		c.pathAgent = go.AddComponent<PathAgentComponent>();
		c.patrolAgent = go.AddComponent<Interaction_Patrol>();
		go.AddComponent<SimpleWalkAgentComponent>();
		c.animationCustomer = go.AddComponent<Animation>();
		c.emoticonSwitcher = Child<EmoticonSwitcher>(go, "Emoticon", new Vector3(0, 2, 0));
		c.emoticonSwitcher.gameObject.layer = EmoticonLayer;
		c.emoticonSwitcher.r_icon = Child<MeshRenderer>(c.emoticonSwitcher.gameObject, "Icon");
		// One empty texture slot is made for each EmotionType value.
		c.emoticonSwitcher.t_icons = new Texture[Enum.GetValues(typeof(Emoticon.EmotionType)).Length];
		return go;
	}

	static GameObject Note(string name)
	{
		GameObject go = new GameObject(name);
		go.layer = NoteLayer;
		NormalNote n = go.AddComponent<NormalNote>();
		// Three text lines are stacked 0.3 apart going down, at y 0, -0.3 and -0.6.
		n.tm_texts = Enumerable.Range(0, 3).Select(i => Child<TextMesh>(go, "Text" + i, new Vector3(0, -0.3f * i, 0))).ToArray();
		return go;
	}

	static GameObject EventModel(string name)
	{
		GameObject go = new GameObject(name);
		// A default unit box is raised so that its bottom sits at the model's origin.
		go.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<InteractiveEventAnimationController>().animationEvent = go.AddComponent<Animation>();
		return go;
	}

	static GameObject Coin(string name)
	{
		GameObject go = new GameObject(name);
		go.layer = CoinLayer;
		go.AddComponent<MeshRenderer>();
		// Taller than an item's touchable box, so that a coin dropped on a chair is tapped over the chair.
		BoxCollider box = go.AddComponent<BoxCollider>();
		// The 1.5-tall box runs from y 0 to 1.5, reaching above the selectable part's 1.2.
		box.size = new Vector3(0.5f, 1.5f, 0.5f);
		box.center = new Vector3(0, 0.75f, 0);
		go.AddComponent<CoinsReward>();
		return go;
	}
}
