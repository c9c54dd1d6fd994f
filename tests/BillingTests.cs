/*
 * Exercises the billing layer from the game's side. BelraTroManager.instance supplies product info
 * and runs purchases, Device.Pay marks a product as paid beforehand, and Frames advances the game
 * loop so that queued billing results reach their callbacks. Web requests run as coroutines on a
 * scene object and are awaited in real time against a local GameServer.Server. The iOS receipt
 * parser and the PlayerPrefs store of omitted receipts are tested directly.
 */
using System;
using System.Collections.Generic;
using Android;
using billing;
using UnityEngine;
using Xunit;

public class BillingTests : GameTest
{
	/// <summary>
	/// Added to the manager's own GameObject so that a PurchaseResultReceiver message sent to that
	/// object is captured; json stays null if no receipt arrives.
	/// </summary>
	class Receipt : MonoBehaviour
	{
		public string json;
		void PurchaseResultReceiver(string s) { json = s; }
	}

	[Fact]
	public void ProductListThenAPaidPurchaseReachesTheListener()
	{
		// Paying before the manager is first taken makes item_bee show as bought once the product
		// list arrives, while item_axe, never paid, stays unbought.
		Device.Pay("item_bee");
		var bm = BelraTroManager.instance;
		// Product info only becomes ready after one frame, so readiness is false right after the
		// instance is taken.
		Assert.False(bm.IsReadyProduct());
		Frames(1);
		Assert.True(bm.IsReadyProduct());
		Assert.Equal("$0.99", bm.GetProductInfo("item_bee").price);
		Assert.True(bm.GetProductInfo("item_bee").isBuy);
		Assert.False(bm.GetProductInfo("item_axe").isBuy);
		// An SKU that is not in the product list gives null rather than throwing.
		Assert.Null(bm.GetProductInfo("no_such_item"));
		string bought = null;
		// An empty payload is allowed; the callback receives the bought SKU, which is what the
		// test compares.
		bm.BuyItem("item_bee", "", s => bought = s);
		Frames(1);
		Assert.Equal("item_bee", bought);
	}

	[Fact]
	public void UnpaidBuyChangesNothingAndAPaidReceiptCarriesThePurchaseJson()
	{
		var bm = BelraTroManager.instance;
		var receipt = bm.gameObject.AddComponent<Receipt>();
		// One frame lets the product list load before the first buy.
		Frames(1);
		string bought = null;
		bm.BuyItem("item_axe", "p1", s => bought = s);
		Frames(1);
		// An unpaid buy neither calls back nor sends a receipt.
		Assert.Null(bought);
		Assert.Null(receipt.json);
		Device.Pay("item_axe");
		// The paid buy is issued twice with a frame after each; the assertions only require that
		// item_axe has been delivered by the end.
		for (int i = 0; i < 2; i++) { bm.BuyItem("item_axe", "p1", s => bought = s); Frames(1); }
		Assert.Equal("item_axe", bought);
		var r = new JSONObject(receipt.json);
		// The receipt's keys arrive in this fixed order, and the developer payload passed to
		// BuyItem reappears inside payment_info.
		Assert.Equal(new[] { "RESPONSE_CODE", "sku", "payment_info", "signature" }, r.keys);
		Assert.Equal("0", r.GetField("RESPONSE_CODE").str);
		var info = r.GetField("payment_info");
		Assert.Equal("item_axe", info.GetField("productId").str);
		Assert.Equal("p1", info.GetField("developerPayload").str);
		Assert.Equal(JSONObject.Type.NUMBER, info.GetField("purchaseTime").type);
		// Reserialising the parsed receipt reproduces the exact string, so the receipt is compact
		// JSON with the key order above.
		Assert.Equal(receipt.json, r.ToString());
	}

	[Fact]
	public void OtherPlatformsGetTheInertBaseBroker()
	{
		// The platform is set before the manager is first taken, so it builds the broker for a
		// platform that has no billing.
		Application.platform = RuntimePlatform.LinuxPlayer;
		Device.Pay("item_axe");
		var bm = BelraTroManager.instance;
		string bought = null;
		bm.BuyItem("item_axe", "", s => bought = s);
		bm.RestoreBilling();
		Frames(2);
		// Assert.IsType requires the exact type, so a subclass of BillingBroker would fail here.
		Assert.IsType<BillingBroker>(bm.GetComponent<BillingBroker>());
		Assert.False(bm.IsReadyProduct());
		Assert.Null(bm.GetProductInfo("item_axe"));
		Assert.Null(bought);
	}

