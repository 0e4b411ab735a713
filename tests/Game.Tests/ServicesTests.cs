/*
 * Drives the game through scripts of typed commands and checks the printed screens, standard
 * output and error output. TestServer runs a local HTTP game server on a fresh data folder.
 * Whatever Put writes under appid/udid/key in that folder is what the game fetches from it. The
 * older-game save helpers serialize an object to bare XML, encrypt it and wrap it in a version-1
 * VersionedSave. The in-process tests start the game inside the test process and read its static
 * state, so their collection is kept from running in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using System.Xml.Serialization;
using Muneris;
using Muneris.Appevent;
using Muneris.Messaging;
using Muneris.Virtualitem;
using UnityEngine;
using Xunit;

// The game-server stand-in on a free port, serving a fresh data folder.
sealed class TestServer : IDisposable
{
	public readonly string Dir = GameRun.NewDataDir(), Url;
	readonly HttpListener _listener;

	public TestServer()
	{
		// Binding to port 0 lets the system pick a free port. The probe is stopped at once so the
		// game server can bind that port itself.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		_listener = GameServer.Start(port, Dir);
		Url = "http://127.0.0.1:" + port + "/";
	}

	/// <summary>
	/// Files are laid out as Dir/appid/udid/key with text as the whole body. CreateDirectory
	/// accepts an existing folder and WriteAllText overwrites, so a later Put with the same key
	/// replaces the value, as the likes test relies on.
	/// </summary>
	public void Put(string appid, string udid, string key, string text)
	{
		string dir = Path.Combine(Dir, appid, udid);
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, key), text);
	}

	public void Dispose()
	{
		_listener.Close();
	}
}

public class ServicesTests
{
	const string Bonus = "PetCafeBonus";
	// Nothing listens here: the server is out of reach.
	const string NoServer = "http://127.0.0.1:1/";

	/// <summary>
	/// Takes the last trimmed line whose path (the part before the first ':') ends in "/" + name,
	/// then parses what follows the first ": ". For example, "UI/Top/Coins: 2000" with name "Coins"
	/// gives 2000. The leading slash keeps "Coins" from matching ".../PremiumCoins". Last throws if
	/// no line matches.
	/// </summary>
	static int Value(string screen, string name)
	{
		string line = screen.Split('\n').Select(l => l.Trim()).Last(l => l.Split(':')[0].EndsWith("/" + name));
		return int.Parse(line.Split(": ", 2)[1]);
	}

	static int Price(int category, int item)
	{
		// Reads the same market data the game loads from the test output folder. Single throws
		// unless exactly one item has that index, and the buy price is truncated to int.
		string xml = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/XML/MarketData/Category_" + category + ".xml"));
		return (int)GameSerializer.DeserializeObject2<MarketItemData[]>(xml).Single(m => m.itemIndex == item.ToString()).buyPrice;
	}

	// An older-game save as the server keeps it: a versioned save holding the encrypted XML.
	static string Versioned<T>(T o)
	{
		// The inner object is serialized and encrypted first. Only then is the result wrapped as
		// the data of a version-1 save.
		string data = SecurityUtils.Encrypt(Xml(o));
		return Xml(new VersionedSave { version = 1, data = data });
	}

	static string Xml<T>(T o)
	{
		// The empty namespace mapping and the omitted declaration make the output a bare element
		// with no xmlns attributes.
		XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
		ns.Add("", "");
		StringWriter text = new StringWriter();
		using (XmlWriter w = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
			new XmlSerializer(typeof(T)).Serialize(w, o, ns);
		return text.ToString();
	}

	static void PutOlderSaves(TestServer server, params (string key, string text)[] saves)
	{
		// The older game's app id, as the game asks the server for it.
		string appid = new ServerSyncController().additionalNeighbourAPPID;
		foreach (var s in saves)
			server.Put(appid, SecurityUtils.Encrypt(SystemInfo.deviceUniqueIdentifier), s.key, s.text);
	}

	[Fact]
	public void ConvertingFiftyPremiumCoinsGivesTheDataRate()
	{
		string xml = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/XML/CurrencyExchangeRates.xml"));
		// The rate is looked up from the game's own data, so the expected coins follow any change
		// to that file.
		int rate = GameSerializer.DeserializeObject2<CurrencyExchangeRate[]>(xml).Single(r => r.premiumCoins == 50).basicCoinsConvertedTo;
		GameRun run = GameRun.Play(GameRun.NewDataDir(), "wait 3; gui +Debug; gui +Gems; tap AddCoinsBtn; wait 1; tap Convert50; wait 1; show");
		Assert.Equal(2000 + rate, run.ShownInt("Top/Coins"));
		// A new player's 20 gems plus the 6000 that gui +Gems is expected to add, less the 50
		// converted.
		Assert.Equal(20 + 6000 - 50, run.ShownInt("Top/PremiumCoins"));
		Assert.Contains("EVENT Convert Coins {All=50}", run.Err);
	}

	[Fact]
	public void TooFewPremiumCoinsOpenPurchaseDialogsAndTheCustomAmountConverts()
	{
		GameRun run = GameRun.Play(GameRun.NewDataDir(),
			"wait 3; tap AddCoinsBtn; wait 1; tap Convert50; wait 1; show; tap VideoRewardBtn; tap OfferWallBtn; tap PurchaseDialogClose; tap ConventCoinsDialogClose; " +
			"gui +Debug; gui +Level; wait 2; tap LevelUpDialogClose; tap QuestCompleteClose; tap ExpandAreaBtn; wait 1; tap ExpandByCoinsBtn; wait 1; show; " +
			"tap NotEnoughCoinsConvert; wait 1; show; gui +Gems; tap NotEnoughPremiumCoinsDialogClose; wait 1; tap ExpandByCoinsBtn; wait 1; show; tap NotEnoughCoinsConvert; wait 1; show");
		// There is one screen per "show". s[0]: 20 gems are short of 50, so the purchase dialog
		// opens. s[1]: the expand cost is not met. s[2]: converting still fails for want of gems.
		// s[3] and s[4]: the screens before and after converting once gems were added.
		string[] s = run.Screens;
		Assert.Contains("dialog open: PurchaseDialog", s[0]);
		Assert.Equal(2000, Value(s[0], "Coins"));
		// No ad is available, so neither ad button is shown.
		Assert.Contains("nothing to tap: VideoRewardBtn", run.Out);
		Assert.Contains("nothing to tap: OfferWallBtn", run.Out);
		// 3000 coins needed with 2000 held: one 50-gem pack of 5000 coins is offered.
		Assert.Equal(5000, Value(s[1], "NotEnoughCoinsDialog/Content/Info/Text1"));
		Assert.Contains("dialog open: NotEnoughPremiumCoinsDialog", s[2]);
		// The failed conversion spends no gems.
		Assert.Equal(Value(s[1], "PremiumCoins"), Value(s[2], "PremiumCoins"));
		Assert.Equal(Value(s[3], "Coins") + 5000, Value(s[4], "Coins"));
		Assert.Equal(Value(s[3], "PremiumCoins") - 50, Value(s[4], "PremiumCoins"));
	}

	[Fact]
	public void LikesOnTheServerBecomePremiumCoinsOnce()
	{
		using TestServer server = new TestServer();
		// The likes value is keyed by the bundle id and the plain device id.
		server.Put(CurrentPlatformSetting.bundleID, SystemInfo.deviceUniqueIdentifier, "NumLikes", "7");
		string data = GameRun.NewDataDir();
		// First claim: the 20 starting gems plus 7 likes give 27.
		GameRun run = GameRun.Play(data, "wait 3; tap LikedBtn; wait 1; tap coin_premium; wait 1; show", server.Url);
		Assert.Equal(7, run.ShownInt("LikedBtn/Likes"));
		Assert.Equal(27, run.ShownInt("Top/PremiumCoins"));
		// Same data folder and same server value: the likes still show, but no gems are paid a
		// second time.
		run = GameRun.Play(data, "wait 3; tap LikedBtn; wait 1; tap coin_premium; wait 1; show", server.Url);
		Assert.Equal(7, run.ShownInt("LikedBtn/Likes"));
		Assert.Equal(27, run.ShownInt("Top/PremiumCoins"));

		// Likes left unclaimed add up with those of a later sync.
		server.Put(CurrentPlatformSetting.bundleID, SystemInfo.deviceUniqueIdentifier, "NumLikes", "10");
		// This run only syncs 10 likes without claiming them. After 12 are synced, claiming pays
		// 12 − 7 = 5, so 27 becomes 32.
		GameRun.Play(data, "wait 3", server.Url);
		server.Put(CurrentPlatformSetting.bundleID, SystemInfo.deviceUniqueIdentifier, "NumLikes", "12");
		run = GameRun.Play(data, "wait 3; tap LikedBtn; wait 1; tap coin_premium; wait 1; show", server.Url);
		Assert.Equal(12, run.ShownInt("LikedBtn/Likes"));
		Assert.Equal(32, run.ShownInt("Top/PremiumCoins"));
	}

	[Fact]
	public void LikesNeedAServerAndANumber()
	{
		using TestServer server = new TestServer();
		server.Put(CurrentPlatformSetting.bundleID, SystemInfo.deviceUniqueIdentifier, "NumLikes", "seven");
		// An unreachable server and a non-numeric value both leave likes at 0 and gems at the
		// starting 20.
		foreach (string url in new[] { NoServer, server.Url }) {
			GameRun run = GameRun.Play(GameRun.NewDataDir(), "wait 3; tap LikedBtn; wait 1; tap coin_premium; wait 1; show", url);
			Assert.Equal(0, run.ShownInt("LikedBtn/Likes"));
			Assert.Equal(20, run.ShownInt("Top/PremiumCoins"));
		}
	}

	[Fact]
	public void VisitingANeighbourGoesAsFarAsItsServerCallAndLeavesTheGameUsable()
	{
		// With no server, the neighbour visit stops at its server call. The final AddCoinsBtn tap
		// shows the game still answers input.
		GameRun run = GameRun.Play(Tutorial.PlayedThrough(), Tutorial.Back + "tap LikeBtn; tap NeighbourBtn; wait 3; tap NeighbourBtn; wait 1; tap AddCoinsBtn; wait 1; show", NoServer);
		// Only a neighbour's store can be liked.
		Assert.Contains("nothing to tap: LikeBtn", run.Out);
		Assert.Contains("TOAST: " + Language.Get("STORE_VISITING_NEIGHBOUR"), run.Err);
		Assert.Contains("LoadRandomNeighbour", run.Err);
		Assert.Contains("dialog open: ConventCoinsDialog", run.Out);
	}

	[Fact]
	public void OlderGameSavesPayAOneTimeBonus()
	{
		using TestServer server = new TestServer();
		SerializableDictionary<string, int> inventory = new SerializableDictionary<string, int> { { "2_0", 2 } };
		StoreData store = new StoreData { numCols = 9 };
		store.parkingItemDatas.Add(new ParkingItemData { categoryIndex = "0", itemIndex = "0" });
		PutOlderSaves(server, ("playerData_versioned.xml", Versioned(new PlayerData { basicCoins = 1000, premiumCoins = 10 })),
			("storeData_versioned.xml", Versioned(store)), ("InventoryStoreDatas_versioned.xml", Versioned(inventory)),
			("StaffSaveDatas_versioned.xml", Versioned(new SerializableDictionary<string, StaffSaveData>())));
		// Expected bonus: 60% of the saved coins plus the price of the one placed store item and
		// of the two inventory items of category 2. The float result is truncated, and gems are 10
		// × 0.6 = 6.
		int coins = (int)((1000 + Price(0, 0) + 2 * Price(2, 0)) * 0.6f), gems = (int)(10 * 0.6f);
		string data = GameRun.NewDataDir();
		// s[0] shows the dialog with its coin amount. s[1] comes after closing it, once the bonus
		// has been credited. The second tap on the button must find nothing.
		GameRun run = GameRun.Play(data, "wait 3; tap NoticeBoardClose; tap " + Bonus + "Btn; wait 3; show; tap " + Bonus + "DialogClose; tap " + Bonus + "Btn; wait 3; show", server.Url);
		string[] s = run.Screens;
		Assert.Contains("dialog open: " + Bonus + "Dialog", s[0]);
		Assert.Equal(coins, Value(s[0], Bonus + "Dialog/Content/Info/Text1"));
		Assert.Equal(2000 + coins, Value(s[1], "Coins"));
		Assert.Equal(20 + gems, Value(s[1], "PremiumCoins"));
		Assert.Contains("nothing to tap: " + Bonus + "Btn", run.Out);
		// A fresh run on the same data offers no dialog and adds no coins, so the bonus is paid
		// once.
		run = GameRun.Play(data, "wait 3; tap " + Bonus + "Btn; wait 3; show", server.Url);
		Assert.DoesNotContain("dialog open", run.Out);
		Assert.Equal(2000 + coins, run.ShownInt("Top/Coins"));
	}

	[Fact]
	public void OlderGameSavesMissingBrokenOrOutOfReachPayNothing()
	{
		using TestServer none = new TestServer(), broken = new TestServer(), partial = new TestServer();
		PutOlderSaves(broken, ("playerData_versioned.xml", "not a save"));
		PutOlderSaves(partial, ("playerData_versioned.xml", Versioned(new PlayerData { basicCoins = 1000 })));
		// In each case there is no bonus button and coins stay at 2000. The converter dialog still
		// opens, so the game remains usable.
		foreach (string url in new[] { NoServer, none.Url, broken.Url }) {
			GameRun run = GameRun.Play(GameRun.NewDataDir(), "wait 3; tap " + Bonus + "Btn; wait 3; tap AddCoinsBtn; wait 1; show", url);
			Assert.Contains("nothing to tap: " + Bonus + "Btn", run.Out);
			Assert.Contains("dialog open: ConventCoinsDialog", run.Out);
			Assert.Equal(2000, run.ShownInt("Top/Coins"));
		}
		// Without the store and inventory saves the transfer can't go ahead, and says so.
		GameRun rest = GameRun.Play(GameRun.NewDataDir(), "wait 3; tap NoticeBoardClose; tap " + Bonus + "Btn; wait 3; show", partial.Url);
		// Compared after turning each " / " in the shown text into a single space.
		Assert.Equal(Language.Get("STORE_TRANSFER_CANT_PROCEED"), rest.Shown("MsgDialog2/Content/Info/Text1").Replace(" / ", " "));
		Assert.Equal(2000, rest.ShownInt("Top/Coins"));
	}
}

/// <summary>
/// The in-process tests share the game's static state, so parallelization is disabled for this
/// collection.
/// </summary>
[CollectionDefinition("Services in-process", DisableParallelization = true)]
public class ServicesInProcessCollection
{
}

[Collection("Services in-process")]
public class ServicesInProcessTests
{
	sealed class Acknowledgments : ISendVirtualItemBundleAcknowledgmentCallback
	{
		/// <summary>
		/// Holds one entry per acknowledgment callback: null on success, the exception on failure.
		/// </summary>
		public readonly List<MunerisException> Errors = new List<MunerisException>();

		public void onSendVirtualItemBundleAcknowledgment(VirtualItemBundleAcknowledgment a, VirtualItemBundleAcknowledgment outbox, CallbackContext c, MunerisException e)
		{
			Errors.Add(e);
		}
	}

	/// <summary>
	/// The callback is registered right after start, so it sees the acknowledgment that follows the
	/// next delivery.
	/// </summary>
	static Acknowledgments StartGame()
	{
		GameRun.StartInProcess(GameRun.NewDataDir());
		Acknowledgments acks = new Acknowledgments();
		Callbacks.add(acks);
		return acks;
	}

	[Fact]
	public void ADeliveredVirtualItemAddsPremiumCoins()
	{
		if (Isolated.Elsewhere(this))
			return;
		Acknowledgments acks = StartGame();
		// Delivered before the store scene is loaded: queued, then paid when the store starts.
		Messages.Deliver("Thanks!", ("gems", 5, VirtualItemType.Consumable));
		// Exactly one acknowledgment, with no error.
		Assert.Null(acks.Errors.Single());
		EngineHost.Run(6);
		// The 20 starting gems plus 5 from the queued delivery.
		Assert.Equal(25, GameData.CurrentPlayerData.premiumCoins);
		Assert.False(RewardAsyncController.DoWeHaveAsyncRewards());
		Assert.Contains(AppEvents.Reported, e => e.Key == "Game Start" && e.Value.Count == 0);
	}

	[Fact]
	public void FailedAdsAcknowledgmentsAndItemsThatAreNoCoinsLeaveTheGameAsItWas()
	{
		if (Isolated.Elsewhere(this))
			return;
		Acknowledgments acks = StartGame();
		EngineHost.Run(6);
		// Every other opening of the menu asks for an interstitial; none is available.
		foreach (string c in new[] { "tap MainMenuBtn", "wait 1", "tap MainMenuDialogClose", "wait 1", "tap MainMenuBtn", "wait 1" })
			Commands.Run(c);
		// Two openings of the menu report exactly one interstitial request, and no takeover is
		// showing.
		Assert.Single(AppEvents.Reported, e => e.Key == MunerisController.interstitialAd);
		Assert.False(MunerisController.Instance.ShowingTakeover);
		VirtualItemBundleMessage m = Messages.Deliver("Thanks!", ("gems", 5, VirtualItemType.Consumable));
		// Once the store is running, the delivery is paid at once: 20 + 5.
		Assert.Equal(25, GameData.CurrentPlayerData.premiumCoins);
		m.sendAcknowledgment().execute();
		// An explicit acknowledgment is expected to fail here, so the last recorded error is
		// non-null.
		Assert.NotNull(acks.Errors.Last());
		// A non-consumable item that is not gems leaves premium coins unchanged.
		Messages.Deliver("Hat", ("hat", 1, VirtualItemType.NonConsumable));
		Assert.Equal(25, GameData.CurrentPlayerData.premiumCoins);
	}
}
