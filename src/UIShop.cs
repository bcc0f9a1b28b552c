/*
 * Shop screen with four tabs built from the inventory. Awake sorts Inventory.Items into power-up,
 * gold-coin, lives and extras lists and saves the scroll panel's start position and clip range.
 * Each tab clears the old rows, switches from the category panel to the item panel, sets a
 * localized title and adds one UIShopItem row per item, stacked downward. The scroll bar shows
 * when a tab has maxItens items or more. Open and Close tween the screen, and the menu's animation
 * flag stays true until the closing tween ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShop : UIScreen {
	
	public GameObject storeItems;
	public GameObject storePanel;
	public UIDraggablePanel itemsParent;
	public GameObject storeBlocker;
	public float velocity = 0.5f;
	
	/// <summary>
	/// Taken from Inventory.Items in Awake; the four category lists are filled from it once.
	/// </summary>
	private List<Item> inventoryList;
	
	private List<UIShopItem> listOfItems = new List<UIShopItem>();
	private List<Item> powerUpsList = new List<Item>();
	private List<Item> livesList = new List<Item>();
	private List<Item> extrasList = new List<Item>();
	private List<Item> goldCoinsList = new List<Item>();
	
	public UILabel storeTitle;
	
	public UIShopItem item;
	
	public Transform toCenter;
	public GameObject scrollBar;
	public int maxItens; //número máximo de itens na tela (antes de mostrar a scrollbar)
	
	private Vector3 toTop;
	private Vector3 itemsParentInicialPos;
	private Vector4 itemsParentInicialPosClipping;
	private string itemType;

	private void Awake() {
		
		toTop = transform.localPosition;
		inventoryList = Inventory.Items;
		
		foreach (Item i in inventoryList) {
			if(i.division == Item.Member.PowerUp) {
				powerUpsList.Add(i);
			} else if (i.division == Item.Member.GoldCoins) {
				goldCoinsList.Add(i);
			} else if (i.division == Item.Member.Lives) {
				livesList.Add(i);
			} else {
				// Any division other than power-up, gold coins or lives goes to extras.
				extrasList.Add(i);
			}
		}
		
		itemsParentInicialPos = itemsParent.transform.localPosition;
		// Saved so CleanMyStore can put back the panel offset and clip range after scrolling.
		itemsParentInicialPosClipping = itemsParent.GetComponent<UIPanel>().clipRange;
	}
	
	/*	Metodos Power Up	*/
	private void PowerUp() {
		CleanMyStore();
		ToStoreItems();
		storeTitle.text = Localization.Localize("Shop_PowerUp");
		
		itemsParent.ResetPosition();
		
		foreach (Item item in powerUpsList) {
			// Power-up and lives rows use coin-price labels; gold-coin and extras rows use
			// real-money labels.
			FillMyStore(item,true);
		}
		
		itemsParent.ResetPosition();
		
		if(powerUpsList.Count >= maxItens){
			scrollBar.SetActive(true);
		} else {
			scrollBar.SetActive(false);
		}
	}
	
	/*	Metodos Gold Coins	*/
	private void GoldCoins() {
		
		// The gold-coin tab opens only after in-app purchase items are updated; otherwise a
		// generic pop-up shows and the current rows stay.
		if(!InAppPurchase.ItemsUpdated){
			UIMenuManager.Instance.OpenGenericPopUp("ShopNoConnection",true);
			return;	
		}
		
		CleanMyStore();
		ToStoreItems();
		storeTitle.text = Localization.Localize("Shop_GoldCoins");
		
		itemsParent.ResetPosition();
		
		foreach (Item item in goldCoinsList) {
			FillMyStore(item,false);
		}
		
		itemsParent.ResetPosition();
		
		if(goldCoinsList.Count >= maxItens){
			scrollBar.SetActive(true);
		} else {
			scrollBar.SetActive(false);
		}
	}

	/*	Metodos Lives	*/
	private void Lives() {
		
		CleanMyStore();
		
		ToStoreItems();
		storeTitle.text = Localization.Localize("Shop_Lives");
		
		itemsParent.ResetPosition();
		
		foreach (Item l in livesList) {
			FillMyStore(l,true);
		}
		
		if(livesList.Count >= maxItens) {

			scrollBar.SetActive(true);
		} else {

			scrollBar.SetActive(false);
		}

	}
	
	
	/*	Metodos Extras	*/
	private void Extras() {
		CleanMyStore();
		ToStoreItems();
		storeTitle.text = Localization.Localize("Shop_Extras");
		
		itemsParent.ResetPosition();
		
		foreach (Item item in extrasList) {
			FillMyStore(item,false);
		}
		itemsParent.ResetPosition();
		
		if(extrasList.Count >= maxItens){
			scrollBar.SetActive(true);
		} else {
			scrollBar.SetActive(false);
		}
	}
	
	
	private void CloseUI() {
		UIMenuManager.Instance.IsUiAnimation = true;
		UIMenuManager.Instance.OnShopClose();
	}
	
	/// <summary>
	/// Row offset is the background height times the row count plus 10, moved down and then raised
	/// by 2.5 heights. With height 100, the third row gives up = 310 and y = -310 + 250 = -60.
	/// </summary>
	private void FillMyStore(Item currentItem, bool isCoinsItem) {
		UIShopItem s = Instantiate(item,itemsParent.transform.position,itemsParent.transform.rotation) as UIShopItem;
		s.transform.parent = itemsParent.transform;
		s.transform.localScale = itemsParent.transform.localScale;
		
		// The item must be set before the label methods, because they read its description and
		// price.
		s.item = currentItem;
		
		if(isCoinsItem) {
			 s.GetComponent<UIShopItem>().SetMyLabelCoins();
		} else {
			s.GetComponent<UIShopItem>().SetMyLabelRealMoney();
		}
		
		if(currentItem is PowerUpItem){
			s.SetAmountLabel((currentItem as PowerUpItem).Amount);	
		}
		

		s.SetIcon(currentItem.spriteName);
		listOfItems.Add(s);
		
		float y = listOfItems[listOfItems.Count - 1].Distance();
		float up = (y * listOfItems.Count) + 10;
		
		Vector3 ypos = new Vector3(0,-up,-10);
		
		// add aditional step
		ypos.y +=  listOfItems[listOfItems.Count-1].Distance() *2.5f;
			
		s.transform.localPosition = s.transform.localPosition + ypos;
	}
	
	/// <summary>
	/// Run before each fill, so the old tab's rows are removed and new rows count from 1.
	/// </summary>
	private void CleanMyStore() {
		foreach (UIShopItem s in listOfItems) {
			Destroy(s.gameObject);
		}
		listOfItems.Clear();
		
		itemsParent.transform.localPosition = itemsParentInicialPos;
		itemsParent.GetComponent<UIPanel>().clipRange = itemsParentInicialPosClipping;
	}
	
	private void ToStoreItems() {
		storePanel.SetActiveRecursively(false);
		storeItems.SetActiveRecursively(true);
	}
	
	private void ToStorePanel() {
		storePanel.SetActiveRecursively(true);
		storeItems.SetActiveRecursively(false);
	}
	
	public void OpenWithCoinsTab() {
		Open();
		GoldCoins();
	}
	public void OpenWithLivesTab() {
		Open();
		Lives();
	}
	
	#region UI Screen
	public override void Open ()
	{
		// Opening while already active returns before the animation flag or tween is touched.
		if(gameObject.active){
			return;
		}
		
		UIMenuManager.Instance.IsUiAnimation = true;
		
		base.Open ();
		
		storeBlocker.SetActiveRecursively(true);
		storeItems.SetActiveRecursively(false);
		
		
		StartTweenPosition(toCenter.localPosition + new Vector3(0f, -50f, 0f),
		                   velocity,
		                   UITweener.Method.EaseIn,
		                   false);
	}
	
	
	public override bool Close ()
	{
		storeBlocker.SetActiveRecursively(false);

		
		StartTweenPosition(toTop,
		                   velocity,
		                   UITweener.Method.EaseIn,
		                   true);
		
		
		// Returns before the tween ends; TweenPositionCloseAtEnd finishes the close.
		return true;
	}
	
	protected override void TweenPositionCloseAtEnd ()
	{
		UIMenuManager.Instance.IsUiAnimation = false;
		base.Close ();
	}
	#endregion
}
