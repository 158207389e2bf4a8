/*
 * Keeps the battle screen's widgets in step with the shared battle state in staticManager. Each
 * frame it copies the names, HP values and shield durations of BattlePlayer and BattleEnemy into
 * labels and sliders, runs the player's turn countdown, and hides the battle panels once the match
 * has finished. Awake stores the instance in the static inst and initialises the dialog. Start
 * builds the player's mini cards through updateData, which clears updateSpell so the cards are
 * made once. UpdateEffectsUi rebuilds both sides' status icons, VisibleHudEnemy and
 * VisibleHudPlayer show damage numbers, and OpenChooseDeckUI fills and shows the five deck
 * choices.
 */
using UnityEngine;

public class BattleGUIManager : MonoBehaviour {

	/// <summary>
	/// Shown at match start. It is hidden once the start state has lasted 2 seconds, and at once in
	/// the battle and finish states.
	/// </summary>
	public UILabel matchTxt;
	public UILabel TurnTxt;

    //player UI
	public UILabel playerName;
	public UISlider playerHP;
	public UILabel playerHPtxt;
	public UISprite playerIco;
	public UILabel playerBuffTxt;
	public UIGrid playerDeck;
    public UIGrid playerBuffList; 

    //enemy UI
	public UILabel enemyName;
	public UISlider enemyHP;
	public UILabel enemyHPTxt;
	public UISprite enemyIco;
	public UILabel enemyBuffTxt;
    public UIGrid enemyBuffList; 


	public UILabel enemycardsCount;


    public CardTemplate enemySpell;
    public TweenPosition enemySpellTween;

	public GameObject winPopup;

	public UILabel turnTimer;

	public  BattleDeck[] bDecks;
	public UIGrid BDGrid;
	public GameObject bDecksGo;

    /// <summary>
    /// Set in Awake, so it holds the last instance to wake. UpdateEffectsUi does nothing while it
    /// is null.
    /// </summary>
    public static BattleGUIManager inst;

    public GameObject[] battleui;

    /// <summary>
    /// Seconds spent in the start state. It is only ever increased, so the match label hides after
    /// the first 2 seconds.
    /// </summary>
    private float turnLabelTime = 0;

    /// <summary>
    /// Seconds elapsed since the match state became finish, accumulated in Update.
    /// </summary>
    private float wintimer;

	//combat 
	public float timer = 30;	
	/// <summary>
	/// Stays true until updateData has built cards from a non-empty player deck.
	/// </summary>
	public bool updateSpell = true;
	string oldTurn = string.Empty;

    public CoinSys cs;

    public PveDialog dialog;
    public GameObject[] tutorialHelper;

    public HudComponent enemyHud;
    public HudComponent playerHud;

    

