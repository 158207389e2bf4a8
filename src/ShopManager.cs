/*
 * Builds and pages the in-game shop. Open shows the panel and starts Init, which on first use
 * requests the item list and waits each frame until SetBD delivers it. It then sorts the list and
 * creates one hidden template per item in the recipe, resource or donate/ads array; donate items
 * with a mode string also add a store SKU. Each tab creates one page marker per two items and
 * shows page 0. OpenPage routes to the tab held in inset, and Update turns horizontal mouse swipes
 * into next or previous page.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Core;
using Sfs2X.Entities;

public class ShopManager : MonoBehaviour {
    public GameObject pref_res;
    public GameObject pref_page;
    public GameObject panel;
	public Transform content;
	public Transform pagesGrid;
    public UIGrid pagesG;
	public GameObject loading;
	public UISprite recipeSpriteBtn;
	public UISprite resourceSpriteBtn;
	public UISprite donateSpriteBtn;

	/// <summary>
	/// Per-tab item slots, filled in order during Init; the counters below give how many are used,
	/// and page p shows slots 2p and 2p+1.
	/// </summary>
	GameObject[] rec = new GameObject[128];
	GameObject[] res = new GameObject[128];
	GameObject[] dnt = new GameObject[128];

    int iRec = 0;
    int iRes = 0;
	int iDnt = 0;

    public int curPage = 0;

    public static ShopManager inst;
    public ShopItem[] BD;
    bool isLoaded;
    bool isBD;

    ShopInset inset;
    Vector3 startPos = Vector3.zero;
    Vector3 endPos = Vector3.zero;
    void Awake()
    {
        inst = this;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Init polls isBD, so isBD becomes true only after BD is assigned.
    /// </summary>
    public void SetBD(ShopItem[] bd)
    {
        isBD = false;
        BD = bd;
        isBD = true;
    }

    [ContextMenu("Open")]
	public void Open()
    {
        CloseAllTab();
        gameObject.SetActive(true);
        StartCoroutine("Init");
    }

    /// <summary>
    /// The build runs only once, because isLoaded stays true afterwards; later opens only request
    /// SKUs again and return to the resource tab.
    /// </summary>
    IEnumerator Init()
    {
        if (!isLoaded) {
            loading.SetActive (true);
            EventManager.ShopBD ();
            while (!isBD) {
                yield return new WaitForEndOfFrame ();
            }

            Array.Sort (BD); 
            foreach (ShopItem shopItem in BD) {
                GameObject go = GameObject.Instantiate (pref_res, Vector3.zero, Quaternion.identity) as GameObject;
                go.transform.parent = content;
                go.transform.localScale = new Vector3 (1, 1, 1);
                ItemTemplate item = go.GetComponent<ShopItemTemp> ().Init (shopItem);
                go.SetActive (false);
                // A template whose Init returns null gets no slot, so it takes no page position.
                if (item == null) { Destroy (go); continue; }

                if (item.InvType == InventoryType.Recipe) {
                    // Even counters go to the left column and odd ones to the right, so items 0
                    // and 1 of a tab share page 0 at x -220 and 220.
                    go.transform.localPosition = new Vector3 (iRec % 2 == 0 ? -220 : 220, -32, 0);
                    rec [iRec] = go;
                    iRec++;
                } else if (item.InvType == InventoryType.Resource) {
                    go.transform.localPosition = new Vector3 (iRes % 2 == 0 ? -220 : 220, -32, 0);
                    res [iRes] = go;
                    iRes++;
                } else if (item.InvType == InventoryType.Donate || item.InvType == InventoryType.Ads) {
                    go.transform.localPosition = new Vector3 (iDnt % 2 == 0 ? -220 : 220, -32, 0);
                    dnt [iDnt] = go;
					if (item.mode != null && item.mode != string.Empty) {
						skus.Add (item.mode);
					}
                    iDnt++;
                }

            }
            isLoaded = true;

        }

		InitSkus ();
		loading.SetActive (false);
		OpenResourceTab ();
        yield return null;

    }

	List<string> skus = new List<string>();
	public List<IAPProduct> prodList = new List<IAPProduct>();

	public void InitSkus(){
		// Requests product data for the collected SKUs, passing the same array for both store
		// lists; the callback replaces prodList with the result.
		IAP.requestProductData(
			skus.ToArray(),
			skus.ToArray(), /* only for consumable product on amazon*/
			(productList)=>
			{
				prodList = productList;
				Debug.Log("prodList " + prodList.Count);
				Utils.logObject(productList);
			}
		);

	}

	public void GetProductData(){
	}


	public void OpenSpellsTab()
    {
		ClearPages ();
        CloseAllTab();
		recipeSpriteBtn.spriteName = "shop_active_tab";
		resourceSpriteBtn.spriteName = "shop_inactive_tab";
		donateSpriteBtn.spriteName = "shop_inactive_tab";
		// The page count is the item count over two, rounded up: 5 recipes give 3 page markers and
		// 0 give none.
		for (int i=0; i<Mathf.Ceil((iRec / 2f)); i++) {
			GameObject go = GameObject.Instantiate (pref_page);
			go.transform.parent = pagesGrid;
			go.GetComponent<shopPageHelper>().Init(i);  
            pagesG.repositionNow = true;
		}
        
        OpenSpells(0);
		inset = ShopInset.RECIPE;
	}

	public void OpenDonateTab()
	{
		ClearPages ();
		CloseAllTab();
		recipeSpriteBtn.spriteName = "shop_inactive_tab";
		resourceSpriteBtn.spriteName = "shop_inactive_tab";
		donateSpriteBtn.spriteName = "shop_active_tab";
		for (int i=0; i<Mathf.Ceil((iDnt / 2f)); i++) {
			GameObject go = GameObject.Instantiate (pref_page);
			go.transform.parent = pagesGrid;
			go.GetComponent<shopPageHelper>().Init(i);  
            pagesG.repositionNow = true;
		}
		OpenDonate(0);
		inset = ShopInset.DONATE;
	}

    public void OpenPage(int page)
    {
        if (inset == ShopInset.RECIPE)
        {
            OpenSpells(page);
        }
        else if (inset == ShopInset.RESOURCE)
        {
            OpenResources(page);
        }
		else if (inset == ShopInset.DONATE)
		{
			OpenDonate(page);
		}
    }
	public void OpenDonate(int page)
	{
		// Ignores pages outside the filled range and calls made before loading, so a swipe past
		// either end leaves the current page showing. With 3 donate items, page 1 shows slot 2 and
		// skips slot 3, since 3 is not below iDnt.
		if (isLoaded && (page * 2)>=0  && (page * 2) < iDnt) {
			CloseAllTab();
			if (dnt [page * 2] != null) {
				dnt [page * 2].SetActive (true);
				
			}
			if (page * 2 + 1 < iDnt && dnt [page * 2 + 1] != null) {
				dnt [page * 2 + 1].SetActive (true);
				
			}
			curPage = page;
		}
	}
    public void OpenSpells(int page)
    {
        if (isLoaded && (page * 2)>=0  && (page * 2) < iRec) {
            CloseAllTab();
            if (rec [page * 2] != null) {
                rec [page * 2].SetActive (true);
                
            }
            if (page * 2 + 1 < iRec && rec[page * 2 + 1]!= null) {
                rec [page * 2 + 1].SetActive (true);

            }
            curPage = page;
        }
    }

    public void OpenResourceTab()
    {
        CloseAllTab ();
		ClearPages ();
		for (int i=0; i<Mathf.Ceil((iRes / 2f)); i++) {
			GameObject go = GameObject.Instantiate(pref_page);
			go.transform.parent = pagesGrid;
			go.GetComponent<shopPageHelper>().Init(i);  
            pagesG.repositionNow = true;
        }
        OpenResources(0);
		recipeSpriteBtn.spriteName = "shop_inactive_tab";
		resourceSpriteBtn.spriteName = "shop_active_tab";
		donateSpriteBtn.spriteName = "shop_inactive_tab";
		inset = ShopInset.RESOURCE;

	}




    public void OpenResources(int page)
    {
        if (isLoaded && (page * 2)>=0  && (page * 2) < iRes) {
            CloseAllTab();
            if (res [page * 2] != null) {
                res [page * 2].SetActive (true);
                
            }
            if (page * 2 + 1 < iRes && res[page * 2 + 1]!= null) {
                res [page * 2 + 1].SetActive (true);
            }
            curPage = page;
        }
    }


	/// <summary>
	/// Removes the previous tab's page markers before a new tab creates its own.
	/// </summary>
	void ClearPages(){
		shopPageHelper[] pages = pagesGrid.GetComponentsInChildren<shopPageHelper> ();
		foreach(shopPageHelper spH in pages){
            if (spH != null)
            {
                Destroy(spH.gameObject);
            }
        }

	}

    bool swipe;

	/// <summary>
	/// A swipe starts only when the press lands while the hovered object is UICamera.fallThrough,
	/// and it ends on release. Start x greater than end x moves to the next page, the reverse moves
	/// to the previous page, and equal x does nothing.
	/// </summary>
	void Update(){
        int newPage = curPage;
		if (staticManager.gui.state == UIState.shop) {

			if (Input.GetMouseButtonDown (0) && UICamera.hoveredObject == UICamera.fallThrough) {
				startPos = Input.mousePosition;
				swipe = true;
			}

			if (Input.GetMouseButtonUp (0) && swipe) {
				endPos = Input.mousePosition;

				if (startPos.x - endPos.x > 0)
					newPage++;
				else if (startPos.x - endPos.x<0)
					newPage--;
                swipe = false;
                if (curPage != newPage)
                    OpenPage(newPage);
			}
		}
	}






	/// <summary>
	/// Hides every item in all three tabs, so showing a page always starts from an empty panel.
	/// </summary>
	void CloseAllTab()
	{
		foreach (GameObject tem in rec) {
			if (tem != null)
			{
				tem.SetActive (false);
			}

		}
		foreach (GameObject tem in res) {
			if (tem != null)
			{
				tem.SetActive (false);
			}
			
		}
		foreach (GameObject tem in dnt) {
			if (tem != null)
			{
				tem.SetActive (false);
			}
			
		}
	}
	private int oldPage = 0;

	
}