	[Fact]
	public void WebRequestAnswersDone()
	{
		// Started with GIFT, the server's promotion endpoint answers result true for that code.
		using (var server = GameServer.Server.Start(0, "GIFT"))
		{
			string answer = null;
			// The request is a coroutine and needs a MonoBehaviour to run it; a ManagedAnimation
			// on a fresh object serves as the host.
			var host = Scenes.Obj("web").AddComponent<ManagedAnimation>();
			host.StartCoroutine(new BillingConnectWeb().RequestWebpage(server.Url + "promotion", "{\"code\":\"GIFT\"}", r => answer = r));
			Assert.True(Game.RunReal(() => answer != null, 5));
			// A successful answer wraps the type, the server's result and an echo of the sent
			// data.
			Assert.Equal("{\"KEY_RESPOND_TYPE\":\"VALUE_RESPOND_DONE\",\"KEY_RESPOND_RESULT\":{\"result\":true},\"KEY_RESPOND_SENDDATA\":{\"code\":\"GIFT\"}}", answer);
		}
		Assert.Equal("BuyItem", TranAOSName.name(E_DoItType.BUYITEM));
		// Assert.Throws matches the exact type, so an unknown enum value must raise a plain
		// Exception.
		Assert.Throws<Exception>(() => TranAOSName.name((E_DoItType)9));
	}

	[Fact]
	public void WebRequestAnswersErrorAndTimeOutOnceEach()
	{
		var host = Scenes.Obj("web").AddComponent<ManagedAnimation>();
		var answers = new List<string>();
		using (var server = GameServer.Server.Start(0))
		{
			// An unknown path gives a 404, which comes back as an error answer.
			host.StartCoroutine(new BillingConnectWeb().RequestWebpage(server.Url + "nothing", "{}", answers.Add));
			Assert.True(Game.RunReal(() => answers.Count > 0, 5));
		}
		// Hang gives a URL that never answers; it is stopped in the finally block even when an
		// assertion fails.
		var hang = Hang(out string url);
		try
		{
			host.StartCoroutine(new BillingConnectWeb().RequestWebpage(url, "{\"a\":1}", answers.Add));
			Frames(5);
			// Five ordinary frames are not enough for a timeout, so only the 404 answer is
			// present.
			Assert.Single(answers);
			// A single frame of 11 carries the hanging request past its timeout.
			Host.Frame(11f);
		}
		finally { hang.Stop(); }
		// Waiting 0.2 in real time gives any extra answer a chance to arrive; the count must still
		// be 2, one answer for each request.
		Game.RunReal(() => false, 0.2f);
		Assert.Equal(2, answers.Count);
		var error = new JSONObject(answers[0]);
		var late = new JSONObject(answers[1]);
		Assert.Equal("VALUE_RESPOND_ERROR", error.GetField("KEY_RESPOND_TYPE").str);
		// The error result starts with the HTTP status code.
		Assert.StartsWith("404", error.GetField("KEY_RESPOND_RESULT").str);
		Assert.Equal("VALUE_RESPOND_TIMEOUT", late.GetField("KEY_RESPOND_TYPE").str);
		// A timeout answer still echoes the data that was sent.
		Assert.Equal("{\"a\":1}", late.GetField("KEY_RESPOND_SENDDATA").ToString());
	}

	[Fact]
	public void IosReceiptKeepsTheFirstOfEachKeyWithinTheFirstBraces()
	{
		var p = new BillingIOSParcing();
		// Text before the first brace is skipped, the repeated signature keeps abc, the line
		// without an equals sign is dropped and the second brace block is ignored.
		var d = p.Parse("x{\n\t\"signature\" = \"abc\";\n\t\"purchase-info\" = \"ew==\";\n\t\"signature\" = \"zzz\";\n\tbad;\n}\n{\"later\" = \"1\";}");
		Assert.Equal(new Dictionary<string, string> { { "signature", "abc" }, { "purchase-info", "ew==" } }, d);
		Assert.Equal("{\"signature\":\"abc\",\"purchase-info\":\"ew==\"}", p.CreateJSONObject(d).ToString());
		// Input with no braces at all is still read as key = value pairs.
		Assert.Equal("1", p.Parse("\"a\" = \"1\";")["a"]);
	}

	[Fact]
	public void OmittedReceiptsKeepTheFirstAndStopAtTen()
	{
		const string stored = "[{\"a\":1},{\"b\":2}]";
		PlayerPrefs.SetString(Define.BILLING_PLAYER_PREFS_OMITTED_RECEIPT, stored);
		var receipts = new BillingOmittedReceipt();
		// Of the two stored receipts, loading keeps only the first and leaves the stored string
		// untouched.
		Assert.Equal(new[] { "{\"a\":1}" }, receipts.listReceipts.Values);
		Assert.Equal(stored, PlayerPrefs.GetString(Define.BILLING_PLAYER_PREFS_OMITTED_RECEIPT));
		receipts.listReceipts.Clear();
		for (int i = 0; i < 10; i++) receipts.listReceipts.Add("k" + i, "{}");
		// Saving when ten receipts are already held keeps the count at ten and adds no entry under
		// an empty key.
		receipts.save(new JSONObject());
		Assert.Equal(10, receipts.listReceipts.Count);
		Assert.DoesNotContain("", receipts.listReceipts.Keys);
	}
}
