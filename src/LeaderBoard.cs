/*
 * Shows the league leaderboard. Open hides the window and starts the Init coroutine. Init asks the
 * server for the table when the cached one is missing or at least five minutes old, waits until
 * SetBD delivers it, then builds one row per user plus the player's own row and the league texts
 * before revealing the window. Update keeps the countdown label ticking. Off destroys the rows and
 * hides everything, while the cached table survives for the next Open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaderBoard : MonoBehaviour 
{
	public static LeaderBoard inst;
	/// <summary>
	/// Keyed by place starting at 1. Init reads keys 1 through Count, so a missing key in that
	/// range throws.
	/// </summary>
	Dictionary<int, LeagueUser> users;
	
	public GameObject window, loading;
	public GameObject userPref;
	public Transform content;
	public UITable table;
	public UIScrollView scroll;
	public PlayerLeagueInfo player;

	public UILabel windowName;
	public UILabel win_leagueName;
	public UILabel win_leagueHonor;
	public UILabel win_prizes;
	public UILabel timer;

	/// <summary>
	/// lastBdUpdate starts at 0, so the first Open always treats the cache as stale.
	/// </summary>
	bool isBD = false;
	int lastBdUpdate;

	void Awake()
	{
		inst = this;
	}

	public void SetBD(Dictionary<int, LeagueUser> bd)
	{
		// Setting isBD last is what releases the waiting loop in Init, and only once users is
		// assigned.
		isBD = false;
		users = bd;
		isBD = true;
	}

	[ContextMenu("Open")]
	public void Open()
	{
		window.SetActive(false);
		gameObject.SetActive(true);
		// Started by name, so the string must match the Init coroutine's method name.
		StartCoroutine("Init");
	}

	IEnumerator Init()
	{
		loading.SetActive(true);
		// Example: after a fetch at time 1000, any Open at 1300 or later discards the cache and
		// its rows before refetching.
		if (lastBdUpdate + 300 <= staticManager.GetUnixTime () ) // раз в 5 мин обновляем
		{
			isBD = false;
			DestroyOld();
		}
		if (!isBD ) 
		{
			EventManager.GetLeaderBoard();
			lastBdUpdate = staticManager.GetUnixTime();
		}
		// Polls once per frame until SetBD runs; the loading indicator stays shown meanwhile.
		while(!isBD)
			yield return new WaitForEndOfFrame();
		for ( int i = 1; i <= users.Count;i++)
		{
			LeagueUser user = users[i];
			GameObject row = Instantiate(userPref, Vector3.zero, Quaternion.identity)as GameObject;
			row.transform.parent = content;
			row.transform.localScale = new Vector3(1,1,1);
			row.name = "panel_"+i;
			row.GetComponent<PlayerLeagueInfo>().Init(user);
		}

		// Without a league, the title and league labels keep whatever text they had before.
		if (staticManager.mage.league != null)
		{
		windowName.text = Localizations.Text ("LeaderboardTitle");
		win_leagueName.text = staticManager.mage.league.name;
		win_leagueHonor.text = string.Format( Localizations.Text("leaderHonorNeed"),staticManager.mage.league.nextName,  staticManager.mage.league.nextHonor);
		win_prizes.text = string.Format(Localizations.Text("leaderPrizes"),staticManager.mage.league.nextName);
		// timeRemaining is an absolute unix time, so subtracting the current time gives the
		// seconds left.
		timer.text = Localizations.Text("leaderTime")+staticManager.GetReadableTime(staticManager.mage.league.timeRemaining-staticManager.GetUnixTime());
		}

		UpdateMageInfo();
		loading.SetActive(false);
		window.SetActive(true);
		// Layout and scroll reset run only after every row exists and the window is active.
		table.Reposition();
		scroll.ResetPosition();
		yield return null;
	}

	void Update()
	{
		if (window.activeInHierarchy && staticManager.mage.league != null)
		{
				timer.text = Localizations.Text("leaderTime")+staticManager.GetReadableTime(staticManager.mage.league.timeRemaining-staticManager.GetUnixTime());
		}
	}
	//обновление данных про себя
	public void UpdateMageInfo()
	{

		// Builds the player's own row from the local mage. With no league, honor and places stay
		// at LeagueUser defaults.
		LeagueUser me = new LeagueUser();
		me.name= staticManager.mage.name;
		me.lvl= staticManager.mage.lvl;
		if (staticManager.mage.league != null)
		{
			me.honor= staticManager.mage.league.me.honor;
			me.place= staticManager.mage.league.me.place;
			me.prevplace= staticManager.mage.league.me.prevplace;
		}
		player.Init(me);
	}

	void DestroyOld()
	{
		if (content.childCount > 0) 
		{
			// Destroy is deferred to the end of the frame, so childCount stays fixed during the
			// loop and forward indexing reaches every child.
			for ( int i = 0; i < content.childCount;i++)
			{
				Destroy(content.GetChild(i).gameObject);
			}
		}
	}

	public void Off()
	{
		DestroyOld();
		gameObject.SetActive(false);
	}
}