	/// <summary>
	/// dialog.Init runs here, so dialog must be assigned before the scene starts or Awake throws.
	/// </summary>
	void Awake ()
	{
inst = this;
cs = FindObjectOfType<CoinSys>();

dialog.Init();
    }
    // Use this for initialization
    void Start () {
		updateData ();
		} 
	// Update is called once per frame
	void Update () {

        // Names and HP are refreshed every frame rather than on change. The float casts give a
        // fractional slider value; for example, 45 of 60 HP sets 0.75.
        playerName.text = staticManager.BattlePlayer.name;
        playerHP.value = (float)staticManager.BattlePlayer.HP_cur / (float)staticManager.BattlePlayer.HP_max;
		playerHPtxt.text = staticManager.BattlePlayer.HP_cur + "/" + staticManager.BattlePlayer.HP_max ;
        if (staticManager.BattlePlayer.shieldDuration > 0)
        {
            // The shield's remaining duration is appended to the HP text in coloured label markup.
            playerHPtxt.text += "[00d0ff]+" + staticManager.BattlePlayer.shieldDuration + "[-]\u0003";
        }
        enemyName.text = staticManager.BattleEnemy.name;
        enemyHP.value = (float)staticManager.BattleEnemy.HP_cur / (float)staticManager.BattleEnemy.HP_max;
		enemyHPTxt.text = staticManager.BattleEnemy.HP_cur + "/" + staticManager.BattleEnemy.HP_max ;
        if (staticManager.BattleEnemy.shieldDuration > 0)
        {
            enemyHPTxt.text += "[00d0ff]+" + staticManager.BattleEnemy.shieldDuration + "[-]\u0003";
        }

        // Shows the length of the enemy's spellDeck array.
        enemycardsCount.text = staticManager.BattleEnemy.spellDeck.Length + "";

        if (staticManager.BattleScene.state == MatchState.chooseDecks)
        {
        }

        if (staticManager.BattleScene.state == MatchState.start)
        {
            turnLabelTime += Time.deltaTime;
            if (turnLabelTime >= 2f)
                matchTxt.enabled = false;
        }
        else if (staticManager.BattleScene.state == MatchState.battle)
        {
            matchTxt.enabled = false;
        }
        // Countdown example: starting at 30, the label reads 29 after half a second because of the
        // int cast. The your-turn text shows while timer is at least 28, which is about the first
        // 2 seconds, and the number turns red at 11 and below.
        if (staticManager.BattleScene.state == MatchState.battle && staticManager.BattleScene.curTurn == targetEnum.player)
        {
            timer -= Time.deltaTime;
            if (timer <= 11)
            {
                turnTimer.color = Color.red;
            }
            else
            {
                turnTimer.color = new Color(0.95f, 0.9f, 0.7f);
            }

            turnTimer.text = ((int)timer) + "";
            if (timer >= 28)
                TurnTxt.text = Localizations.Text("battle_Youturn");
            else
                TurnTxt.text = string.Empty;
        }
        else if (staticManager.BattleScene.curTurn != targetEnum.player)
        {
				turnTimer.color = new Color(0.95f, 0.9f, 0.7f);
				turnTimer.text = Localizations.Text("battle_wait");
				TurnTxt.text = string.Empty;
				
				timer = 30f;	
        }

        if (staticManager.BattleScene.state == MatchState.finish)
        {
            matchTxt.enabled = false;

            wintimer += Time.deltaTime;

            // Every battleui object is deactivated again on each frame after the finish.
            foreach (GameObject obj in battleui)
            {
                obj.SetActive(false);
            }
        }

	}

    /// <summary>
    /// Only the five damage effect types show a negative number on the enemy HUD; any other effect
    /// type is ignored.
    /// </summary>
    public void VisibleHudEnemy(DmgInfo i)
    {
        if (i.sp.effect_type == effectType.direct_damage || i.sp.effect_type == effectType.direct_dot || i.sp.effect_type == effectType.dot || i.sp.effect_type == effectType.spread_damage || i.sp.effect_type == effectType.spread_dot)
        {
            enemyHud.ShowNegativ(i.value);
        }
    }

    /// <summary>
    /// Uses the same filter as VisibleHudEnemy but shows the number on the player HUD.
    /// </summary>
    public void VisibleHudPlayer(DmgInfo i)
    {
        if (i.sp.effect_type == effectType.direct_damage || i.sp.effect_type == effectType.direct_dot || i.sp.effect_type == effectType.dot || i.sp.effect_type == effectType.spread_damage || i.sp.effect_type == effectType.spread_dot)
        {
            playerHud.ShowNegativ(i.value);
        }
    }

