/*
 * Holds a static catalogue of shop items that is built once and then looked up by category or id.
 * Category 1 entries set a price, category 2 entries set iapProductEnum instead, and categories 3,
 * 4 and 5 hold one entry each with neither. Both lookups scan the list in the order it was filled
 * and hand back the shared objects, so a change a caller makes to a returned item is seen by every
 * later lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PriceData{
	
	public class ItemDetails{
		public int id;
		public int cat;
		public string name;
		public string description;
		public string imageName;
		public int price;
		public string formattedPrice;
		public int iapProductEnum;
		
		/// <summary>
		/// Every optional field starts empty or zero. The object initializers in FillItems override
		/// only the fields they name.
		/// </summary>
		public ItemDetails(int identifier, int category, string itemName){
			id = identifier;
			cat = category;
			name = itemName;
			iapProductEnum = 0;
			description = "";
			imageName = "";
			price = 0;
			formattedPrice = "";
		}
	}
	
	static List<ItemDetails> items;
	
	/// <summary>
	/// The static constructor runs once, before any PriceData member is first used, so items is
	/// always filled before a lookup.
	/// </summary>
	static PriceData(){
		items = new List<ItemDetails>();
		FillItems();
	}
	
	static void FillItems(){
		items.Add(new ItemDetails(1,1,"ItemName1"){description = "ItemDesc1", imageName = "item_1", price = 20000});
		items.Add(new ItemDetails(2,1,"ItemName2"){description = "ItemDesc2", imageName = "item_2", price = 15000});
		items.Add(new ItemDetails(3,1,"ItemName3"){description = "ItemDesc3", imageName = "item_3", price = 11000});
		items.Add(new ItemDetails(4,1,"ItemName4"){description = "ItemDesc4", imageName = "item_4", price = 30000});
		items.Add(new ItemDetails(5,1,"ItemName5"){description = "ItemDesc5", imageName = "item_5", price = 8000});
		items.Add(new ItemDetails(6,1,"ItemName6"){description = "ItemDesc6", imageName = "item_6", price = 35000});
		// Ids 13 to 17 are added after id 6. GetItemsByCategory returns items in list order, not
		// id order.
		items.Add (new ItemDetails(13, 1, "ItemName20"){description = "ItemDesc20", imageName = "item_ab_red", price = 15000});
		items.Add (new ItemDetails(14, 1, "ItemName21"){description = "ItemDesc21", imageName = "item_ab_yellow", price = 15000});
		items.Add (new ItemDetails(15, 1, "ItemName22"){description = "ItemDesc22", imageName = "item_ab_black", price = 15000});
		items.Add (new ItemDetails(16, 1, "ItemName23"){description = "ItemDesc23", imageName = "item_ab_green", price = 15000});
		
		items.Add (new ItemDetails(17, 1, "ItemName24"){description = "ItemDesc24", imageName = "item_brazuca", price = 15000});
		
		items.Add(new ItemDetails(7,2,"ItemName13"){description = "ItemDesc13", imageName = "item_16", iapProductEnum = 1});
		items.Add(new ItemDetails(8,2,"ItemName14"){description = "ItemDesc14", imageName = "item_17", iapProductEnum = 2});
		items.Add(new ItemDetails(9,2,"ItemName15"){description = "ItemDesc15", imageName = "item_18", iapProductEnum = 3});
		
		// Id 13 is also used by the category 1 entry above. GetItemById returns the first match,
		// so it never returns this entry; it can only be reached through GetItemsByCategory(2).
		items.Add (new ItemDetails(13, 2, "ItemName19"){imageName = "item_19", iapProductEnum = 4});
		
		// InGameNotificationController looks up id 25 as its game-extension purchase.
		items.Add (new ItemDetails(25, 2, "ItemNameExtendGame"){description = "ItemDescExtendGame", imageName = "plus_ball", iapProductEnum = 5});
		
		items.Add(new ItemDetails(10,3,"ItemName16"){description = "ItemDesc16", imageName = "item_like"});
		items.Add(new ItemDetails(11,4,"ItemName17"){description = "ItemDesc17", imageName = "item_follow"});
		items.Add(new ItemDetails(12,5,"ItemName18"){description = "ItemDesc18", imageName = "item_rate"});
	}
	
	/// <summary>
	/// A new list is built on each call, and it is empty when no item has that category. For
	/// example, category 2 yields the entries with ids 7, 8, 9, 13 and 25, in that order.
	/// </summary>
	public static List<ItemDetails> GetItemsByCategory(int category){
		List<ItemDetails> itemsByCategory = new List<ItemDetails>();
		foreach(ItemDetails priceItem in items){
			if(priceItem.cat == category) itemsByCategory.Add(priceItem);
		}
		
		return itemsByCategory;
	}
    
    /// <summary>
    /// An unknown id, such as 99, yields a fresh placeholder with id 0, category 0 and an empty
    /// name, so callers never get null.
    /// </summary>
    public static ItemDetails GetItemById(int id){
        foreach(ItemDetails priceItem in items){
			if(priceItem.id == id) return priceItem;
		}
		
		return new ItemDetails(0, 0, string.Empty);
    }
}
