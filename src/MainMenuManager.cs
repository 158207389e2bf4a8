/*
 * Runs the main menu as a state machine keyed on staticManager.gui.state. Other code switches
 * screens by assigning that state. Each frame Update fills the resource-upgrade popup for the
 * selected openResUIType, refreshes the upgrade countdowns while in the mage room, and watches the
 * server connection, which can force the loading or login state. It then calls changeGui whenever
 * the state differs from oldState. changeGui toggles the panels for the new state and records it,
 * so each state change is applied once. Awake publishes the instance as inst and subscribes to
 * player updates, and OnDestroy removes that subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
    public GameObject mainCamera;
    public GameObject loginSys;
    public GameObject regaSys;
    public GameObject battleEnterUI;
    public GameObject loadingSprite;
    public GameObject backBtn;
    public GameObject[] topPanel;
    public GameObject CreateCharWindow;
    public GameObject Whatsnew;
    public GameObject OptionWindow;
    public GameObject OptionBtn;
    public Transform playerSpawner;
    public GameObject playerGo;
    public UILabel[] coins;
    public GameObject gradePopup;
    public UILabel gradeui_title;
    public UISprite gradeui_bigResIcon;
    public UILabel[] gradeui_nameParamsText;
    public UISprite[] gradeui_curResIcons;
    public UILabel[] gradeui_valueText;
    public UILabel gradeui_time;
    public GameObject grdBtn;
    public GameObject gradeHUDgo;
    public UILabel[] gradeHud_test;

    private bool bookIsOpen;
    /// <summary>
    /// The last state applied by changeGui. It starts at the enum's default value, so if gui.state
    /// already holds that value on the first frame, changeGui does not run until the state changes.
    /// </summary>
    private UIState oldState;
    /// <summary>
    /// Seconds spent in the connecting state. It is reset when a room has been joined or the
    /// connection is idle, and after 10 seconds it triggers the connection error.
    /// </summary>
    private float connectingTime;
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance is the one other code reaches.
    /// </summary>
    public static MainMenuManager inst;
    public SpellUpgradeHelper spellUpgradeHelper;
    public SpeedUpWindow speedUpWindow;
    public MoreResWindow moreResWindow;
    public BookAnimatorManager bookAnim;
    public GameObject MainDeckBtnPref;
    public GameObject MainGradeBtnPref;
    public GameObject SpellDeckPref;

    //Inventory
    public GameObject InventoryGo;
    public BagComponent InventoryComp;
    
    public GameObject GMTool;
    public GameObject ShopWindow;
    public GameObject NotifWindow;

    public GameObject BuySlotsPopUp;
    public UILabel buySlotLabel;

    public GameObject pveLogic;
    public GameObject pvpLogic;
    public GameObject shopGo;
    public GameObject leaderboardGo;

    public spellBookManager book;

    public GameObject inGameRega;
    public GameObject inGameBtn;

    public PveDialog pveDialog;

    public GameObject[] tutorial_helpers;
    public NotDeckWindow notDeckWin;

    public window shopSuccess;

    /// <summary>
    /// Item id remembered by OpenBuySlotsPopUp and sent by TryBuyNewSlots when the player confirms.
    /// </summary>
    private int itemIdToNewSlots;

	/// <summary>
	/// Set true when an avatar load begins. While it is true, LoadPlayerGo skips creating a new
	/// avatar.
	/// </summary>
	public bool isloadPlayer;
	
    /// <summary>
    /// Starts at 4 so the upgrade HUD appears as soon as the mage room first opens. Leaving the
    /// room resets it to 0, so after returning the HUD waits until 0.3 seconds have been
    /// accumulated.
    /// </summary>
    private float mainRoomTimer = 4;
	
    private void Awake()
    {
        // Falls back to the scene's main camera when none is assigned in the inspector.
        if (mainCamera == null)
            mainCamera = Camera.main.gameObject;
        inst = this;
        staticManager.gui.scale = uiScale.phone;
        // The phone scale shrinks the back button to 0.8 and the top panels to 0.7. The other
        // scale uses 0.6 for both.
        if (staticManager.gui.scale == uiScale.phone)
        {
            backBtn.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            foreach (GameObject g in topPanel)
            {
                g.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            }
        }
        else
        {
            backBtn.transform.localScale = new Vector3(0.6f, 0.6f, 1);
            foreach (GameObject g in topPanel)
            {
                g.transform.localScale = new Vector3(0.6f, 0.6f, 1);
            }
        }

        // GetInt defaults to 0, so the what's-new window appears only once the start flag has been
        // saved as 1 and the stored version string differs from the client version.
        if (!PlayerPrefs.GetString("version").Equals(staticManager.clientVersion) && PlayerPrefs.GetInt("start", 0)==1)
        {
            Whatsnew.SetActive(true);
        }

        // Paired with the Del call in OnDestroy so the destroyed menu is not called by later
        // player updates.
        EventAggregator.UpdatePlayer.Subscribe(UpdatePlayer);
        UpdateCoins();
        pveDialog.Init();
    }

    void Start()
    {
        // A positive newLvl shows the level-up window once. Setting it to -1 keeps it from
        // reappearing the next time the menu loads.
        if (staticManager.newLvl>0)
        {
            GameObject o = Instantiate(ResourceManager.Load("LvlWindow")) as GameObject;
            o.GetComponent<LvlWindow>().Init(staticManager.newLvl);
            staticManager.newLvl = -1;
        }
        

    }

    private void OnDestroy()
    {
        EventAggregator.UpdatePlayer.Del(UpdatePlayer);
    }

    /// <summary>
    /// Clears the shortlist on every player update, then rebuilds only the spellbook view that the
    /// current state is showing. Any other state gets only the clearing.
    /// </summary>
    void UpdatePlayer(int id)
    {
        staticManager.ClearShortlist();
        if (staticManager.gui.state == UIState.spellbook_decks_attack_in)
            spellBookManager.inst.UpdateSpellDeck(id);
        else if(staticManager.gui.state == UIState.spellbook_decks_attack)
            spellBookManager.inst.UpdateDeck(id);
        else if(staticManager.gui.state == UIState.spellbook_decks_grade)
            spellBookManager.inst.OpenSpellsGrade();
    }
	

    void Update()
    {

        // The popup labels and the HUD are written only after the player data has loaded, because
        // they read gui fields filled by that data.
        if (staticManager.gui.isLoadedData)
        {
            // Types 1 to 3 are the fire, frost and arcane storages and types 4 to 6 are the
            // matching sources. Any other type leaves the popup's icons and values as they were.
            if (staticManager.gui.openResUIType == 1)
            {
                gradeui_title.text = string.Format(Localizations.Text("fireProvisionTitle"), staticManager.gui.fire_storage_lvl);
                gradeui_bigResIcon.spriteName = "Bulb_red";
                gradeui_curResIcons[0].spriteName = "FireSchool_icon";
                gradeui_curResIcons[1].spriteName = "FireSchool_icon";
                // The third icon shows which resource pays for the next level. It is chosen by
                // getResourceIconName from the next level's prices.
                gradeui_curResIcons[2].spriteName = getResourceIconName(staticManager.gui.fire_storage_price_next);

                // Bracketed hex prefixes such as [F1E2A5] are label colour codes, so the increase
                // in the next line is drawn in green.
                gradeui_valueText[0].text = "[F1E2A5]" + staticManager.gui.player_Res_Fire + "";
                // Shows the current capacity plus the gain from upgrading: a current value of 100
                // and a next value of 150 read "100 + 50".
                gradeui_valueText[1].text = "[F1E2A5]" + staticManager.gui.fire_storage_price_cur.value + " + [1FAF14]" + (staticManager.gui.fire_storage_price_next.value - staticManager.gui.fire_storage_price_cur.value) + "";
                // The cost is the sum of all three price fields of the current level's record,
                // whichever resource it uses.
                gradeui_valueText[2].text = "" + (staticManager.gui.fire_storage_price_cur.price_arcane + staticManager.gui.fire_storage_price_cur.price_fire + staticManager.gui.fire_storage_price_cur.price_frost) + "";

                // A craft time of zero or less leaves the time label blank.
                gradeui_time.text = staticManager.gui.fire_storage_price_cur.craftTime > 0 ? staticManager.GetReadableTime(staticManager.gui.fire_storage_price_cur.craftTime) : "";

                // A negative level on the next-level record means there is no further upgrade, so
                // the upgrade button is hidden.
                if (staticManager.gui.fire_storage_price_next.lvl < 0)
                {
                    grdBtn.SetActive(false);
                }
                else
                {
                    grdBtn.SetActive(true);
                }
            }
            else if (staticManager.gui.openResUIType == 2)
            {
                gradeui_title.text = string.Format(Localizations.Text("iceProvisionTitle"), staticManager.gui.frost_storage_lvl);
                gradeui_bigResIcon.spriteName = "Bulb_blue";
                gradeui_curResIcons[0].spriteName = "IceSchool_icon";
                gradeui_curResIcons[1].spriteName = "IceSchool_icon";
                gradeui_curResIcons[2].spriteName = getResourceIconName(staticManager.gui.frost_storage_price_next);

                gradeui_valueText[0].text = "[F1E2A5]" + staticManager.gui.player_Res_Frost + "";
                gradeui_valueText[1].text = "[F1E2A5]" + staticManager.gui.frost_storage_price_cur.value + " + [1FAF14]" + (staticManager.gui.frost_storage_price_next.value - staticManager.gui.frost_storage_price_cur.value) + "";
                gradeui_valueText[2].text = "" + (staticManager.gui.frost_storage_price_cur.price_arcane + staticManager.gui.frost_storage_price_cur.price_fire + staticManager.gui.frost_storage_price_cur.price_frost) + "";

                gradeui_time.text = staticManager.gui.frost_storage_price_cur.craftTime > 0 ? staticManager.GetReadableTime(staticManager.gui.frost_storage_price_cur.craftTime) : "";

                if (staticManager.gui.frost_storage_price_next.lvl < 0)
                {
                    grdBtn.SetActive(false);
                }
                else
                {
                    grdBtn.SetActive(true);
                }
            }
            else if (staticManager.gui.openResUIType == 3)
            {
                gradeui_title.text = string.Format(Localizations.Text("arcaneProvisionTitle"), staticManager.gui.arcane_storage_lvl);
                gradeui_bigResIcon.spriteName = "Bulb_purple";
                gradeui_curResIcons[0].spriteName = "ArcaneSchool_icon";
                gradeui_curResIcons[1].spriteName = "ArcaneSchool_icon";
                gradeui_curResIcons[2].spriteName = getResourceIconName(staticManager.gui.arcane_storage_price_next);

                gradeui_valueText[0].text = "[F1E2A5]" + staticManager.gui.player_Res_Arcane + "";
                gradeui_valueText[1].text = "[F1E2A5]" + staticManager.gui.arcane_storage_price_cur.value + " + [1FAF14]" + (int)(staticManager.gui.arcane_storage_price_next.value - staticManager.gui.arcane_storage_price_cur.value) + "";
                gradeui_valueText[2].text = "" + (staticManager.gui.arcane_storage_price_cur.price_arcane + staticManager.gui.arcane_storage_price_cur.price_fire + staticManager.gui.arcane_storage_price_cur.price_frost) + "";

                gradeui_time.text = staticManager.gui.arcane_storage_price_cur.craftTime > 0 ? staticManager.GetReadableTime(staticManager.gui.arcane_storage_price_cur.craftTime) : "";

                if (staticManager.gui.arcane_storage_price_next.lvl < 0)
                {
                    grdBtn.SetActive(false);
                }
                else
                {
                    grdBtn.SetActive(true);
                }
            }
            else if (staticManager.gui.openResUIType == 4)
            {
                gradeui_title.text = string.Format(Localizations.Text("fireSupplyTitle"), staticManager.gui.fire_source_lvl);
                // Sources have no large bulb icon, so the sprite name is cleared.
                gradeui_bigResIcon.spriteName = "";
                gradeui_curResIcons[0].spriteName = "FireSchool_icon";
                gradeui_curResIcons[1].spriteName = "FireSchool_icon";
                gradeui_curResIcons[2].spriteName = getResourceIconName(staticManager.gui.fire_source_price_next);

                // The source value is multiplied by 60 and truncated for the per-minute label:
                // 0.25 becomes 15 per minute, and a gain from 0.25 to 0.3 shows "+ 3".
                gradeui_valueText[0].text = "[F1E2A5]" + (int)(staticManager.gui.fire_source_price_cur.value * 60) + "" + Localizations.Text("perMin");
                gradeui_valueText[1].text = "[F1E2A5]" + (int)(staticManager.gui.fire_source_price_cur.value * 60) + " + [1FAF14]" + (int)((staticManager.gui.fire_source_price_next.value - staticManager.gui.fire_source_price_cur.value) * 60) + "[F1E2A5]" + Localizations.Text("perMin");
                gradeui_valueText[2].text = "" + (staticManager.gui.fire_source_price_cur.price_arcane + staticManager.gui.fire_source_price_cur.price_fire + staticManager.gui.fire_source_price_cur.price_frost) + "";

                gradeui_time.text = staticManager.gui.fire_source_price_cur.craftTime > 0 ? staticManager.GetReadableTime(staticManager.gui.fire_source_price_cur.craftTime) : "";

                if (staticManager.gui.fire_source_price_next.lvl < 0)
                {
                    grdBtn.SetActive(false);
                }
                else
                {
                    grdBtn.SetActive(true);
                }
            }
            else if (staticManager.gui.openResUIType == 5)
            {
                gradeui_title.text = string.Format(Localizations.Text("iceSupplyTitle"), staticManager.gui.frost_source_lvl);
                gradeui_bigResIcon.spriteName = "";
                gradeui_curResIcons[0].spriteName = "IceSchool_icon";
                gradeui_curResIcons[1].spriteName = "IceSchool_icon";
                gradeui_curResIcons[2].spriteName = getResourceIconName(staticManager.gui.frost_source_price_next);

                gradeui_valueText[0].text = "[F1E2A5]" + (int)(staticManager.gui.frost_source_price_cur.value * 60) + "" + Localizations.Text("perMin");
                gradeui_valueText[1].text = "[F1E2A5]" + (int)(staticManager.gui.frost_source_price_cur.value * 60) + " + [1FAF14]" + (int)((staticManager.gui.frost_source_price_next.value - staticManager.gui.frost_source_price_cur.value) * 60) + "[F1E2A5]" + Localizations.Text("perMin");
                gradeui_valueText[2].text = "" + (staticManager.gui.frost_source_price_cur.price_arcane + staticManager.gui.frost_source_price_cur.price_fire + staticManager.gui.frost_source_price_cur.price_frost) + "";

                gradeui_time.text = staticManager.gui.frost_source_price_cur.craftTime > 0 ? staticManager.GetReadableTime(staticManager.gui.frost_source_price_cur.craftTime) : "";

                if (staticManager.gui.frost_source_price_next.lvl < 0)
                {
                    grdBtn.SetActive(false);
                }
                else
                {
                    grdBtn.SetActive(true);
                }
            }
            else if (staticManager.gui.openResUIType == 6)
            {
                gradeui_title.text = string.Format(Localizations.Text("arcaneSupplyTitle"), staticManager.gui.arcane_source_lvl);
                gradeui_bigResIcon.spriteName = "";
                gradeui_curResIcons[0].spriteName = "ArcaneSchool_icon";
                gradeui_curResIcons[1].spriteName = "ArcaneSchool_icon";
                gradeui_curResIcons[2].spriteName = getResourceIconName(staticManager.gui.arcane_source_price_next);

                gradeui_valueText[0].text = "[F1E2A5]" + (int)(staticManager.gui.arcane_source_price_cur.value * 60) + "" + Localizations.Text("perMin");
                gradeui_valueText[1].text = "[F1E2A5]" + (int)(staticManager.gui.arcane_source_price_cur.value * 60) + " + [1FAF14]" + ((int)((staticManager.gui.arcane_source_price_next.value - staticManager.gui.arcane_source_price_cur.value) * 60)) + "[F1E2A5]" + Localizations.Text("perMin");
                gradeui_valueText[2].text = "" + (staticManager.gui.arcane_source_price_cur.price_arcane + staticManager.gui.arcane_source_price_cur.price_fire + staticManager.gui.arcane_source_price_cur.price_frost) + "";

                gradeui_time.text = staticManager.gui.arcane_source_price_cur.craftTime > 0 ? staticManager.GetReadableTime(staticManager.gui.arcane_source_price_cur.craftTime) : "";

                if (staticManager.gui.arcane_source_price_next.lvl < 0)
                {
                    grdBtn.SetActive(false);
                }
                else
                {
                    grdBtn.SetActive(true);
                }
            }

            // Types above 3 use the supply captions and all lower values use the provision
            // captions, including types with no branch above.
            if (staticManager.gui.openResUIType > 3)
            {
                gradeui_nameParamsText[0].text = Localizations.Text("currentSupply");
                gradeui_nameParamsText[1].text = Localizations.Text("newSupply");
            }
            else
            {
                gradeui_nameParamsText[0].text = Localizations.Text("currentProvision");
                gradeui_nameParamsText[1].text = Localizations.Text("maxProvision");
            }
            gradeui_nameParamsText[2].text = Localizations.Text("upgradeCost");

            // The HUD is shown in the mage room only once mainRoomTimer reaches 0.3. Until then
            // the timer accumulates frame time, and any other state resets it and hides the HUD.
            if (staticManager.gui.state == UIState.mageroom && mainRoomTimer >= 0.3f)
            {
                gradeHUDgo.SetActive(true);
                // While an upgrade's end time is later than the current Unix time, the label shows
                // the remaining difference formatted by GetReadableTime. Otherwise the label is
                // blank.
                if (staticManager.gui.fire_storage_upd_time > staticManager.GetUnixTime())
                {
                    gradeHud_test[0].text = Localizations.Text("upgrading") + staticManager.GetReadableTime(staticManager.gui.fire_storage_upd_time - staticManager.GetUnixTime());

                }
                else
                {
                    gradeHud_test[0].text = "";
                    // Tutorial step 28 advances once a fire storage upgrade has been started (end
                    // time above 0) and its end time has passed.
                    if (TutorialManager.tutorialMode && TutorialManager.curStep == 28 && staticManager.gui.fire_storage_upd_time > 0)
                        EventManager.NextTutorialStep(29);
                }
                if (staticManager.gui.frost_storage_upd_time > staticManager.GetUnixTime())
                {
                    gradeHud_test[1].text = Localizations.Text("upgrading") + staticManager.GetReadableTime(staticManager.gui.frost_storage_upd_time - staticManager.GetUnixTime());

                }
                else
                {
                    gradeHud_test[1].text = "";
                }
                if (staticManager.gui.arcane_storage_upd_time > staticManager.GetUnixTime())
                {
                    gradeHud_test[2].text = Localizations.Text("upgrading") + staticManager.GetReadableTime(staticManager.gui.arcane_storage_upd_time - staticManager.GetUnixTime());

                }
                else
                {
                    gradeHud_test[2].text = "";
                }

                if (staticManager.gui.fire_source_upd_time > staticManager.GetUnixTime())
                {
                    gradeHud_test[3].text = Localizations.Text("upgrading") + staticManager.GetReadableTime(staticManager.gui.fire_source_upd_time - staticManager.GetUnixTime());

                }
                else
                {
                    gradeHud_test[3].text = "";
                }

                if (staticManager.gui.frost_source_upd_time > staticManager.GetUnixTime())
                {
                    gradeHud_test[4].text = Localizations.Text("upgrading") + staticManager.GetReadableTime(staticManager.gui.frost_source_upd_time - staticManager.GetUnixTime());

                }
                else
                {
                    gradeHud_test[4].text = "";
                }

                if (staticManager.gui.arcane_source_upd_time > staticManager.GetUnixTime())
                {
                    gradeHud_test[5].text = Localizations.Text("upgrading") + staticManager.GetReadableTime(staticManager.gui.arcane_source_upd_time - staticManager.GetUnixTime());

                }
                else
                {
                    gradeHud_test[5].text = "";
                }

            }
            else if (staticManager.gui.state == UIState.mageroom)
            {
                mainRoomTimer += Time.deltaTime;
            }
            else
            {
                mainRoomTimer = 0;
                gradeHUDgo.SetActive(false);
            }
        }


        // Connection watch, which runs whether or not data has loaded. A joined room resets the
        // timer. While connecting, the state is forced to loading every frame, and after 10
        // seconds error -1 is raised and the state returns to login. With no connection and no
        // attempt under way, the state is forced to login.
        if (ServerListner.srv != null)
            if (ServerListner.srv.IsConnected)
            {
                if (ServerListner.srv.LastJoinedRoom != null)
                {
                    connectingTime = 0;
                    if (ServerListner.srv.LastJoinedRoom.Name == "MageRoom")
                    {
                    }
                }

            }
            else if (ServerListner.srv.IsConnecting)
            {

                connectingTime += Time.deltaTime;
                // Although this state is assigned every frame, changeGui runs only on the first
                // such frame because oldState then matches.
                staticManager.gui.state = UIState.loading;
                StartLoader.SetValue(0);
                loginSys.SetActive(false);
                bookAnim.CloseBook();
                if (connectingTime > 10)
                {
                    ErrorEvent.Code(-1);
                    staticManager.gui.state = UIState.login;
                    connectingTime = 0;
                }
            }
            else
            {
                connectingTime = 0;
                staticManager.gui.state = UIState.login;
            }
        // The loading sprite is visible only in the loading state. changeGui then applies the
        // other panels and updates oldState.
        if (staticManager.gui.state != oldState)
        {
            loadingSprite.SetActive(staticManager.gui.state == UIState.loading);
            changeGui();

        }


    }

    /// <summary>
    /// Each branch sets up the panels for one state. States without a branch, such as loading, only
    /// update the in-game registration button and oldState.
    /// </summary>
    void changeGui()
    {
        if (staticManager.gui.state == UIState.login)
        {
            loginSys.SetActive(true);
            loadingSprite.SetActive(false);
            backBtn.SetActive(false);
            regaSys.SetActive(false);
            bookAnim.CloseBook();
            bookIsOpen = false;
            foreach (GameObject g in topPanel)
            {
                g.SetActive(false);
            }
            OptionWindow.SetActive(false);
            OptionBtn.SetActive(false);
            mainCamera.SetActive(false);
            pveLogic.SetActive(false);
            pvpLogic.SetActive(false);

            // The avatar is destroyed on the way back to login so that the next mage-room entry
            // loads it again.
            if (playerGo != null)
            {
                Destroy(playerGo);
            }
            book.CloseBook();
            shopGo.SetActive(false);
            battleEnterUI.SetActive(false);
            InventoryGo.SetActive(false);
            leaderboardGo.SetActive(false);

            inGameRega.SetActive(false);

            foreach (GameObject g in tutorial_helpers)
            {
                g.SetActive(false);
            }
        }
        else if (staticManager.gui.state == UIState.register)
        {
            loginSys.SetActive(false);
            bookAnim.CloseBook();
            foreach (GameObject g in topPanel)
            {
                g.SetActive(false);
            }
            OptionWindow.SetActive(false);
            OptionBtn.SetActive(false);
            pveLogic.SetActive(false);
            pvpLogic.SetActive(false);
            book.CloseBook();
            shopGo.SetActive(false);
            battleEnterUI.SetActive(false);
            InventoryGo.SetActive(false);
            leaderboardGo.SetActive(false);
            inGameRega.SetActive(false);
            Debug.Log("RegaHelper.inst " + (RegaHelper.inst == null));
            // Entering the register state starts guest registration right away; RegaHelper.inst
            // must already exist.
            RegaHelper.inst.LoginGuestReg();
        }
        else if (staticManager.gui.state == UIState.createChar)
        {
            loginSys.SetActive(false);
            backBtn.SetActive(false);
            regaSys.SetActive(false);
            bookAnim.CloseBook();
            foreach (GameObject g in topPanel)
            {
                g.SetActive(false);
            }
            CreateCharWindow.SetActive(true);
            mainCamera.SetActive(true);
            inGameRega.SetActive(false);
        }
        else if (staticManager.gui.state == UIState.mageroom)
        {
            CreateCharWindow.SetActive(false);
            loginSys.SetActive(false);
            backBtn.SetActive(false);
            regaSys.SetActive(false);
            bookAnim.CloseBook();
            bookIsOpen = false;
            foreach (GameObject g in topPanel)
            {
                g.SetActive(true);
            }
            gradePopup.SetActive(false);
            OptionWindow.SetActive(false);
            // The options button stays hidden while the tutorial runs.
            if (TutorialManager.tutorialMode)
            {
                OptionBtn.SetActive(false);
            }
            else
            {
                OptionBtn.SetActive(true);
            }
            // LoadPlayerGo creates the avatar only when none exists, so returning to the room
            // keeps the current one.
            if (playerGo == null)
            {
                StartCoroutine(LoadPlayerGo());
            }
            mainCamera.SetActive(true);
            InventoryGo.SetActive(false);
            NotifWindow.SetActive(false);
            battleEnterUI.SetActive(false);
            pveLogic.SetActive(false);
            pvpLogic.SetActive(false);
            book.CloseBook();
            shopGo.SetActive(false);
            battleEnterUI.SetActive(false);
            InventoryGo.SetActive(false);
            leaderboardGo.SetActive(false);
            inGameRega.SetActive(false);
            NewRecieptWindow.inst.CheckIt();
            // Reaching the mage room during tutorial step 16 runs that step again with the stored
            // tutorial text.
            if (TutorialManager.tutorialMode && TutorialManager.curStep == 16)
            {
                TutorialManager.Step(16,TutorialManager.txt);
            }
        }
        else if (staticManager.gui.state == UIState.option)
        {
            OptionWindow.SetActive(true);
            OptionBtn.SetActive(false);
            backBtn.SetActive(true);
            LocalNotification.Test();

        }
        else if (staticManager.gui.state == UIState.mageroom_battleUI)
        {
            battleEnterUI.SetActive(true);
            OptionBtn.SetActive(false);
            backBtn.SetActive(true);
            foreach (GameObject g in topPanel)
            {
                g.SetActive(false);
            }
            pveLogic.SetActive(false);
            pvpLogic.SetActive(false);
        }
        else if (staticManager.gui.state == UIState.spellbook_main)
        {
            OptionBtn.SetActive(false);
            InventoryGo.SetActive(false);
            bookAnim.OpenBook();
            book.OpenBook();
            OffNoneBookUI();
            // Shop data is requested on opening the spellbook if it has not been received yet.
            if (ShopManager.inst.BD == null)
                EventManager.ShopBD();
        }
        else if (staticManager.gui.state == UIState.spellbook_decks_attack)
        {

        }
        else if (staticManager.gui.state == UIState.spellbook_decks_attack_in)
        {
            loginSys.SetActive(false);
            backBtn.SetActive(true);
            regaSys.SetActive(false);
            foreach (GameObject g in topPanel)
            {
                g.SetActive(true);
            }
        }
        else if (staticManager.gui.state == UIState.spellbook_decks_grade)
        {

        }
        else if (staticManager.gui.state == UIState.resource_grade)
        {
            CreateCharWindow.SetActive(false);
            loginSys.SetActive(false);
            backBtn.SetActive(false);
            regaSys.SetActive(false);
            bookAnim.CloseBook();
            bookIsOpen = false;
            foreach (GameObject g in topPanel)
            {
                g.SetActive(true);
            }
            gradePopup.SetActive(true);
        }
        else if (staticManager.gui.state == UIState.inventory)
        {
            InventoryGo.SetActive(true);
            OptionBtn.SetActive(false);
            backBtn.SetActive(true);
            bookAnim.OpenInventory();
        }
        else if (staticManager.gui.state == UIState.notification)
        {
            OptionBtn.SetActive(false);
            backBtn.SetActive(true);
            NotifWindow.SetActive(true);
        }
        else if (staticManager.gui.state == UIState.shop)
        {
            OptionBtn.SetActive(false);
            backBtn.SetActive(true);
            shopGo.GetComponent<ShopManager>().Open();
        }
        else if (staticManager.gui.state == UIState.leaderboard)
        {

            OptionBtn.SetActive(false);
            backBtn.SetActive(true);
            leaderboardGo.GetComponent<LeaderBoard>().Open();

        }
        else if (staticManager.gui.state == UIState.mageroom_battleUI_pvp)
        {
            OptionBtn.SetActive(false);
            backBtn.SetActive(true);
            pvpLogic.GetComponent<PvPChoose>().Open();
        }
        else if (staticManager.gui.state == UIState.ingamerega)
        {
            OptionBtn.SetActive(false);
            backBtn.SetActive(true);
            inGameRega.SetActive(true);
        }
        // The in-game registration button is shown while RegaHelper._lvl is zero or below and
        // hidden otherwise.
        if (RegaHelper._lvl <= 0)
        {
            inGameBtn.SetActive(true);
        }
        else
        {
            inGameBtn.SetActive(false);
        }

        // Recording the applied state stops Update from calling changeGui again until the state
        // changes.
        oldState = staticManager.gui.state;

    }

    /// <summary>
    /// Hides the login and registration panels and shows the back button and top panels over the
    /// open book. It is used by the spellbook_main state.
    /// </summary>
    public void OffNoneBookUI()
    {
        loginSys.SetActive(false);
        backBtn.SetActive(true);
        regaSys.SetActive(false);
        foreach (GameObject g in topPanel)
        {
            g.SetActive(true);
        }
    }

    public void OpenBuySlotsPopUp(int _itemId)
    {
        itemIdToNewSlots = _itemId;
        // The shown price is (slotMax + 3) times baseSlotPrice: with slotMax 5 and a base price of
        // 10, the label shows 80.
        buySlotLabel.text = Localizations.Text("unlockSlot") + ((staticManager.mage.slotMax + 3) * staticManager.baseSlotPrice);
        BuySlotsPopUp.SetActive(true);
    }

    #region InputEvents
    public void ClotheBuySlotsPopUp()
    {
        BuySlotsPopUp.SetActive(false);
    }

    /// <summary>
    /// Sends the item id saved by OpenBuySlotsPopUp. The popup stays open until ClotheBuySlotsPopUp
    /// is called.
    /// </summary>
    public void TryBuyNewSlots()
    {
        EventManager.TryBuySlot(itemIdToNewSlots);
    }

    public void changeSpellDeck(SpellDeck deck, int id=0)
    {
    }


    public void AllSpellToGradeWindow()
    {
    }
    #endregion
    public void OpenInGameRegWindow()
    {
        // Only sets the state. Update notices the change and calls changeGui to show the window.
        staticManager.gui.state = UIState.ingamerega;
    }

    /// <summary>
    /// The coins array needs four labels, in the order arcane, fire, frost and hard currency.
    /// </summary>
    public void UpdateCoins()
    {
        coins[0].text = staticManager.gui.player_Res_Arcane + "";
        coins[1].text = staticManager.gui.player_Res_Fire + "";
        coins[2].text = staticManager.gui.player_Res_Frost + "";
        coins[3].text = staticManager.gui.player_Res_Hard + "";
    }

    /// <summary>
    /// Creates the mage-room avatar for the player's gender at the spawner. It needs a gender of
    /// zero or more and isloadPlayer unset; otherwise it only yields once.
    /// </summary>
    private IEnumerator LoadPlayerGo()
    {
        if (playerGo != null)
        {
            Destroy(playerGo);
        }
		
        Debug.Log("LoadPlayerGo");
		
        if (staticManager.player.gender >= 0 && !isloadPlayer) {

            isloadPlayer = true;
			
            var loadRequest = Resources.LoadAsync(staticManager.player.gender == (int)Gender.male ? "male1" : "female1");
			loadRequest.priority = 0;
            // Yields once before the avatar is instantiated with ResourceManager.Load.
            yield return playerGo;

            playerGo = Instantiate(ResourceManager.Load(staticManager.player.gender == (int)Gender.male ? "male1" : "female1"), playerSpawner.position, playerSpawner.rotation) as GameObject;
            // Marks the menu avatar as a civilian one.
            playerGo.GetComponent<MageAvatar>().civilian = true;
			
        } else {
            yield return null;
		}
    }

    /// <summary>
    /// Returns the icon of the first resource with a positive price, checked in the order arcane,
    /// fire, frost. Fire 20 and frost 5 give the fire icon, and all-zero prices give an empty name.
    /// </summary>
    string getResourceIconName(ResourcePrices rp)
    {
        if (rp.price_arcane > 0)
        {
            return "ArcaneSchool_icon";
        }
        else if (rp.price_fire > 0)
        {
            return "FireSchool_icon";
        }
        else if (rp.price_frost > 0)
        {
            return "IceSchool_icon";
        }
        
        
        return "";
    }
}
