/*
 * Sets up one power-up or shield row in a store list. Plain power-ups whose PlayerPrefs flag under
 * id is 1 are handed to the end-screen store to be disabled; shield rows wire their buy button
 * and, when a shield is saved as active, lock every sibling shield row.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableStoreBar : MonoBehaviour {

	[SerializeField]
	string id;
	public bool isShield = false;

	void Start () {
		if(!isShield && PlayerPrefs.GetInt(id, 0) == 1 && HUD.Instance != null && HUD.Instance.endScreen != null){
			HUD.Instance.endScreen.store.DeactivePowerUp(this.gameObject);
		}
		else if(isShield){
			 transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(() => {BuyShield();});
			// -1 is the default returned when no active shield has been saved.
			if(PlayerPrefs.GetInt("activeShield", -1) != -1){
				DeactiveAllShields();
			}
		}
	}

	void DeactivePowerUp(Object bar, string t = "Active!", bool useDisable = true){
		Transform clone = ((GameObject) bar).transform;
		Button butt = clone.GetComponent<Button>();
		Button buy = clone.FindChild("Button").GetComponent<Button>();	
		if(useDisable){
			clone.GetComponent<Image>().sprite =  butt.spriteState.disabledSprite;
			
		}
		
		buy.interactable = false;
		buy.transform.GetChild(0).GetComponent<Text>().text = t;
	}

	public void DeactiveAllShields(){
		string id = PlayerPrefs.GetInt("activeShield", -1) + "";
		DisableStoreBar[] shields = transform.parent.GetComponentsInChildren<DisableStoreBar>();
		foreach(DisableStoreBar d in shields){
			// Ids are compared as text, so a row with id "2" matches activeShield 2; that row gets
			// its disabled sprite and "Active!", the rest keep their sprite but read "Buy" with
			// the button off.
			if(d.id.Equals(id)){
				DeactivePowerUp(d.gameObject, "Active!");
			}else{
				DeactivePowerUp(d.gameObject, "Buy", false);
			}
		}
	}

	void BuyShield(){
		int shieldId = int.Parse(id);
		// The price comes from the label under Image; int.Parse throws if that text is not a whole
		// number.
		int cost = int.Parse(transform.FindChild("Image").GetChild(0).GetComponent<Text>().text);
		if(HUD.Instance != null){
			HUD.Instance.endScreen.store.BuyShield(this.gameObject,  shieldId, cost);
		}else{
			Soomla.Store.ViLStore.StoreScript.instance.BuyShield(this.gameObject,  shieldId, cost);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
