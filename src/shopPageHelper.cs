/*
 * Shop page indicator: a click opens its page, and every tenth frame it shows the active sprite
 * only while the shop's current page equals this page.
 */
using UnityEngine;

public class shopPageHelper : MonoBehaviour {

	public UISprite icon;
	
	public int page;
	
	public void Init(int Page) {
		
		page = Page;
		transform.localScale = new Vector3(1f, 1f, 1f);
		
	}
	
	public void OnClick() {
		ShopManager.inst.OpenPage(page);
	}
	
	void Update () {
		
		if (Time.frameCount % 10 == 0) {
			if (ShopManager.inst.curPage == page) {
				icon.spriteName = "Page_active";
			}else {
				icon.spriteName = "Page_inactive";
			}
		}
		
	}
	
}
