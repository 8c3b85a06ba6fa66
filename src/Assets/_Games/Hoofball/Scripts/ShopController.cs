/*
 * Runs the shop screen: 18 item slots over three pages, a detail panel for the selected slot, and
 * buy, equip and reward actions. Start builds a slot-to-item-id table, binds each slot's child
 * objects, pads the saved owned and equipped dictionaries and reward flags, then draws everything.
 * Selecting a slot stores its number, and UpdateItemsAppearance combines it with the saved flags
 * to fill the panel and set currentItemType, which OnItemAction then switches on. Purchase and
 * store results arrive through EventManager events, subscribed only while the component is
 * enabled, and most handlers redraw and raise a save event afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopController : MonoBehaviour {
	#region Constants
	public const int MAXITEMS = 18;
	private const int MAXPAGES = 3;

	#endregion

	#region References or Objects

	public GameObject itemsGroup;
	public GameObject pageIndicatorsGroup;
	public tk2dTextMesh selectedItemDesc;
	public tk2dTextMesh selectedItemName;
	public GameObject selectedItemPriceGroup;
	public GameObject selectedItemButton;
	public GameObject selectedItemBig;
	public GameObject selectedItemEquip;
	public GameObject selectedItemOwned;
	public tk2dTextMesh currentCategory;
	public tk2dTextMesh playerGold;

	#endregion

	#region Variables
	private GameData gameData = null;
	/// <summary>
	/// Keys are slot numbers 1 to 18. Values are item ids, used both for PriceData lookups and, as
	/// strings, as keys in the saved dictionaries.
	/// </summary>
	private Dictionary<int, int> placementToIdMapping = null;
	/// <summary>
	/// These arrays are indexed by slot number minus one and filled from the scene hierarchy by
	/// InstantiateItemsCatalog.
	/// </summary>
	private GameObject[] itemLights = null;
	private tk2dSprite[] itemIcons = null;
	private GameObject[] itemEquipIcons = null;
	private GameObject[] itemOwnedIcons = null;
	/// <summary>
	/// 0 means no slot is selected, so no light turns on and the detail panel stays hidden.
	/// </summary>
	private int currentItemPlacement = 0;
	/// <summary>
	/// Set by UpdateItemsAppearance for the selected slot: 1 owned and equipped, 2 owned only, 3
	/// purchasable, 4 reward. OnItemAction dispatches on it.
	/// </summary>
	private int currentItemType = 0;
	private int currentPage = 1;
	/// <summary>
	/// Blocks further page changes until the iTween move calls OnPageAnimationComplete.
	/// </summary>
	private bool isPageAnimating = false;
	/// <summary>
	/// Lets Escape return to the menu only once.
	/// </summary>
	private bool isEscapePressed = false;
	#endregion

	#region Monobehaviour methods

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps a disabled shop from handling purchase
	/// events.
	/// </summary>
	void OnEnable() {
		EventManager.onIAPSuccessful += OnIAPSuccessful;
		EventManager.onIAPFail += OnIAPFailed;
		EventManager.onShopBuyItemE += OnBuyItem;
		EventManager.onQueryFinished += OnIAPQueryFinished;

	}

	void OnDisable() {
		EventManager.onIAPSuccessful -= OnIAPSuccessful;
		EventManager.onIAPFail -= OnIAPFailed;
		EventManager.onShopBuyItemE -= OnBuyItem;
		EventManager.onQueryFinished -= OnIAPQueryFinished;
	}

	void Start () {
		// Unlike the ball skin scripts, this assumes the "Game Data" object exists.
		gameData = GameObject.FindWithTag("Game Data").GetComponent<GameData>();

		// Order matters: the catalog needs the mapping to find item ids, and the redraw below
		// reads the owned, equipped and reward data that the next three calls pad.
		InstantiateMapping();
		InstantiateItemsCatalog();
		InstantiateOwnables();
		InstantiateEquippables();
		InstantiateRewards();

		ResetState();
		UpdateItemsAppearance();
		UpdatePlayerGold();

		// Raises the save event so the padded dictionaries are stored right away.
		EventManager.OnSaveInventory();

		// The store inventory is queried only when a network is reachable and InAppManager reports
		// no query status yet; results come back through OnIAPQueryFinished.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			if(InAppManager.Instance.GetQueryStatus() == false)
				InAppManager.Instance.TryQueryInventory();
		}
	}

	private void InstantiateMapping() {
		placementToIdMapping = new Dictionary<int, int>(MAXITEMS);
		placementToIdMapping.Add(1, 1);
		placementToIdMapping.Add(2, 2);
		placementToIdMapping.Add(3, 3);
		placementToIdMapping.Add(4, 4);
		placementToIdMapping.Add(5, 5);
		placementToIdMapping.Add(6, 6);
		// Slots 7 to 11 show items 13 to 17, and slots 16 to 18 show items 7 to 9; slots 12 and 14
		// both map to item 11.
		placementToIdMapping.Add(7, 13);
		placementToIdMapping.Add(8, 14);
		placementToIdMapping.Add(9, 15);
		placementToIdMapping.Add(10, 16);
		placementToIdMapping.Add(11, 17);
		placementToIdMapping.Add(12, 11);
		placementToIdMapping.Add(13, 10);
		placementToIdMapping.Add(14, 11);
		placementToIdMapping.Add(15, 12);
		placementToIdMapping.Add(16, 7);
		placementToIdMapping.Add(17, 8);
		placementToIdMapping.Add(18, 9);
	}

	/// <summary>
	/// Method to instantiate component arrays to contain the gameobjects and components of the shop catalog
	/// </summary>
	private void InstantiateItemsCatalog() {
		itemLights = new GameObject[MAXITEMS];
		itemIcons = new tk2dSprite[MAXITEMS];
		itemEquipIcons = new GameObject[MAXITEMS];
		itemOwnedIcons = new GameObject[MAXITEMS];

		foreach(Transform itemGroup in itemsGroup.transform) { //loop through item groups and register them in an array
			if(itemGroup.parent == itemsGroup.transform) {
				// Each child must be named "Item" plus its slot number. TrimStart strips any
				// leading characters from the set I, t, e, m, so "Item12" becomes "12" and fills
				// index 11; a name that leaves no number makes int.Parse throw.
				int itemPlacement = int.Parse(itemGroup.name.TrimStart("Item".ToCharArray()));
				itemLights[itemPlacement - 1] = itemGroup.Find("imgLight").gameObject;
				itemIcons[itemPlacement - 1] = itemGroup.Find("imgItem").GetComponent<tk2dSprite>();
				itemEquipIcons[itemPlacement - 1] = itemGroup.Find("imgEquip").gameObject;
				itemOwnedIcons[itemPlacement-1] = itemGroup.Find("imgOwned").gameObject;
				
				int itemID = -1;
				if (placementToIdMapping.TryGetValue(itemPlacement, out itemID)) {
					string itemImageName = PriceData.GetItemById(itemID).imageName;
					itemIcons[itemPlacement - 1].spriteId = itemIcons[itemPlacement - 1].GetSpriteIdByName(itemImageName);
				} else {
					Debug.LogError("Error in retrieving item ID in InstantiateItemsCatalog");
				}

			}
		}
	}

	/// <summary>
	/// Method to instantiate equippable items in save data file.
	/// </summary>
	private void InstantiateEquippables() {
		// Creates keys "1" to N, where N is the number of category 1 items. An empty saved
		// dictionary is replaced, and a shorter one is extended from Count+1: for example, 10
		// saved keys and 15 items add "11" to "15". Existing flags are kept.
		List<PriceData.ItemDetails> equippables = PriceData.GetItemsByCategory(1);

		if (gameData.itemsEquipped.Count == 0) {
			gameData.itemsEquipped = new Dictionary<string, bool>(equippables.Count);

			for (int i = 1; i <= equippables.Count; i++) {
				gameData.itemsEquipped.Add(i.ToString(), false);
			}
		} else if (gameData.itemsEquipped.Count < equippables.Count) {
			for (int i = gameData.itemsEquipped.Count+1; i <= equippables.Count; i++) {
				gameData.itemsEquipped.Add(i.ToString(), false);
			}
		}
	}

	/// <summary>
	/// Method to instantiate ownable items in save data file.
	/// </summary>
	private void InstantiateOwnables() {
		// Applies the same padding rule as InstantiateEquippables to the owned flags, also sized
		// by category 1.
		List<PriceData.ItemDetails> ownables = PriceData.GetItemsByCategory(1);

		Debug.Log(ownables.Count);

		if (gameData.itemsOwned.Count == 0) {
			gameData.itemsOwned = new Dictionary<string, bool>(ownables.Count);

			for (int i = 1; i <= ownables.Count; i++) {
				gameData.itemsOwned.Add(i.ToString(), false);
			}
		} else if (gameData.itemsOwned.Count < ownables.Count) {
			for (int i = gameData.itemsOwned.Count + 1; i <= ownables.Count; i++) {
				gameData.itemsOwned.Add(i.ToString(), false);
			}
		}
	}

	/// <summary>
	/// Method to instantiate rewards in save data file.
	/// </summary>
	private void InstantiateRewards() {
		// Holds one used flag for each reward category 3 to 5 (indexes 0 to 2), sized by MAXPAGES.
		// A saved array of any other length is replaced, which clears every flag.
		if (gameData.rewardsUsed.Length != MAXPAGES)
			gameData.rewardsUsed = new bool[MAXPAGES];
	}

	/// <summary>
	/// Method to reset the state of game objects
	/// </summary>
	private void ResetState() {
		// With the placement cleared, UpdateItemsAppearance matches no slot, so the panel parts
		// hidden below stay hidden until a slot is selected.
		currentItemPlacement = 0;
		currentItemType = 0;
		currentPage = 1;
		isPageAnimating = false;
		UpdatePageIndicator();

		for (int i = 0; i < MAXITEMS;i++) {
			itemLights[i].active = false;
		}

		selectedItemDesc.gameObject.active = false;
		selectedItemName.gameObject.active = false;
		selectedItemBig.gameObject.active = false;
		selectedItemPriceGroup.SetActiveRecursively(false);
		selectedItemEquip.gameObject.active = false;
		selectedItemOwned.gameObject.active = false;
		selectedItemButton.SetActiveRecursively(false);
	}

	/// <summary>
	/// Method to update the state of the two page indicators present on the current page
	/// </summary>
	private void UpdatePageIndicator() {
		foreach (Transform pageIndicator in pageIndicatorsGroup.transform) { //loop through page indicator group and lit the one indicator relevant to the current page
			tk2dSprite currentSprite = pageIndicator.GetComponent<tk2dSprite>();
			// Indicator children must be named "Page" plus a number; on page 2, for example, only
			// "Page2" gets the on sprite.
			if (pageIndicator.name == "Page"+currentPage) {
				currentSprite.spriteId = currentSprite.GetSpriteIdByName("slider_on");
			} else {
				currentSprite.spriteId = currentSprite.GetSpriteIdByName("slider_off");
			}
		}
		// A page outside 1 to 3 leaves the category label unchanged.
		switch (currentPage) {
			case 1:
				currentCategory.text = Localization.instance.Get("ShopCategory1");
				currentCategory.Commit();
				break;
			case 2:
				currentCategory.text = Localization.instance.Get("ShopCategory2");
				currentCategory.Commit();
				break;
			case 3:
				currentCategory.text = Localization.instance.Get("ShopCategory3");
				currentCategory.Commit();
				break;
		}
	}

	/// <summary>
	/// Method to update the player's current gold
	/// </summary>
	private void UpdatePlayerGold() {
		playerGold.text = gameData.playerCurrency.ToString();
		playerGold.Commit();
	}

	/// <summary>
	/// Method to update the states of the item icons present on the current page; whether it is bought, equipped, lit or not.
	/// </summary>
	private void UpdateItemsAppearance() {
		for (int i = 0; i < MAXITEMS; i++) {
			int itemID = -1;
			// A missing mapping ends the whole loop, so later slots keep their old light and badge
			// states.
			if (!placementToIdMapping.TryGetValue(i + 1, out itemID)) {
				Debug.LogError("Error in retrieving item ID in UpdateItemsAppearance");
				return;
			}
			// currentItemPlacement is one-based while i is zero-based.
			if (i == currentItemPlacement - 1) {
				itemLights[i].active = true;

				PriceData.ItemDetails item = PriceData.GetItemById(itemID);
				//Set Images
				selectedItemBig.active = true;
				selectedItemBig.GetComponent<tk2dSprite>().spriteId = itemIcons[i].spriteId;
				selectedItemName.gameObject.active = true;
				// Localized strings contain a literal backslash-n, which is turned into a real
				// line break here.
				selectedItemName.text = Localization.instance.Get(item.name).Replace("\\n", "\n");
				selectedItemName.Commit();
				selectedItemDesc.gameObject.active = true;
				selectedItemDesc.text = Localization.instance.Get(item.description).Replace("\\n", "\n");
				selectedItemDesc.Commit();

				//Set default values
				selectedItemPriceGroup.SetActiveRecursively(false);
				selectedItemEquip.active = false;
				selectedItemOwned.active = false;

				// Both flags stay false when the item has no saved key, so such items fall through
				// to the purchase or reward branches.
				bool isEquipped = false; bool isOwned = false;
				if ( gameData.itemsEquipped.TryGetValue(itemID.ToString(),out isEquipped)) {
					if (isEquipped)
						selectedItemEquip.active = true;
				}
				if (gameData.itemsOwned.TryGetValue(itemID.ToString(), out isOwned)) {
					if (isOwned)
						selectedItemOwned.active = true;
				}

				selectedItemButton.SetActiveRecursively(true);
				tk2dTextMesh itembutton = selectedItemButton.GetComponentInChildren<tk2dTextMesh>();
				// The order of checks picks the button. Owned and equipped offers unequip, owned
				// offers equip, category 1 shows a coin price, category 2 shows the
				// store-formatted price, and category 3 and above are rewards.
				if (isOwned && isEquipped) {
					itembutton.text = Localization.instance.Get("ButtonShopBuy3"); currentItemType = 1;
				} else if (isOwned) {
					itembutton.text = Localization.instance.Get("ButtonShopBuy2"); currentItemType = 2;
				} else if (item.cat < 3) {
					if (item.cat == 1) {
						selectedItemPriceGroup.SetActiveRecursively(true);
						tk2dTextMesh currentPrice = selectedItemPriceGroup.GetComponentInChildren<tk2dTextMesh>();
						currentPrice.text = item.price.ToString();
						currentPrice.Commit();
					} else if (item.cat == 2) {
						selectedItemPriceGroup.SetActiveRecursively(true);
						tk2dTextMesh currentPrice = selectedItemPriceGroup.GetComponentInChildren<tk2dTextMesh>();
						currentPrice.text = item.formattedPrice.ToString();
						currentPrice.Commit();
					}
					itembutton.text = Localization.instance.Get("ButtonShopBuy1"); currentItemType = 3;
				} else {
					itembutton.text = Localization.instance.Get("ButtonShopBuy4"); currentItemType = 4;

					// Reward categories 3, 4 and 5 use rewardsUsed indexes 0, 1 and 2, and a used
					// reward hides the action button.
					switch (item.cat) {
						case 3:
							if (gameData.rewardsUsed[0] == true)
								selectedItemButton.SetActiveRecursively(false);
							break;
						case 4:
							if (gameData.rewardsUsed[1] == true)
								selectedItemButton.SetActiveRecursively(false);
							break;
						case 5:
							if (gameData.rewardsUsed[2] == true)
								selectedItemButton.SetActiveRecursively(false);
							break;
					}
				}
				itembutton.Commit();
			} else {
				itemLights[i].active = false;
			}

			// Every slot, selected or not, takes its equipped and owned badges from the saved
			// flags; a missing key counts as false.
			bool isItemEquipped = false;
			if (gameData.itemsEquipped.TryGetValue(itemID.ToString(), out isItemEquipped)) {
				if (isItemEquipped)
					itemEquipIcons[i].active = true;
				else
					itemEquipIcons[i].active = false;
			} else
				itemEquipIcons[i].active = false;

			bool isItemOwned = false;
			if (gameData.itemsOwned.TryGetValue(itemID.ToString(),out isItemOwned)) {
				if (isItemOwned)
					itemOwnedIcons[i].active = true;
				else
					itemOwnedIcons[i].active = false;
			} else
				itemOwnedIcons[i].active = false;
		}
	}

	#endregion

	#region Event Handler methods
	private void OnIAPQueryFinished(InAppPurchase.IAPProduct[] products) {
		// Copies the store's price strings onto category 2 items by matching product enum, so the
		// panel can show them later. Items with no matching product keep their earlier
		// formattedPrice.
		List<PriceData.ItemDetails> iapItems = PriceData.GetItemsByCategory(2);

		foreach(InAppPurchase.IAPProduct product in products) {
			for (int i = 0; i < iapItems.Count; i++) {
				if (iapItems[i].iapProductEnum == product.productEnum) {
					iapItems[i].formattedPrice = product.formattedPrice;
				}
			}
		}
	}

	/// <summary>
	/// Handle the reality that the animation is completed when previous and next pages of the shop are selected.
	/// </summary>
	private void OnPageAnimationComplete() {
		isPageAnimating = false;
	}

	/// <summary>
	/// Handle the event to go back to main menu.
	/// </summary>
	private void OnBackToMenu() {
		EventManager.ChangeLevel("main", GameController.Instance.level, GameController.Instance.stage, GameController.Instance.challenge);
		AudioController.Play("Sound_Button");
	}

	/// <summary>
	/// Handle the event for when the next page arrow button is pressed
	/// </summary>
	private void OnNextPage() {
		// A press during a move is ignored entirely, with no sound.
		if (isPageAnimating == false) {
			AudioController.Play("Sound_Button");
			isPageAnimating = true;

			if (currentPage < MAXPAGES)
				currentPage++;
			else
				currentPage = 1;

			// Pages are 768 units apart, so page 1 sits at x 0, page 2 at -768 and page 3 at
			// -1536. iTween calls OnPageAnimationComplete on this object when the one-second move
			// ends.
			iTween.MoveTo(itemsGroup, iTween.Hash(
				"x", (currentPage - 1) * -768f,
				"time", 1f,
				"islocal", true,
				"oncomplete", "OnPageAnimationComplete",
				"oncompletetarget", gameObject
				));

			UpdatePageIndicator();
		}
	}

	/// <summary>
	/// Handle the event for when the previous page arrow button is pressed
	/// </summary>
	private void OnPrevPage() {
		if (isPageAnimating == false) {
			AudioController.Play("Sound_Button");
			isPageAnimating = true;

			// Going back from page 1 wraps to page 3.
			if (currentPage > 1)
				currentPage--;
			else
				currentPage = MAXPAGES;

			iTween.MoveTo(itemsGroup, iTween.Hash(
				"x", (currentPage - 1) * -768f,
				"time", 1f,
				"islocal", true,
				"oncomplete", "OnPageAnimationComplete",
				"oncompletetarget", gameObject
				));

			UpdatePageIndicator();
		}
	}

	private void MoveToIAPScreen() {
		Debug.Log(currentPage);
		// Both branches end on page 3: back from page 1 wraps to 3, and forward from 2 reaches 3.
		// On page 3 no move is made.
		switch(currentPage) {
			case 1:
				OnPrevPage();
				break;
			case 2:
				OnNextPage();
				break;
		}

		// The slot number is passed as a string because OnSelectItem parses it; slot 17 maps to
		// item 8.
		SendMessage("OnSelectItem", "17");
	}

	/// <summary>
	/// Handle the event for when the item on the current page is selected
	/// </summary>
	/// <param name="itemNo"> The item placement on the current page </param>
	private void OnSelectItem(object itemNo) {
		// The argument must be a string holding a slot number; any other type makes the cast
		// throw.
		currentItemPlacement = int.Parse((string)itemNo);
		UpdateItemsAppearance();
	}

	/// <summary>
	/// Handle the event for when the item button is pressed.
	/// </summary>
	private void OnItemAction() {
		AudioController.Play("Sound_Button");
		// Needs a selected slot, because placement 0 is not a key and the indexer would throw.
		// ResetState keeps the button hidden until a slot is selected.
		int itemID = placementToIdMapping[currentItemPlacement];
		PriceData.ItemDetails item = PriceData.GetItemById(itemID);

		switch (currentItemType) {
			case 1:
				EventManager.OnUnequipItem(itemID.ToString());
				break;
			case 2: 

				// Items 1 to 6 and 13 to 17 form one group, and items 7 to 12 another. Unequipping
				// the whole group first leaves only the chosen item equipped within its group.
				if (itemID >= 1 && itemID <= 6 || itemID >= 13 && itemID <= 17) {
					for(int i = 1; i < 7;i++) {
						EventManager.OnUnequipItem(i.ToString());
					}
					for(int i = 13; i <=17;i++) {
						EventManager.OnUnequipItem(i.ToString());
					}
				} else if (itemID >= 7 && itemID <= 12) {
					for(int i = 7 ; i < 13; i++) {
						EventManager.OnUnequipItem(i.ToString());
					}
				}

				EventManager.OnEquipItem(itemID.ToString());

				ShowEquippedItem();
				break;
			case 3:
				item = PriceData.GetItemById(itemID);

				if (item.cat == 1) {
					//Confirm if user wants to buy item or not
					if (gameData.playerCurrency >= item.price) {
						// Example: an item priced 500 with 300 coins opens the "refer" notice
						// showing 200 missing. With enough coins, a "buy" confirmation carries the
						// item to the notification's yes button.
						EventManager.OpenNotification("buy", Localization.instance.Get("BuyConfirmation").Replace("\\n", "\n").Replace("[xxx]", item.price.ToString()), true, true, string.Empty, item);
					} else {
						EventManager.OpenNotification("refer", Localization.instance.Get("NotEnoughCoins").Replace("\\n", "\n").Replace("[xxx]", (item.price - gameData.playerCurrency).ToString()), true, true, string.Empty, item);
					}
				} else if (item.formattedPrice.ToString().Equals("free", System.StringComparison.CurrentCultureIgnoreCase)) {
					// A category 2 item whose store price reads "free", in any letter case, shows
					// the localized word instead.
					EventManager.OpenNotification("buyIAP", Localization.instance.Get("BuyIAPConfirmation").Replace("\\n", "\n").Replace("[xxx]", Localization.instance.Get("free")), true, true, string.Empty, item);
				} else {
					EventManager.OpenNotification("buyIAP", Localization.instance.Get("BuyIAPConfirmation").Replace("\\n", "\n").Replace("[xxx]", item.formattedPrice.ToString()), true, true, string.Empty, item);
				}
				break;
			case 4:
				// Categories 3 and 4 open a page, mark their reward used and add 500 coins.
				// Category 5 opens a page and marks it used but adds no coins.
				switch (PriceData.GetItemById(itemID).cat) {
					case 3:
						Application.OpenURL("https://www.facebook.com/ExampleGame");
						gameData.rewardsUsed[0] = true;
						gameData.playerCurrency += 500;
						UpdatePlayerGold();
						break;
					case 4:
						Application.OpenURL("https://twitter.com/ExampleGame");
						gameData.rewardsUsed[1] = true;
						gameData.playerCurrency += 500;
						UpdatePlayerGold();
						break;
					case 5:
						Application.OpenURL("market://details?id=com.example.game");
						gameData.rewardsUsed[2] = true;
						break;
				}

				// Saves inventory and progress so the used flag and the coins are kept.
				UpdateItemsAppearance();
				EventManager.OnSaveInventory();
				EventManager.OnSaveProgress();
				break;
			default:
				Debug.LogError("Unknown item type in OnItemAction");
				break;
		}

		// Redraws after every action so the button label and currentItemType reflect the new
		// state.
		UpdateItemsAppearance();
	}

	/// <summary>
	/// Handle the event of when item is bought.
	/// </summary>
	private void OnBuyItem(int itemNum, int type) {
		// The indexer adds any missing key. Equipped flags "0" to "6" and "13" to "17" are cleared
		// before the bought item is set, so buying item 14, for example, leaves only 14 set among
		// them.
		gameData.itemsOwned[itemNum.ToString()] = true;
		for (int i = 0; i < 7;i++) {
			gameData.itemsEquipped[i.ToString()] = false;
		}
		for (int i = 13; i <= 17; i++) {
			gameData.itemsEquipped[i.ToString()] = false;
		}
		gameData.itemsEquipped[itemNum.ToString()] = true;
		UpdateItemsAppearance();
		PriceData.ItemDetails item = PriceData.GetItemById(itemNum);
		// The item's coin price is subtracted whatever its category.
		gameData.playerCurrency -= item.price;
		UpdatePlayerGold();
		EventManager.OnSaveInventory();
	}

	private void OnIAPFailed(string errorMessage) {
		EventManager.OpenNotification("close", Localization.instance.Get("IAPFailed").Replace("\\n","\n"), false, true, string.Empty, null);
	}

	private void OnIAPSuccessful(string productId, int productEnum) {
		EventManager.OpenNotification("close", Localization.instance.Get("IAPSuccess").Replace("\\n", "\n"), true, false, string.Empty, null);
		// Product enums 1, 2 and 3 add 10000, 25000 and 60000 coins. Any other enum only shows the
		// success message and saves.
		switch (productEnum) {
			case 1:
				gameData.playerCurrency += 10000;
				break;
			case 2:
				gameData.playerCurrency += 25000;
				break;
			case 3:
				gameData.playerCurrency += 60000;
				break;
		}

		UpdatePlayerGold();
		EventManager.OnSaveInventory();
	}


	/// <summary>
	/// Method that shows which is the currently equipped item. It is shown in the console.
	/// </summary>
	private void ShowEquippedItem() {
		bool equipped = false;
		// Checks keys "0" to "17" and logs the localized name of each equipped item.
		for (int i = 0; i < MAXITEMS;i++) {
			if (gameData.itemsEquipped.TryGetValue(i.ToString(),out equipped)) {
				if (equipped) {
					PriceData.ItemDetails item = PriceData.GetItemById(i);
					Debug.Log(Localization.instance.Get(item.name));
				}
			}
		}
	}

	/// <summary>
	/// Handle the event when Money button is pressed, This helps cheat earning money.
	/// </summary>
	private void OnMoneyPressed() {
		// Adds 10000 coins only while GameController's cheat flag is set.
		if (GameController.Instance.isCheatOn) {
			gameData.playerCurrency += 10000;
			EventManager.OnSaveInventory();
			UpdatePlayerGold();
		}
	}

	#endregion

	void Update() {
		// Once the flag is set, later Escape releases do nothing, so the level change is requested
		// only once.
		if (Input.GetKeyUp(KeyCode.Escape) && isEscapePressed == false) {
			OnBackToMenu();
			isEscapePressed = true;
		}
	}
}
