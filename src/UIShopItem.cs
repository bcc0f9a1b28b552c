/*
 * One shop row. It switches between text-only and text-with-icon layouts for the description and
 * the price, and asks Store to buy its item. Coin-priced rows show a plain description and a price
 * beside an icon. Real-money rows remove " COINS" from the description and fill in the localized
 * price template.
 */
using UnityEngine;

public class UIShopItem : MonoBehaviour {
	
	public UILabel textLabel;
	public UILabel priceLabel;
	public UILabel amountLabel;
	public UISprite spriteBg;
	public UISprite icon;
	public Item item;
	public GameObject pupUpBlocker;

	public TextViewMode onlyTextPrice;
	public TextViewMode textAndIconPrice;
	public TextViewMode onlyTextDescription;
	public TextViewMode textAndIconDescription;
	
	private float height;
	
	[System.Serializable]
	public class TextViewMode{
		public GameObject 	root;
		public UILabel 		text;	
	}
	
	private void Awake(){
		// Found by scene object name; it is null if no active object named PopUpBlocker exists.
		pupUpBlocker = GameObject.Find("PopUpBlocker");
	}
	
	public void SetIcon(string spriteName) {
		
		// A null or empty name hides the icon instead of setting a sprite.
		if(string.IsNullOrEmpty(spriteName)){
			icon.enabled = false;
		}
		else{
			icon.enabled = true;
			icon.spriteName = spriteName;	
		}
	}
	
	public void SetIcon(UIAtlas atlas, string spriteName) {
		
		if(string.IsNullOrEmpty(spriteName)){
			icon.enabled = false;
		}
		else{
			icon.enabled = true;
			icon.atlas = atlas;
			icon.spriteName = spriteName;	
		}
		
	}
	
	/// <summary>
	/// Returns the background's vertical local scale, which UIShop uses as row spacing; it also
	/// stores the value in height.
	/// </summary>
	public float Distance() {
		height = spriteBg.transform.localScale.y;
		return height;
	}
	
	public void SetAmountLabel(int amount) {
		amountLabel.gameObject.SetActive(true);
		amountLabel.text = "X" + amount.ToString();
	}
	
	public void SetMyLabelRealMoney() {
		
		onlyTextDescription.root.SetActive(false);
		textAndIconDescription.root.SetActive(true);
		// When the item has a ConsumableItem component, "#value" in the description is replaced
		// with its amount.
		textAndIconDescription.text.text = Localization.Localize(item.description).Replace(" COINS",string.Empty);
		
		if(item.GetComponent<ConsumableItem>() != null){
			textAndIconDescription.text.text = textAndIconDescription.text.text.Replace("#value",item.GetComponent<ConsumableItem>().Amount.ToString());
		}
		
		onlyTextPrice.root.SetActive(true);
		textAndIconPrice.root.SetActive(false);
		
		string priceLabel = Localization.Localize("Shop_Price");
		priceLabel = priceLabel.Replace("#value",item.Price);
		
		onlyTextPrice.text.text = priceLabel;
		
	}
	
	public void SetMyLabelCoins() {
		
		onlyTextDescription.root.SetActive(true);
		textAndIconDescription.root.SetActive(false);
		onlyTextDescription.text.text = Localization.Localize(item.description);
		
		if(item.GetComponent<ConsumableItem>() != null){
			onlyTextDescription.text.text = onlyTextDescription.text.text.Replace("#value",item.GetComponent<ConsumableItem>().Amount.ToString());
		}
		
		
		onlyTextPrice.root.SetActive(false);
		textAndIconPrice.root.SetActive(true);
		textAndIconPrice.text.text = item.Price;
	}
	
	private void Buy(){
		// The blocker is turned on before the purchase call, and Buy never turns it off.
		pupUpBlocker.GetComponent<UIPopUpBlocker>().ActivateBlocker();
		Store.Status status = Store.BuyItem(item);
	}
	
}
