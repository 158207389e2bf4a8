/*
 * Drives the main-menu scene: the login and registration form checks, clicks on objects in the 3D
 * mage room, and the buttons that switch screens. Most actions work by writing
 * staticManager.gui.state, a shared UI state that other components react to. Each frame, Update
 * rechecks the registration fields while that form is open, then turns a left-mouse release into a
 * raycast and routes the hit by object name. Resource clicks store a kind code in openResUIType,
 * which ClickResGrade later turns into a server request. The collect effects are guarded by
 * per-school cooldown flags that the RewindAnim coroutine clears again.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using System;

public class MainMenuGUILogic : MonoBehaviour {

	public UIInput login; 
	public UIInput pass;
	private bool click;
	public UILabel copyright;
	public static bool tryLogin = false;
    public static bool tryRega = false;

    /// <summary>
    /// Each field below is paired with a flag. Update recomputes the flag every frame while the
    /// state is UIState.register, so a flag can be stale in any other state.
    /// </summary>
    public UIInput rega_email;
    public bool rega_email_bool;
    public UIInput rega_pass;
    public bool rega_pass_bool;
    public UIInput rega_charname;
    public bool rega_name_bool;
    public genderChanger rega_gender;

    /// <summary>
    /// Set in Awake. The last MainMenuGUILogic to wake is the one stored here.
    /// </summary>
    public static MainMenuGUILogic instance;


    public Animation roomAnim;

    public Transform fire_fx_root;
    public Transform fire_fx_move;
    public Transform frost_fx_root;
    public Transform frost_fx_move;
    public Transform arcane_fx_root;
    public Transform arcane_fx_move;

    /// <summary>
    /// Cooldown flags for the collect effects. The click handler sets one right after calling its
    /// PlayFx method, and RewindAnim clears it 2.5 seconds later. While a flag is true, clicks on
    /// that source play nothing.
    /// </summary>
    bool fire_fx_cd = false;
    bool frost_fx_cd = false;
    bool arcane_fx_cd = false;

    /// <summary>
    /// Asks the server to join a battle with rndBot set to false. If there is no connected server,
    /// it does nothing and gives no feedback.
    /// </summary>
    public void BattleButton()
	{

		if (ServerListner.srv != null && ServerListner.srv.IsConnected)
		{
			SFSObject sendObj = new SFSObject();
			sendObj.PutBool ("rndBot", false);
			EventManager.Request ("JoinBattle", sendObj);
			
		}
	}


	/// <summary>
	/// Same request as BattleButton, but with rndBot set to true.
	/// </summary>
	public void BattleButtonRandom()
	{
		
		if (ServerListner.srv != null && ServerListner.srv.IsConnected)
		{
			SFSObject sendObj = new SFSObject();
			sendObj.PutBool ("rndBot", true);
			EventManager.Request ("JoinBattle", sendObj);
			
		}
	}
    void Awake()
    {
        instance = this;
		copyright.text = staticManager.copyright + "\nv." + staticManager.clientVersion;
    }

    void Start()
    {
		// Registration and login setup runs only when the player is not yet logged in. When the
		// scene returns after a login, it is skipped.
		if (ServerListner.isLogined == false)
        RegaHelper.inst.Init();

        
    }

    /// <summary>
    /// Returns false only in UIState.register. Every other state, including none and login, returns
    /// true, so Update's room clicks are refused only while the registration form is up.
    /// </summary>
    bool isLoginWindow()
    {
        if (staticManager.gui.state == UIState.none)
            return true;
        if (staticManager.gui.state == UIState.login)
            return true;
        if (staticManager.gui.state != UIState.register)
            return true;


        return false;
    }
    void Update()
    {
        if (staticManager.gui.state == UIState.register)
        {
            rega_email_bool = IsValidEmail(rega_email.value);

            rega_pass_bool = IsValidPass(rega_pass.value);

            rega_name_bool = IsValidName(rega_charname.value);
        }



        // Room interaction runs on the frame the left mouse button is released.
        if (Input.GetMouseButtonUp(0))
        {
            // A hovered object other than UICamera.fallThrough means the pointer is over an NGUI
            // widget, so the click belongs to the UI and not to the 3D room.
            if (UICamera.hoveredObject != UICamera.fallThrough)
                return;

            if (isLoginWindow() == false)
                return;

            RaycastHit hit;
            Ray ray3D;
            if (Camera.main != null)
                ray3D = Camera.main.ScreenPointToRay(Input.mousePosition);
            else
                return;

            // The ray reaches at most 300 units. The hit is then routed by the exact GameObject
            // name, so renaming a scene object silently turns off its click.
            if (Physics.Raycast(ray3D, out hit, 300))
            {
                if (hit.transform.name == "book")
                {
                    // During the tutorial the book opens only from step 30 on. Reaching step 31
                    // here moves the tutorial to 32.
                    if (TutorialManager.tutorialMode && TutorialManager.curStep < 30)
                        return;

                    if (staticManager.gui.state == UIState.mageroom)
                        ClickJoinBook();

                    if (TutorialManager.curStep == 31)
                        EventManager.NextTutorialStep(32);
                }
                else
                if (hit.transform.name == "playerSpawner")
                {
                    
                    if (TutorialManager.tutorialMode)
                        return;
                    if (staticManager.gui.state == UIState.mageroom)
                        ClickOpenInventory();
                }
                else
                    if (hit.transform.name == "door_frame")
                {
                    if (TutorialManager.tutorialMode)
                        return;

                    if (staticManager.gui.state == UIState.mageroom)
                        staticManager.gui.state = UIState.mageroom_battleUI;
                }
                else
                    if (hit.transform.name == "purple_bulb")
                {
                    if (TutorialManager.tutorialMode)
                        return;

                    // Kind 3 is the arcane storage. If its upgrade time is already in the past,
                    // the upgrade window opens. Otherwise an upgrade is still running, and the
                    // speed-up window gets the end time and level. For example, upd_time 1000 at
                    // time 999 opens the speed-up window.
                    if (staticManager.gui.state == UIState.mageroom)
                    {
                        staticManager.gui.openResUIType = 3;
                        if (staticManager.gui.arcane_storage_upd_time < staticManager.GetUnixTime())
                        {
                            staticManager.gui.state = UIState.resource_grade;
                            if (TutorialManager.tutorialMode)
                                EventManager.NextTutorialStep(26);
                        }
                        else
                            if (staticManager.gui.arcane_storage_upd_time + 1 > staticManager.GetUnixTime())
                            MainMenuManager.inst.speedUpWindow.OpenSpeedUpUI_res(staticManager.gui.arcane_storage_upd_time, 3, staticManager.gui.arcane_storage_lvl);
                    }
                }
                else
                    if (hit.transform.name == "blue_bulb")
                {
                    if (TutorialManager.tutorialMode)
                        return;

                    if (staticManager.gui.state == UIState.mageroom)
                    {
                        staticManager.gui.openResUIType = 2;
                        if (staticManager.gui.frost_storage_upd_time < staticManager.GetUnixTime())
                        {
                            staticManager.gui.state = UIState.resource_grade;
                            if (TutorialManager.tutorialMode)
                                EventManager.NextTutorialStep(26);
                        }
                        else
                            if (staticManager.gui.frost_storage_upd_time + 1 > staticManager.GetUnixTime())
                            MainMenuManager.inst.speedUpWindow.OpenSpeedUpUI_res(staticManager.gui.frost_storage_upd_time, 2, staticManager.gui.frost_storage_lvl);
                    }
                }
                else
                    if (hit.transform.name == "red_bulb")
                {

                    // In the tutorial the fire storage is clickable only for steps 24 through 28,
                    // and opening its upgrade window moves the tutorial to step 26.
                    if (TutorialManager.tutorialMode)
                    {
                        if (TutorialManager.curStep < 24 || TutorialManager.curStep > 28)
                            return;
                    }

                    if (staticManager.gui.state == UIState.mageroom)
                    {
                        // Kind 1 is the fire storage. It follows the same upgrade-or-speed-up
                        // choice as the other two storages.
                        staticManager.gui.openResUIType = 1;
                        if (staticManager.gui.fire_storage_upd_time < staticManager.GetUnixTime())
                        {
                            staticManager.gui.state = UIState.resource_grade;
                            if (TutorialManager.tutorialMode)
                                EventManager.NextTutorialStep(26);
                        }
                        else
                            if (staticManager.gui.fire_storage_upd_time + 1 > staticManager.GetUnixTime())
                            MainMenuManager.inst.speedUpWindow.OpenSpeedUpUI_res(staticManager.gui.fire_storage_upd_time, 1, staticManager.gui.fire_storage_lvl);
                    }
                }
                else
                    if (hit.transform.name == "CANDLE")
                    {
                        // In the tutorial the three sources (candle, ice and mb) are clickable
                        // only for steps 20 through 23.
                        if (TutorialManager.tutorialMode)
                        {
                            if (TutorialManager.curStep < 20 || TutorialManager.curStep > 23)
                                return;
                        }

                        if (staticManager.gui.state == UIState.mageroom)
                        {
                            // Kind 4 is the fire source. If the player can afford the fire storage
                            // upgrade, the kind is switched to 1. That storage window opens only
                            // when no storage upgrade is running; otherwise the click does nothing
                            // more.
                            staticManager.gui.openResUIType = 4;
                            if (staticManager.gui.fire_storage_price_cur.value <= staticManager.gui.player_Res_Fire)
                            {
                                staticManager.gui.openResUIType = 1;
                                if (staticManager.gui.fire_storage_upd_time < staticManager.GetUnixTime())
                                {
                                    staticManager.gui.state = UIState.resource_grade;
                                    return;
                                }
                            }
                            else
                                if (staticManager.gui.fire_source_click + 30 <= staticManager.GetUnixTime())
                                {
                                    if (fire_fx_cd == false)
                                    {
                                        PlayFxFire();
                                        fire_fx_cd = true;
                                    }
                                }
                                else
                                    if (staticManager.gui.fire_source_upd_time < staticManager.GetUnixTime())
                                {
                                    staticManager.gui.state = UIState.resource_grade;
                                }
                                else
                                    if (staticManager.gui.fire_source_upd_time + 1 > staticManager.GetUnixTime())
                                    MainMenuManager.inst.speedUpWindow.OpenSpeedUpUI_res(staticManager.gui.fire_source_upd_time, 4, staticManager.gui.fire_source_lvl);
                        }
                    }
                    else
                        if (hit.transform.name == "iceTarget")
                        {
                            if (TutorialManager.tutorialMode)
                            {
                                if (TutorialManager.curStep < 20 || TutorialManager.curStep > 23)
                                    return;
                            }

                            if (staticManager.gui.state == UIState.mageroom)
                            {
                                // Kind 5 is the frost source, with kind 2 for its storage. It
                                // follows the same three-way choice as the candle, including the
                                // 30-second collect gap and the effect cooldown.
                                staticManager.gui.openResUIType = 5;
                                if (staticManager.gui.frost_storage_price_cur.value <= staticManager.gui.player_Res_Frost)
                                {
                                    staticManager.gui.openResUIType = 2;
                                    if (staticManager.gui.frost_storage_upd_time < staticManager.GetUnixTime())
                                    {
                                        staticManager.gui.state = UIState.resource_grade;
                                        return;
                                    }
                                }
                                else
                                    if (staticManager.gui.frost_source_click + 30 <= staticManager.GetUnixTime())
                                    {
                                        if (frost_fx_cd == false)
                                        {
                                            PlayFxFrost();
                                            frost_fx_cd = true;
                                        }
                                    }
                                    else
                                        if (staticManager.gui.frost_source_upd_time < staticManager.GetUnixTime())
                                    {
                                        staticManager.gui.state = UIState.resource_grade;
                                    }
                                    else
                                        if (staticManager.gui.frost_source_upd_time + 1 > staticManager.GetUnixTime())
                                        MainMenuManager.inst.speedUpWindow.OpenSpeedUpUI_res(staticManager.gui.frost_source_upd_time, 5, staticManager.gui.frost_source_lvl);
                            }
                        }
                        else
                            if (hit.transform.name == "mb")
                            {
                                if (TutorialManager.tutorialMode)
                                {
                                    if (TutorialManager.curStep < 20 || TutorialManager.curStep > 23)
                                        return;
                                }

                                if (staticManager.gui.state == UIState.mageroom)
                                {
                                    // Kind 6 is the arcane source, with kind 3 for its storage. It
                                    // follows the same logic as the candle.
                                    staticManager.gui.openResUIType = 6;
                                    if (staticManager.gui.arcane_storage_price_cur.value <= staticManager.gui.player_Res_Arcane)
                                    {
                                        staticManager.gui.openResUIType = 3;
                                        if (staticManager.gui.arcane_storage_upd_time < staticManager.GetUnixTime())
                                        {
                                            staticManager.gui.state = UIState.resource_grade;
                                            return;
                                        }
                                    }
                                    else
                                        if (staticManager.gui.arcane_source_click + 30 <= staticManager.GetUnixTime())
                                        {
                                            if (arcane_fx_cd == false)
                                            {
                                                PlayFxArcane();
                                                arcane_fx_cd = true;
                                            }
                                        }
                                        else
                                            if (staticManager.gui.arcane_source_upd_time < staticManager.GetUnixTime())
                                        {
                                            staticManager.gui.state = UIState.resource_grade;
                                        }
                                        else
                                            if (staticManager.gui.arcane_source_upd_time + 1 > staticManager.GetUnixTime())
                                            MainMenuManager.inst.speedUpWindow.OpenSpeedUpUI_res(staticManager.gui.arcane_source_upd_time, 6, staticManager.gui.arcane_source_lvl);

                                }
                            }
                            else
                                if (hit.transform.name == "bookmark1")
                                {
                                    // Bookmark clicks work only on the open spellbook. In the
                                    // tutorial, bookmark1 is allowed only at step 45, which then
                                    // moves to step 46.
                                    if (TutorialManager.tutorialMode && TutorialManager.curStep!=45)
                                        return;

                                    if (staticManager.gui.state == UIState.spellbook_main)
                                    {
                                        staticManager.gui.state = UIState.spellbook_decks_attack_in;
                                        MainMenuManager.inst.bookAnim.OpenBookPage();
                                        MainMenuManager.inst.book.OpenSpellDecks();

                                        if (TutorialManager.curStep == 45)
                                            EventManager.NextTutorialStep(46);
                                    }
                                }
                                else
                                if (hit.transform.name == "bookmark2")
                                {
                                    // bookmark2 opens the spell upgrade pages. In the tutorial it
                                    // is allowed only at step 33, which moves to step 34.
                                    if (TutorialManager.tutorialMode && TutorialManager.curStep != 33)
                                        return;

                                    if (staticManager.gui.state == UIState.spellbook_main)
                                    {
                                        staticManager.gui.state = UIState.spellbook_decks_grade;
                                        MainMenuManager.inst.bookAnim.OpenBookPage();
                                        MainMenuManager.inst.book.OpenGradeSpells();
                                        
                                        if (TutorialManager.curStep == 33)
                                            EventManager.NextTutorialStep(34);
                                    }
                                }
            }
        }
    }

    /// <summary>
    /// Cancels a login or registration attempt. It sends the UI back to login, resets RegaHelper's
    /// attempt marker, and clears the player-loading flag if a MainMenuManager exists.
    /// </summary>
    public void StopTry()
    {

        staticManager.gui.state = UIState.login;
        RegaHelper.tryLogin = RegaEnum.none;

        if (MainMenuManager.inst != null)
            MainMenuManager.inst.isloadPlayer = false;
    }

    public static bool IsValidEmail(string email)
    {
        var regex = new Regex(@"^[-!#$%&'*+/0-9=?A-Z^_a-z{|}~](\.?[-!#$%&'*+/0-9=?A-Z^_a-z{|}~])*@[a-zA-Z](-?[a-zA-Z0-9])*(\.[a-zA-Z](-?[a-zA-Z0-9])*)+$");
        return regex.IsMatch(email);
    }

    /// <summary>
    /// Accepts any password of at least one character, with no other rules.
    /// </summary>
    public bool IsValidPass(string pass)
    {
        if (pass.Length < 1)
            return false;
        return true;
    }

    /// <summary>
    /// Rejects the literal text "CharName" and any name shorter than 3 characters, so "Bob" passes
    /// and "Al" does not.
    /// </summary>
    public bool IsValidName(string _name)
    {
        if (_name.Equals("CharName"))
            return false;

        if (_name.Length < 3)
            return false;

        return true;
    }

   



    /// <summary>
    /// deckId indexes staticManager.player_attackDecks directly. A filled slot opens that deck for
    /// editing, and an empty slot sends a purchase request instead.
    /// </summary>
    public void ClickDeckBtn(int deckId)
    {
        if (staticManager.player_attackDecks[deckId] != null)
        {
            staticManager.gui.state = UIState.spellbook_decks_attack_in;
            staticManager.gui.spellDeckOpenId = deckId;
        }
        else
        {
            EventManager.TryBuyDeck(deckId);
        }
    }
    public void ClickJoinBook()
    {
        staticManager.gui.state = UIState.spellbook_main;
    }

    public void ClickOpenInventory()
    {
        staticManager.gui.state = UIState.inventory;
    }

    public void ClickBook_Attack()
    {
        staticManager.gui.state = UIState.spellbook_decks_attack;
    }

    public void ClickBook_Def()
    {
        staticManager.gui.state = UIState.spellbook_decks_defence;
    }

    public void ClickWhatNew_Cool()
    {
        // Stores the current client version under "version" in PlayerPrefs before hiding the
        // what's-new panel.
        PlayerPrefs.SetString("version",staticManager.clientVersion);
        MainMenuManager.inst.Whatsnew.SetActive(false);
    }
    public void ClickBattleWindow_Off()
    {
        staticManager.gui.state = UIState.mageroom;
        MainMenuManager.inst.battleEnterUI.SetActive(false);
    }

    /// <summary>
    /// Checks only the 3-character minimum and not the "CharName" placeholder that IsValidName
    /// rejects. It sends the name and the gender selector's int, then shows the loader at 75% while
    /// the server creates the character.
    /// </summary>
    public void CreateCharBtn()
    {
        if (this.rega_charname.value.Length < 3)
            return;
        SFSObject send = new SFSObject();
        send.PutUtfString("charName", this.rega_charname.value);
        send.PutInt("gender", this.rega_gender.gender);
        EventManager.Request("CreateChar", send);

        staticManager.gui.state = UIState.loading;
        StartLoader.SetValue(0.75f);
    }


    /// <summary>
    /// During the tutorial the resource window cannot be closed this way.
    /// </summary>
    public void ClickResGrade_Off()
    {
        if(!TutorialManager.tutorialMode)
            staticManager.gui.state = UIState.mageroom;
    }

    /// <summary>
    /// Turns the kind stored by the room click into a request. Kinds 1 to 3 upgrade the fire, frost
    /// or arcane storage (second argument 0), and kinds 4 to 6 upgrade the matching source
    /// (argument 1). Any other value sends nothing, but the UI still returns to the mage room.
    /// </summary>
    public void ClickResGrade()
    {
        if (staticManager.gui.openResUIType == 1)
            EventManager.GradeResource(School.fire, 0);
        else
            if (staticManager.gui.openResUIType == 2)
            EventManager.GradeResource(School.frost, 0);
        else
            if (staticManager.gui.openResUIType == 3)
            EventManager.GradeResource(School.arcane, 0);
        else
            if (staticManager.gui.openResUIType == 4)
            EventManager.GradeResource(School.fire, 1);
        else
            if (staticManager.gui.openResUIType == 5)
            EventManager.GradeResource(School.frost, 1);
        else
            if (staticManager.gui.openResUIType == 6)
            EventManager.GradeResource(School.arcane, 1);

        staticManager.gui.state = UIState.mageroom;
    }

    /// <summary>
    /// These openers act only from the plain mage room, so a click from another screen is ignored.
    /// </summary>
    public void OpenOptionWindow()
    {
        if (staticManager.gui.state == UIState.mageroom)
            staticManager.gui.state = UIState.option;
    }

    public void OpenNotification()
    {
        if (staticManager.gui.state == UIState.mageroom)
            staticManager.gui.state = UIState.notification;
    }

    public void OpenShop()
    {
        if (staticManager.gui.state == UIState.mageroom)
            staticManager.gui.state = UIState.shop;
    }
    /// <summary>
    /// The donate tab is scheduled after 0.2 seconds even if the shop state was not set, because
    /// the Invoke lies outside the state check.
    /// </summary>
    public void OpenDonate()
    {
        if (staticManager.gui.state == UIState.mageroom)
            staticManager.gui.state = UIState.shop;
        Invoke("OpenDonateTab", 0.2f);
    }

    public void OpenDonateTab()
    {
        ShopManager.inst.OpenDonateTab();
    }

    /// <summary>
    /// The leaderboard and the PvP choice open only from the battle sub-menu (mageroom_battleUI),
    /// not from the plain room.
    /// </summary>
    public void OpenLeaderBoard()
    {
        if (staticManager.gui.state == UIState.mageroom_battleUI)
            staticManager.gui.state = UIState.leaderboard;
    }

    public void OpenPvpChoose()
    {
        if (staticManager.gui.state == UIState.mageroom_battleUI)
            staticManager.gui.state = UIState.mageroom_battleUI_pvp;
    }


    /// <summary>
    /// Resets to the mage room first, because OpenShop acts only in that state. The 0.2-second
    /// delay lets the state change land before the shop opens. If the state changes again within
    /// that time, the shop does not open.
    /// </summary>
    public void OpenShopQuick()
    {
        if (TutorialManager.tutorialMode)
            return;
        staticManager.gui.state = UIState.mageroom;
        Invoke("OpenShop", 0.2f);
    }
    /// <summary>
    /// Same pattern as OpenShopQuick, but through OpenDonate, which adds a further 0.2 seconds
    /// before the donate tab opens.
    /// </summary>
    public void OpenShopRubyQuick()
    {
        if (TutorialManager.tutorialMode)
            return;
        staticManager.gui.state = UIState.mageroom;
        Invoke("OpenDonate", 0.2f);
    }


    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Wipes the saved login and password, sets loginLvl to -1 and clears RegaHelper's stored login
    /// before disconnecting. ServerListner.srv must be set when this runs.
    /// </summary>
    public void LogOut()
    {
        PlayerPrefs.SetString("login", string.Empty);
        PlayerPrefs.SetString("pass", string.Empty);
        PlayerPrefs.SetInt("loginLvl", -1);
        RegaHelper._log = string.Empty;

        ServerListner.srv.Disconnect();
    }


    /// <summary>
    /// Reports the collect to the server first. In the tutorial it then advances one step and hides
    /// tutorial helper 3.
    /// </summary>
    void PlayFxFire()
    {

        EventManager.ClickSource(School.fire);

        if (TutorialManager.tutorialMode)
        {
            EventManager.NextTutorialStep(TutorialManager.curStep + 1);
            MainMenuManager.inst.tutorial_helpers[3].SetActive(false);
        }


        // The moving effect is parented to fire_fx_move, so it follows whatever the room animation
        // does to that transform. The receive effect sits at fire_fx_root.
        GameObject moveFx = Instantiate(ResourceManager.Load("fire_move_fx"), fire_fx_move.position, fire_fx_move.rotation) as GameObject;
        moveFx.transform.parent = fire_fx_move;
        moveFx.transform.localPosition = Vector3.zero;

        GameObject startFx = Instantiate(ResourceManager.Load("fire_receive"), fire_fx_root.position, fire_fx_root.rotation) as GameObject;
        startFx.transform.parent = fire_fx_root;
        startFx.transform.localPosition = Vector3.zero;

        // Both effects are destroyed after 4 seconds. RewindAnim resets the mover and clears the
        // cooldown after 2.5 seconds, so for the last 1.5 seconds the moving effect rides on the
        // transform after its reset.
        roomAnim.Blend("room_fire_move");

        Destroy(moveFx, 4);
        Destroy(startFx, 4);

        StartCoroutine("RewindAnim", "room_fire_move");
    }
    /// <summary>
    /// Frost version of PlayFxFire, with the ice prefabs, the room_ice_move clip and tutorial
    /// helper 4.
    /// </summary>
    void PlayFxFrost()
    {
        EventManager.ClickSource(School.frost);

        if (TutorialManager.tutorialMode)
        {
            EventManager.NextTutorialStep(TutorialManager.curStep + 1);
            MainMenuManager.inst.tutorial_helpers[4].SetActive(false);
        }



        GameObject moveFx = Instantiate(ResourceManager.Load("ice_move_fx"), frost_fx_move.position, frost_fx_move.rotation) as GameObject;
        moveFx.transform.parent = frost_fx_move;
        moveFx.transform.localPosition = Vector3.zero;

        GameObject startFx = Instantiate(ResourceManager.Load("ice_receive"), frost_fx_root.position, frost_fx_root.rotation) as GameObject;
        startFx.transform.parent = frost_fx_root;
        startFx.transform.localPosition = Vector3.zero;

        roomAnim.Blend("room_ice_move");

        Destroy(moveFx, 4);
        Destroy(startFx, 4);

        StartCoroutine("RewindAnim", "room_ice_move");
    }
    /// <summary>
    /// Arcane version of PlayFxFire, with the arcane prefabs, the room_arcane_move clip and
    /// tutorial helper 2.
    /// </summary>
    void PlayFxArcane()
    {
        EventManager.ClickSource(School.arcane);

        if (TutorialManager.tutorialMode)
        {
            EventManager.NextTutorialStep(TutorialManager.curStep + 1);
            MainMenuManager.inst.tutorial_helpers[2].SetActive(false);
        }


        GameObject moveFx = Instantiate(ResourceManager.Load("arcane_move_fx"), arcane_fx_move.position, arcane_fx_move.rotation) as GameObject;
        moveFx.transform.parent = arcane_fx_move;
        moveFx.transform.localPosition = Vector3.zero;

        GameObject startFx = Instantiate(ResourceManager.Load("arcane_receive"), arcane_fx_root.position, arcane_fx_root.rotation) as GameObject;
        startFx.transform.parent = arcane_fx_root;
        startFx.transform.localPosition = Vector3.zero;

        roomAnim.Blend("room_arcane_move");
        Destroy(moveFx, 4);
        Destroy(startFx, 4);

        StartCoroutine("RewindAnim", "room_arcane_move");
    }


    /// <summary>
    /// Started with the clip name as its single argument, which selects the school to reset. After
    /// 2.5 seconds it puts that school's moving transform back at a fixed world position and clears
    /// its cooldown flag. Any other name does nothing.
    /// </summary>
    IEnumerator RewindAnim(string animName)
    {
        yield return new WaitForSeconds(2.5f);


        if (animName == "room_fire_move")
        {
            fire_fx_move.position = new Vector3(-5.126445f, 2.632417f, 1.326399f);
            fire_fx_cd = false;
        }
        else
            if (animName == "room_ice_move")
        {
            frost_fx_move.position = new Vector3(-4.901016f, 2.267319f, 1.34975f);
            frost_fx_cd = false;
        }
        else
            if (animName == "room_arcane_move")
        {
            arcane_fx_move.position = new Vector3(-5.389799f, 2.169264f, 1.352678f);
            arcane_fx_cd = false;
        }
    }


    /// <summary>
    /// A coroutine, so it must be run with StartCoroutine. It goes to the room, waits 0.2 seconds,
    /// opens the spellbook, then waits 0.5 seconds. It opens the attack decks only if nothing
    /// changed the state during that wait.
    /// </summary>
    public IEnumerator OpenBook()
    {
        staticManager.gui.state = UIState.mageroom;

        yield return new WaitForSeconds(0.2f);

        staticManager.gui.state = UIState.spellbook_main;

        yield return new WaitForSeconds(0.5f);

        if (staticManager.gui.state == UIState.spellbook_main)
        {
            staticManager.gui.state = UIState.spellbook_decks_attack_in;
            MainMenuManager.inst.bookAnim.OpenBookPage();
            MainMenuManager.inst.book.OpenSpellDecks();
        }
    }

    /// <summary>
    /// Fills the character-name field with a random pick from one of the two pools below. Update
    /// then rechecks the name through IsValidName while the registration form is open.
    /// </summary>
    public void RandomCharName()
    {
        string[] name_m = new string[]{"Salotti", "Kristie", "Johanna", "Clyde", "Khalilah", "Cretella", "Robbie", "Jerome", "Mellissa", "Carmelina", "Grant", "Willie", "Virgina", "Eura", "Rosanna", "Orpha", "Jamison", "Debernardi", "Rhiannon", "Damon", "Marsette", "Lyndia", "Timothy", "Brian", "Viki", "Lively", "Marlana", "Onie", "Mikkola", "Sean", "Mcclosky", "Lorilee", "Tam", "Letha", "Logie", "Ballina", "Janet", "Stephan", "Alecia", "Goldermann", "Schwertfager", "Voncile", "Cicatello", "Mickey", "Nordenson", "Arnio", "Tabora", "Jule", "Hickox", "Okane", "Behr", "Shriner", "Mehle", "Bub", "Derer", "Estey", "Rob", "Herrarte", "Kenton", "Gil", "Darin", "Louise", "Mendy", "Moser", "Mceniry", "Freggiaro", "Vince", "Faris", "Tiesha", "Hirano", "Broad", "Rudzik", "Zachary", "Douglas", "Comacho", "Davina", "Dase", "Carrin", "Hisle", "Furtaw", "Christiansen", "Jefferies", "Truxon", "Gaston", "Cancino", "June", "Charlyn", "Josue", "Figurski", "Darrick", "Laich", "Sung", "Herring", "Mccowen", "Jesica", "Studley", "Miesner", "Dovie", "Laquita", "Marcelle", "Maira", "Hodor", "Dewitt", "Swicord", "Karima", "Noreen", "Beverly", "Hipsley", "Williemae", "Sitsler", "Leithauser", "Greenidge", "Shier", "Perry", "Cephas", "Larita", "Schnettler", "Brendon", "Coonan", "Uhlenkott", "Marquis", "Carnalla", "Stephensen", "Salley", "Edgerly", "Valade", "Mailes", "Czwakiel", "Verhines", "Aide", "Barket", "Glazewski", "Aufderheide", "Johnston", "Ogan", "Alex", "Nefzger", "Benafield", "Antione", "Morino", "Steinbrink", "Eva", "Simona", "Vosburgh", "Harold", "Roughen", "Gerald", "Kara", "Antrobus", "Rayhel", "Ota", "Arnone", "Shantel", "Tolman", "Allyn", "Polanski", "Milum", "Diotte", "Kris", "Amato", "Leeann", "Walcott", "Andrew", "Nenita", "Joel", "Elbert", "Chinick", "Knape", "Jayson", "Nawfel", "Santana", "Szwejbka", "Langlo", "Cereo", "Holien", "Pintor", "Hemm", "Augustine", "Liwanag", "Jourdain", "Nathanial", "Rickey", "Gendron", "Analisa", "Pfrogner", "Mcneel", "Casivant", "Jazmine", "Joaquin", "Keira", "Schmeichel", "Jointer", "Sliffe", "Jacquetta", "Ali", "Denyse", "Tashia", "Jannette", "Camilla", "Monsky", "Spicuzza", "Cletus", "Phommaseng", "Charmaine", "Gracie", "Rodrigues", "Erik", "Kircher", "Cristal", "Rodolfo", "Uk", "Rozanne", "Nova", "Pacholec", "Louvenia", "Kyle", "Kundert", "Ray", "Bryant", "Noel", "Horrell", "Owoc", "Aumend", "Lacresha", "Vermeesch", "Quoss", "Vaccaro", "Buster", "Shiiba", "Ocejo", "Flickinger", "Donalson", "Lolar", "Treworgy", "Basil", "Blockmon", "Jolicoeur", "Billi", "Mcguire", "Tyisha", "Odell", "Sadorra", "Bietsch", "Acree", "Goodman", "Irias", "Gruters", "Joselyn", "Estock", "Riska", "Bucchin", "Kris", "Georgiann", "Shiloh", "Dalhart", "Carolin", "Dale", "Ramsour", "Evan", "Doehring", "Colton", "Myra", "Richins", "Alvin", "Dino", "Kendrick", "Gove", "Jeannette", "Wm", "Trinh", "Cossette", "Garduno", "Christinsen", "Delmer", "Glinda", "Jamaal", "Charlie", "Looman", "Mutschelknaus", "Sharolyn", "Lela", "Quincy", "Wills", "Henton", "Boutilier", "Ngoc", "Ramon", "Hargrove", "Jacalyn", "Loma", "Pashea", "Greenup", "Ciaccia", "Paris", "Dorcent", "Sinrich", "Cavener", "Stuart", "Guy", "Laurice" };
        string[] name_w = new string[]{"Stinner", "Charlott", "Stephani", "Leggitt", "Andeson", "Ostrosky", "Bos", "Angila", "Julietta", "Murray", "Prahl", "Stefan", "Orlich", "Shona", "Defenbaugh", "Winnie", "Dotty", "Bilski", "Bart", "Critchley", "Debora", "Larrabee", "Adolph", "Shane", "Gatson", "Matsuda", "Huso", "Jean", "Urrabazo", "Kubera", "Fuertes", "Birman", "Demetrius", "Spriggins", "Jenelle", "Bohanon", "Coviello", "Awilda", "Jamal", "Prusak", "Lesa", "Byron", "THE_TWINS", "Verna", "Studnicki", "Nezat", "Mercadante", "Green", "Pettipas", "Gil", "Carmela", "Seder", "Brynga", "Liuzza", "Yadira", "Rich", "Holan", "Rooth", "Remsen", "Grise", "Basu", "Jerald", "Antonia", "Rosian", "Jenee", "Daphine", "Peroddy", "Pasqua", "Luis", "Jing", "Stimits", "Ingle", "Rushton", "Kirtner", "Kim", "Vida", "Mervin", "Rhett", "Antoine", "ABD_MALIK", "Danilo", "Gutman", "Catanzano", "AаНаГeаЛ_б\u0082б\u008CаМб\u008B", "Loren", "Lauri", "Patrick", "-oаЉACаЛаИб\u0084б\u0087аИаК-", "Robin", "Tench", "Throgmorton", "Deorio", "Alaina", "Gartner", "Hetcher", "Claudio", "Alequin", "Hank", "Mioduszewski", "Mitchell", "Harms", "Gracia", "Hansard", "Gotwalt", "Savcedo", "Marois", "Li", "Shila", "Chastity", "Reita", "Monier", "Criscillis", "Igartua", "Dacosta", "Necessary", "ELIZA_085", "Gaeddert", "Oxborrow", "Vannatter", "Phoebe", "Harbater", "Yvonne", "Bonjorno", "Boike", "Stritmater", "Fransisca", "Buice", "Poczobut", "Spickerman", "Tobi", "Clanton", "Robbie", "Garfinkel", "Debbra", "Clare", "Zenobia", "Corneille", "Roscoe", "Francisco", "Darcey", "Sau", "Kristal", "Stolecki", "Waltenbaugh", "Kurtzman", "Quentin", "Paulos", "Von", "Abraham", "Scierka" };
    
        // Gender 1 draws from name_m and any other value from name_w. Random.Range with ints
        // excludes the upper bound, so every index is valid.
        if (this.rega_gender.gender == (int)Gender.male)
            this.rega_charname.value = name_m[UnityEngine.Random.Range(0, name_m.Length)];
        else
            this.rega_charname.value = name_w[UnityEngine.Random.Range(0, name_w.Length)];
    }


    public void SkipTutorial()
    {
    }
}
