/*
 * Checks the shop, in-app purchases, in-game purchase notices and equipped skins. Shop tests open
 * the shop from the map with a chosen coin balance through OpenShop. They select items by their
 * placement on the page and drive every step with taps on the action and notification buttons.
 * Purchases go through a billing stub that fails unless GoogleIAB.PayNextPurchase was called just
 * before the confirm, and results are read from Data, ES2 saves and EventManager callbacks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J22 to J25: shop, in-app purchases, purchase notices, skins.
public class ShopTests : GameTest
{
	/// <summary>
	/// The map is loaded first so the shop has a scene to return to; the balance is set before the
	/// shop loads.
	/// </summary>
	void OpenShop (int coins)
	{
		SceneFlow.RegisterAll ();
		Host.RegisterScene ("Shop", ShopScenes.Shop);
		Load ("testMap");
		EventManager.OnChangeCurrency (coins);
		Load ("Shop", 3);
	}

	/// <summary>
	/// Placement numbers count across pages: placement 11 and 12 are reached only after btnNext
	/// turns to the second page.
	/// </summary>
	void Select (int placement) { Host.Tap (Find ("Item" + placement)); }

	[Fact]
	public void J22_Shop_BuysWithCoinsAfterAsking_OrOffersCoinsAndFailsUnpaid ()
	{
		OpenShop (25000);
		Assert.Equal ("25000", Shown ("playerGold"));
		Assert.Equal ("Balls", Shown ("currentCategory"));
		Assert.Equal ("item_1", Get<tk2dSprite> ("Item1").transform.Find ("imgItem").GetComponent<tk2dSprite> ().CurrentSpriteName);
		Select (1);
		Assert.Equal ("Classic Ball", Shown ("selectedItemName"));
		Assert.Equal ("20000", Shown ("price"));
		Assert.Equal ("Buy", Shown ("actionText"));
		Host.Tap (Find ("btnItemAction"));
		Assert.Equal ("Buy this item\nfor 20000 coins?", Shown ("notificationText"));
		Host.Tap (Find ("buttonNotificationYes"));
		// The ball costs 20000, so 25000 leaves 5000. It becomes owned and equipped at once, and
		// the new balance is saved.
		Assert.Equal (5000, Data.playerCurrency);
		Assert.True (Data.itemsOwned ["1"] && Data.itemsEquipped ["1"]);
		Assert.Equal ("Unequip", Shown ("actionText"));
		Assert.Equal (5000, ES2.Load<int> ("playerCurrency"));

		Select (2);
		Host.Tap (Find ("btnItemAction"));
		// The second item costs 15000, which is 10000 more than the 5000 left; answering yes turns
		// to the coin page with the coin pack selected.
		Assert.Equal ("Not enough coins!\nYou need 10000 more.", Shown ("notificationText"));
		Host.Tap (Find ("buttonNotificationYes"));
		Host.Run (1.5f);
		Assert.Equal ("slider_on", Get<tk2dSprite> ("Page3").CurrentSpriteName);
		Assert.Equal ("Chest of Coins", Shown ("selectedItemName"));
		Assert.Equal ("$0.99", Shown ("price"));
		Host.Tap (Find ("btnItemAction"));
		Assert.Equal ("Buy this item\nfor $0.99?", Shown ("notificationText"));
		Host.Tap (Find ("buttonNotificationYes"));
		Assert.Equal ("Processing your purchase...", Shown ("notificationText"));
		Host.Step (5);
		Assert.Equal ("The purchase failed.\nNothing was charged.", Shown ("notificationText"));
		Assert.Equal (5000, Data.playerCurrency);

		Host.Tap (Find ("buttonNotificationNo"));
		Host.Tap (Find ("btnItemAction"));
		GoogleIAB.PayNextPurchase ();
		Host.Tap (Find ("buttonNotificationYes"));
		Host.Step (5);
		Assert.Equal ("Thank you!\nYour purchase is done.", Shown ("notificationText"));
		// The paid coin pack adds 25000, from 5000 to 30000.
		Assert.Equal (30000, Data.playerCurrency);
	}

	[Fact]
	public void Shop_EquipsOneBallOfTheGroup_AndBuyingABallUnequipsTheBrazuca ()
	{
		OpenShop (20000);
		Data.itemsOwned ["3"] = Data.itemsOwned ["5"] = Data.itemsOwned ["17"] = true;
		Select (3);
		Assert.Equal ("Equip", Shown ("actionText"));
		Host.Tap (Find ("btnItemAction"));
		Assert.True (Data.itemsEquipped ["3"]);
		Select (5);
		Host.Tap (Find ("btnItemAction"));
		Assert.True (Data.itemsEquipped ["5"]);
		// Balls share one group, so equipping item 5 unequips item 3, and a further tap unequips
		// item 5.
		Assert.False (Data.itemsEquipped ["3"]);
		Host.Tap (Find ("btnItemAction"));
		Assert.False (Data.itemsEquipped ["5"]);

		Host.Tap (Find ("btnNext"));
		Host.Run (1.1f);
		Select (11);
		Host.Tap (Find ("btnItemAction"));
		Assert.True (Data.itemsEquipped ["17"]);
		// Buying item 2 for 15000 equips it, unequips item 17 and leaves 5000 of the 20000.
		EventManager.OnShopBuyItem (2, 1);
		Assert.False (Data.itemsEquipped ["17"]);
		Assert.True (Data.itemsEquipped ["2"]);
		Assert.Equal (5000, Data.playerCurrency);
	}

	[Fact]
	public void Shop_RewardsPayOnce_PagesTurn_CheatMoneyNeedsCheats_BackAndEscape ()
	{
		OpenShop (0);
		Host.Tap (Find ("btnNext"));
		Host.Run (1.1f);
		Assert.Equal ("Special Balls", Shown ("currentCategory"));
		Select (12);
		Assert.Equal ("Get", Shown ("actionText"));
		Host.Tap (Find ("btnItemAction"));
		// The reward item opens its URL, pays 500 once, marks reward 1 as used and removes the
		// action button.
		Assert.Contains ("https://twitter.com/ExampleGame", Host.OpenedUrls);
		Assert.Equal (500, Data.playerCurrency);
		Assert.True (Data.rewardsUsed [1]);
		Assert.Null (Find ("btnItemAction"));

		Host.Tap (Find ("btnMoney"));
		Assert.Equal (500, Data.playerCurrency);
		// The money button adds 10000 only while cheats are on.
		Controller.isCheatOn = true;
		Host.Tap (Find ("btnMoney"));
		Assert.Equal (10500, Data.playerCurrency);

		Host.PressKey (KeyCode.Escape);
		RunUntil (() => Application.loadedLevelName == "testMap", 5);
	}

	[Fact]
	public void J23_InAppManager_QueriesPurchasesAndRestoresThroughBilling ()
	{
		Host.RegisterScene ("boot", Scenes.Essentials);
		Load ("boot", 3);
		InAppManager iap = InAppManager.Instance;
		string id;
		int product;
		bool consumable;
		Assert.True (iap.TryGetProductId (4, out id));
		Assert.Equal ("com.fentaza.zkick.unlockbrazil", id);
		// The product ID maps back to product 2; the product from TryGetProductId(4) is not
		// consumable, and five product IDs are known in all.
		Assert.True (iap.TryGetProductEnum ("com.fentaza.zkick.coins2", out product));
		Assert.Equal (2, product);
		Assert.True (iap.TryGetConsumableState (id, out consumable));
		Assert.False (consumable);
		Assert.False (iap.TryGetProductEnum ("unknown", out product));
		Assert.Null (iap.FindByProductId ("unknown"));
		Assert.Equal (5, iap.GetAllProductIds ().Length);

		InAppPurchase.IAPProduct[] products = null;
		EventManager.onQueryFinished += p => products = p;
		iap.TryQueryInventory ();
		Host.Step ();
		Assert.True (iap.GetQueryStatus ());
		Assert.Equal ("$0.99", products [0].formattedPrice);

		string fail = null, restored = null;
		EventManager.onIAPFail += m => fail = m;
		EventManager.onRestoreFinished += m => restored = m;
		Assert.False (iap.TryPurchase (99));
		// An unknown product number is refused, and a second purchase is refused while the first
		// is still pending; the unpaid one then reports its failure through onIAPFail.
		Assert.True (iap.TryPurchase (1));
		Assert.False (iap.TryPurchase (2));
		Host.Step (3);
		Assert.Equal ("Purchase of com.fentaza.zkick.coins1 was not paid", fail);
		GoogleIAB.PayNextPurchase ();
		Assert.True (iap.TryPurchase (4));
		Host.Step (3);
		iap.TryRestorePurchase ();
		Host.Step (2);
		Assert.Equal ("InAppRestoreDone", restored);
	}

	[Fact]
	public void GooglePlayIAP_RefusesToBuyBeforeBillingIsSupported_AndSamsungFailsUnpaid ()
	{
		Host.RegisterScene ("boot", () => {
			Scenes.Essentials ();
			Scenes.Go ("samsung").AddComponent<SamsungIAP> ();
			Scenes.Go ("singleton").AddComponent<InAppManagerSingleton> ();
			Scenes.Go ("singleton2").AddComponent<InAppManagerSingleton> ();
		});
		Load ("boot", 1);
		// A purchase right after one step of boot is refused because billing has not yet been
		// reported as supported.
		Assert.False (InAppManager.Instance.TryPurchase (1));
		Host.Step (2);
		// A second InAppManagerSingleton is destroyed and the first stays as Instance.
		Assert.Null (Find ("singleton2"));
		Assert.Same (Find ("singleton").GetComponent<InAppManagerSingleton> (), InAppManagerSingleton.Instance);

		SamsungIAP samsung = Get<SamsungIAP> ("samsung");
		string fail = null;
		EventManager.onIAPFail += m => fail = m;
		Assert.True (samsung.TryPurchase (3));
		// As with the other billing path, a second purchase while one is pending is refused, and
		// the unpaid one fails with its product ID in the message.
		Assert.False (samsung.TryPurchase (3));
		Host.Step (2);
		Assert.Equal ("Purchase of 000000062297 was not paid", fail);
	}

	[Fact]
	public void J24_InGameNotice_ExtendGameOfferCloseAndCancel ()
	{
		Play (1, 1, 0);
		int cancels = 0, kickoffs = 0;
		EventManager.onCancelNotificationE += () => cancels++;
		EventManager.onKickOffE += () => kickoffs++;
		// The notice type key selects the title, and the passed sprite name is shown as the image;
		// No raises the cancel event.
		EventManager.OpenNotification ("extendGame", "Keep playing?", true, true, "plus_ball", PriceData.GetItemById (25));
		Assert.Equal ("Extend Game", Shown ("notificationTitleName"));
		Assert.Equal ("plus_ball", Get<tk2dSprite> ("notificationImage").CurrentSpriteName);
		Host.Tap (Find ("buttonNotificationNo"));
		Assert.Equal (1, cancels);
		// Confirming the close notice raises kick-off and removes the notice.
		EventManager.OpenNotification ("extendGameClose", "Done", true, false);
		Host.Tap (Find ("buttonNotificationYes"));
		Assert.Equal (1, kickoffs);
		Assert.Null (Find ("notificationText"));
	}

	[Fact]
	public void J25_Skins_ShowTheEquippedBall ()
	{
		Host.RegisterScene ("boot", Scenes.Essentials);
		Load ("boot");
		// Items 3 and 15 are marked equipped before the skins scene loads, so every skin component
		// reads them when it starts.
		Data.itemsEquipped ["3"] = true;
		Data.itemsEquipped ["15"] = true;
		Host.RegisterScene ("skins", () => {
			Scenes.Essentials ();
			Material[] mats = Enumerable.Range (0, 7).Select (i => new Material { name = "m" + i }).ToArray ();
			GameObject ball = Scenes.Go ("eventBall");
			ball.AddComponent<MeshRenderer> ();
			ball.AddComponent<EventBallController> ().balls = mats;
			GameObject torrazo = Scenes.Go ("torrazo");
			torrazo.AddComponent<MeshRenderer> ();
			torrazo.AddComponent<TorrazoCostumController> ().shirts = mats;
			GameObject bird = Scenes.Go ("bird");
			bird.AddComponent<MeshRenderer> ();
			AngryBirdSkinManager birds = bird.AddComponent<AngryBirdSkinManager> ();
			birds.skinFaces = mats.Take (4).ToArray ();
			birds.skinTextures = mats.Skip (3).ToArray ();
			GameObject brazuca = Scenes.Go ("brazuca");
			brazuca.AddComponent<MeshRenderer> ();
			brazuca.AddComponent<BrazucaBallSkinManager> ();
			GameObject changer = Scenes.Go ("changer");
			changer.AddComponent<MeshRenderer> ();
			changer.AddComponent<MeshFilter> ();
			BallChanger balls = changer.AddComponent<BallChanger> ();
			balls.ballMeshes = Enumerable.Range (0, 7).Select (i => new Mesh { name = "mesh" + i }).ToArray ();
			balls.ballMaterials = mats;
			balls.ballRotations = Enumerable.Range (0, 7).Select (i => new Vector3 (0, i * 10, 0)).ToArray ();
			balls.ballScales = Enumerable.Range (0, 7).Select (i => Vector3.one * i).ToArray ();
			BallParticle particle = Scenes.Go ("particle").AddComponent<BallParticle> ();
			particle.ballEffect = Enumerable.Range (1, 11).Select (i => Host.Prefab (() => Scenes.Go ("effect" + i))).ToArray ();
		});
		Load ("skins");
		Assert.Equal ("m3", Get<MeshRenderer> ("eventBall").material.name);
		Assert.Equal ("m0", Get<MeshRenderer> ("torrazo").material.name);
		Assert.True (Get<MeshRenderer> ("bird").enabled);
		// Faces are m0 to m3 and textures m3 to m6, so the expected m5 is textures[2] and m2 is
		// faces[2].
		Assert.Equal (new[] { "m5", "m2" }, Get<MeshRenderer> ("bird").materials.Select (m => m.name));
		Assert.False (Get<MeshRenderer> ("brazuca").enabled);
		Assert.Equal ("mesh3", Get<MeshFilter> ("changer").mesh.name);
		// The changer uses mesh3 and ballRotations[3], whose y is 3 × 10 = 30.
		Assert.Equal (30f, Find ("changer").transform.localEulerAngles.y, 2);
		Assert.Equal (new[] { "effect3(Clone)", "effect9(Clone)" }, Find ("particle").transform.Cast<Transform> ().Select (t => t.name));
	}
}
