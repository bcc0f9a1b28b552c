// The shop as the Game scene holds it: the items under the Inventory (plain coin prices; coins for money by product id, listed on the billing stand-in as on the store console), the shop screen with its tabs and item row, the need-to-buy pop-up and the waiting pop-up's purchase results.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Each power-up and lives for coins; coins for money.
	/// </summary>
	static Inventory ShopItems(Inventory inventory)
	{
		Transform t = inventory.transform;
		for (PowerUpType type = PowerUpType.SwtichTwoTiles; type <= PowerUpType.TrapCancel; type++)
		{
			PowerUpItem item = ShopItem<PowerUpItem>(t, type.ToString(), Item.Member.PowerUp, 1, type.ToString().ToUpper());
			item.type = type;
			item.cost = 100;
		}
		ShopItem<GameMoneyItem>(t, "Life", Item.Member.Lives, 1, "LIFE").cost = 50;
		ShopItem<GameMoneyItem>(t, "Lives", Item.Member.Lives, 5, "LIVES").cost = 200;
		int[] coins = { 500, 1200, 3000 };
		string[] prices = { "$0.99", "$1.99", "$3.99" };
		for (int i = 0; i < coins.Length; i++)
		{
			string id = "coins_" + coins[i];
			ShopItem<ConsumableItem>(t, id, Item.Member.GoldCoins, coins[i], "COINS").gameObject.AddComponent<InAppItem>().id = id;
			GoogleIAB.Products[id] = prices[i];
		}
		return inventory;
	}

	static T ShopItem<T>(Transform parent, string name, Item.Member division, int amount, string what) where T : ConsumableItem
	{
		T item = Build.Add<T>(name, parent);
		item.division = division;
		item.amount = amount;
		item.description = "#value " + what;
		item.spriteName = "shop_" + name.ToLower();
		return item;
	}

	/// <summary>
	/// The tabs panel, the items panel (title, rows from 300 down, one row 70 high, back) and the close button.
	/// </summary>
	static UIShop Shop(Transform parent)
	{
		UIShop shop = Overlay<UIShop>(parent, "Shop", "toCenter", "storeBlocker");
		Transform t = shop.transform;
		shop.velocity = 0.3f;
		shop.maxItens = 12;
		shop.storePanel = Build.Obj("StorePanel", t);
		string[] tabs = { "PowerUp", "GoldCoins", "Lives", "Extras" };
		for (int i = 0; i < tabs.Length; i++)
		{
			Button(shop.storePanel.transform, tabs[i] + "Tab", shop.gameObject, tabs[i], 0, 250 - 150 * i);
		}
		Transform items = (shop.storeItems = Build.Obj("StoreItems", t)).transform;
		shop.storeTitle = Label(items, "Title", 0, 440);
		shop.itemsParent = Build.Add<UIDraggablePanel>("Items", items, 0, 300);
		shop.scrollBar = Build.Obj("ScrollBar", items, 290, 0);
		Button(items, "BackButton", shop.gameObject, "ToStorePanel", -200, -420);
		Button(t, "CloseButton", shop.gameObject, "CloseUI", 200, -420);
		shop.item = ShopItemRow();
		return shop;
	}

	/// <summary>
	/// A row prefab: touching it buys; its background's y scale is the row height.
	/// </summary>
	static UIShopItem ShopItemRow()
	{
		UIShopItem row = Asset<UIShopItem>("ShopItem");
		Transform t = row.transform;
		row.gameObject.AddComponent<BoxCollider>().size = new Vector3(560, 60, 1);
		row.gameObject.AddComponent<UIButton>();
		UIButtonMessage buy = row.gameObject.AddComponent<UIButtonMessage>();
		buy.target = row.gameObject;
		buy.functionName = "Buy";
		(row.spriteBg = Sprite(t, "shop_item_bg", 0, 0)).transform.localScale = new Vector3(560, 70, 1);
		row.icon = Sprite(t, "Icon", -240, 0);
		(row.amountLabel = Label(t, "Amount", -170, 0)).gameObject.SetActive(false);
		row.onlyTextDescription = View(t, "Description", -40);
		row.textAndIconDescription = View(t, "IconDescription", -40);
		row.onlyTextPrice = View(t, "Price", 200);
		row.textAndIconPrice = View(t, "CoinsPrice", 200);
		Sprite(row.textAndIconPrice.root.transform, "icon_coin", -50, 0);
		return row;
	}

	static UIShopItem.TextViewMode View(Transform parent, string name, float x)
	{
		GameObject root = Build.Obj(name, parent, x, 0, -1);
		return new UIShopItem.TextViewMode { root = root, text = Label(root.transform, "Text", 0, 0) };
	}

	static UINeedToBuyPopUp NeedToBuy(Transform parent)
	{
		UINeedToBuyPopUp popUp = PopUp<UINeedToBuyPopUp>(parent, "NeedToBuyPopUp");
		Transform t = popUp.transform;
		Build.Set(popUp, "blocker", Blocker(t, "Blocker"));
		Build.Set(popUp, "titleLabel", new[] { Label(t, "Title", 0, 150) });
		Build.Set(popUp, "messageLabel", Label(t, "Message", 0, 50));
		Button(t, "ShopButton", popUp.gameObject, "ShopButton", 120, -100);
		Button(t, "CloseButton", popUp.gameObject, "CloseButton", -120, -100);
		return popUp;
	}

	/// <summary>
	/// The waiting pop-up's loading sign and what it shows after a purchase: each result with its Ok, and
	/// "PlayerHappy" (a paid purchase) with the amount bought. No animation events come, so it opens and
	/// closes at once.
	/// </summary>
	static UIWaitingPopUp PurchaseResults(UIWaitingPopUp waiting)
	{
		Transform t = waiting.transform;
		Build.Set(waiting, "loadingObject", Sprite(t, "loading", 0, 0).gameObject);
		Build.Set(waiting, "loadingLabel", Label(t, "LoadingLabel", 0, -100));
		Build.Set(waiting, "purchaceErrorObjects", new[] { Result(waiting, "PurchaseError") });
		GameObject bought = Result(waiting, "CoinsItemBought");
		Build.Set(waiting, "coinsItemBoughtObjects", new[] { bought });
		Build.Set(waiting, "currentCoins", Label(bought.transform, "Coins", 0, 0));
		Build.Set(waiting, "restoreCompleteObjects", new[] { Result(waiting, "RestoreComplete") });
		Build.Set(waiting, "restoreTransactionsFailedObjects", new[] { Result(waiting, "RestoreFailed") });
		GameObject happy = Result(waiting, "PlayerHappy");
		UIAnimatorBehaviour behaviour = Build.Set(happy.AddComponent<UIAnimatorBehaviour>(), "openStateName", "PlayerHappy");
		Build.Set(waiting, "boughtItemAmountLabel", Label(happy.transform, "Amount", 0, 0));
		Build.Set(waiting, "animatorsInfo", new[] { new UIWaitingPopUp.AnimatorInfo { name = "PlayerHappy", animatorBehaviours = behaviour, objectsToActivateWhenFinishOpenAnimation = new GameObject[0] } });
		return waiting;
	}

	static GameObject Result(UIWaitingPopUp waiting, string name)
	{
		GameObject result = Build.Obj(name, waiting.transform, 0, 0, -1);
		Label(result.transform, "Message", 0, 100).text = name;
		Button(result.transform, "Ok", waiting.gameObject, "Ok", 0, -150);
		result.SetActive(false);
		return result;
	}
}