    /// <summary>
    /// Builds one mini card under playerDeck for each spell id in the player's deck, skipping ids
    /// that spell.GetSpell returns null for. The card type is set before Init, and the scale is
    /// forced to 1 after parenting.
    /// </summary>
    public void updateData ()
    {
		if(updateSpell)
		{  
			Debug.Log("updateData");
			//Scatter deck spells
			foreach (int id in staticManager.BattlePlayer.spellDeck)
			{
				spell spell = spell.GetSpell(id);
				if (spell!=null)
				{
					GameObject card = Instantiate(ResourceManager.Load("card"),playerDeck.transform.position, Quaternion.identity) as GameObject;
					card.GetComponent<CardTemplate>().Spell = spell;
                    card.GetComponent<CardTemplate>().type = cardType.mini;
                    card.GetComponent<CardTemplate>().Init();
					playerDeck.AddChild(card.transform);
					card.transform.localScale = new Vector3(1f,1f,1f);
				}
			}
			
			
			
			// The flag is cleared only for a non-empty deck, so with an empty deck a later call
			// tries again. Once it is cleared, further calls add nothing.
			if(staticManager.BattlePlayer.spellDeck.Length > 0){
				updateSpell = false;
			}
		}
		
	}

	/// <summary>
	/// Rebuilds the status icons for both sides from scratch. Player icons go into playerBuffList
	/// and enemy icons into enemyBuffList, each in the order buffs, debuffs, DoTs, then shield,
	/// with the spell's iconName plus _tiny as the sprite.
	/// </summary>
	public void UpdateEffectsUi ()
    {
        if (inst != null)
		{
            // Destroy takes effect at the end of the frame, so the old icons are still children
            // during the Reposition calls below. repositionNow at the end asks both grids to lay
            // out again with the new icons.
            for (int i = 0; i < playerBuffList.transform.childCount; i++)
            {
                Destroy(playerBuffList.transform.GetChild(i).gameObject);
            }
            for (int i = 0; i < enemyBuffList.transform.childCount; i++)
            {
                Destroy(enemyBuffList.transform.GetChild(i).gameObject);
            }
            playerBuffList.Reposition();
            enemyBuffList.Reposition();

			//player buff
			if(staticManager.BattlePlayer.buffList.Length > 0){ 
				foreach(int id in staticManager.BattlePlayer.buffList)
				{
					spell spell =  spell.GetSpell(id);
					if (spell!=null)
                    {
                        GameObject bImage = Instantiate (ResourceManager.Load("baffIcon_tiny"),playerBuffList.transform.position, Quaternion.identity) as GameObject;
						bImage.GetComponent<UISprite>().spriteName = spell.iconName +"_tiny";
						playerBuffList.AddChild(bImage.transform);
						bImage.transform.localScale = new Vector3(1f,1f,1f);
					}
				}
			}
			
			if(staticManager.BattlePlayer.deBufflist.Length > 0){ 
				foreach(int id in staticManager.BattlePlayer.deBufflist)
				{spell spell =  spell.GetSpell(id);
					if (spell!=null)
						{
						GameObject bImage = Instantiate (ResourceManager.Load("baffIcon_tiny"),playerBuffList.transform.position, Quaternion.identity) as GameObject;
						bImage.GetComponent<UISprite>().spriteName = spell.iconName +"_tiny";
						playerBuffList.AddChild(bImage.transform);
						bImage.transform.localScale = new Vector3(1f,1f,1f);
					}
				}
			}
			
			if(staticManager.BattlePlayer.dotList.Length > 0){
                
                foreach (int id in staticManager.BattlePlayer.dotList)
				{
					spell spell =  spell.GetSpell(id);
					if (spell!=null)
                    {
                        GameObject bImage = Instantiate (ResourceManager.Load("baffIcon_tiny"),playerBuffList.transform.position, Quaternion.identity) as GameObject;
						bImage.GetComponent<UISprite>().spriteName = spell.iconName +"_tiny";
						playerBuffList.AddChild(bImage.transform);
						bImage.transform.localScale = new Vector3(1f,1f,1f);
					}
				}
			}
			
			// A shield icon appears only when both the shield id and its remaining duration are
			// positive.
			if(staticManager.BattlePlayer.shieldID > 0 && staticManager.BattlePlayer.shieldDuration > 0)
			{
				spell spell =  spell.GetSpell(staticManager.BattlePlayer.shieldID);
				if (spell!=null){
					GameObject bImage = Instantiate (ResourceManager.Load("baffIcon_tiny"),playerBuffList.transform.position, Quaternion.identity) as GameObject;
					bImage.GetComponent<UISprite>().spriteName = spell.iconName +"_tiny";
					playerBuffList.AddChild(bImage.transform);
					bImage.transform.localScale = new Vector3(1f,1f,1f);
				}
			}
			
			
			
			//enemy baff
			
			if(staticManager.BattleEnemy.buffList.Length > 0){ 
				foreach(int id in staticManager.BattleEnemy.buffList)
				{
					spell spell =  spell.GetSpell(id);
					if (spell!=null){
						GameObject bImage = Instantiate (ResourceManager.Load("baffIcon_tiny"),enemyBuffList.transform.position, Quaternion.identity) as GameObject;
						bImage.GetComponent<UISprite>().spriteName = spell.iconName +"_tiny";
						enemyBuffList.AddChild(bImage.transform);
						bImage.transform.localScale = new Vector3(1f,1f,1f);
					}
				}
			}
			
			if(staticManager.BattleEnemy.deBufflist.Length > 0){ 
				foreach(int id in staticManager.BattleEnemy.deBufflist)
				{
					spell spell =  spell.GetSpell(id);
					if (spell!=null)
					{
						GameObject bImage = Instantiate (ResourceManager.Load("baffIcon_tiny"),enemyBuffList.transform.position, Quaternion.identity) as GameObject;
						bImage.GetComponent<UISprite>().spriteName = spell.iconName +"_tiny";
						enemyBuffList.AddChild(bImage.transform);
						bImage.transform.localScale = new Vector3(1f,1f,1f);
					}
				}
			}
			
			if(staticManager.BattleEnemy.dotList.Length > 0){
				foreach (int id in staticManager.BattleEnemy.dotList)
				{
					spell spell =  spell.GetSpell(id);
					if (spell!=null)
					{
						GameObject bImage = Instantiate (ResourceManager.Load("baffIcon_tiny"),enemyBuffList.transform.position, Quaternion.identity) as GameObject;
						bImage.GetComponent<UISprite>().spriteName = spell.iconName +"_tiny";
						enemyBuffList.AddChild(bImage.transform);
						bImage.transform.localScale = new Vector3(1f,1f,1f);
					}
				}
			}
			
			if(staticManager.BattleEnemy.shieldID > 0 && staticManager.BattleEnemy.shieldDuration > 0){
				spell spell =  spell.GetSpell(staticManager.BattleEnemy.shieldID);
				if (spell!=null){
					GameObject bImage = Instantiate (ResourceManager.Load("baffIcon_tiny"),enemyBuffList.transform.position, Quaternion.identity) as GameObject;
					bImage.GetComponent<UISprite>().spriteName = spell.iconName +"_tiny";
					enemyBuffList.AddChild(bImage.transform);
					bImage.transform.localScale = new Vector3(1f,1f,1f);
				}
			}
			playerBuffList.repositionNow = true;
			enemyBuffList.repositionNow = true;
			}
	}
	
/// <summary>
/// Fills the first five bDecks entries in order, so bDecks needs at least five elements. The grid
/// is repositioned before the panel is shown.
/// </summary>
public void OpenChooseDeckUI(BattleDeckInfo deck_0,
							BattleDeckInfo deck_1,
							BattleDeckInfo deck_2,
							BattleDeckInfo deck_3,
							BattleDeckInfo deck_4){

    bDecks[0].Init(deck_0);
    bDecks[1].Init(deck_1);
    bDecks[2].Init(deck_2);
    bDecks[3].Init(deck_3);
    bDecks[4].Init(deck_4);

    BDGrid.Reposition();

    bDecksGo.SetActive(true);
}


}
