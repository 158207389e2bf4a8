/*
 * Maps server-sent SmartFox objects for the league screen into plain classes: the league's own
 * data, per-player standings rows, and a PvP result record. League reads its fields directly and
 * builds its three prize entries, while LeagueUser.fromArray turns a standings array into a lookup
 * by place.
 */
using UnityEngine; 
using System.Collections.Generic;
using Sfs2X; 
using Sfs2X.Entities; 
using Sfs2X.Entities.Data; 
using Sfs2X.Requests; 
using Sfs2X.Logging;
using Sfs2X.Core;

public class League
{
    public int id;
    public string name;
    public string nextName;
    public int nextHonor;
    public int timeRemaining;
    public LeagueUser me;
    public Reward[] reward = new Reward[3];

    public League(ISFSObject from)
    {
        id = from.GetInt("id");
        name = from.GetUtfString("name");
        nextName = from.GetUtfString("nextName");
        nextHonor = from.GetInt("nextHonor");
        timeRemaining = from.GetInt("timeRemaining");
        // Three prize slots are filled from the keys res_g, res_s and res_b in that order; each
        // Reward only gets its res string, so its xp, honor and item stay at the Reward defaults
        // of zero.
        reward[0] = new Reward();
        reward[0].res = from.GetUtfString("res_g");
        reward[1] = new Reward();
        reward[1].res = from.GetUtfString("res_s");
        reward[2] = new Reward();
        reward[2].res = from.GetUtfString("res_b");
    }
}

public class LeagueUser
{
    public int place;
    public int prevplace;
    public int lvl;
    public string name;
    public int honor;
    public int power;
    public int gender;

    /// <summary>
    /// Lets a LeagueUser be built without a server object.
    /// </summary>
    public LeagueUser(){}

    public LeagueUser(ISFSObject from)
    {
        place = from.GetInt("curPlace");
        prevplace = from.GetInt("prevPlace");
        lvl = from.GetInt("lvl");
        name = from.GetUtfString("name");
        honor = from.GetInt("honor");
        power = from.GetInt("power");
        gender = from.GetInt("gender");
    }

    /// <summary>
    /// Keys each row by its current place, not by list position, so callers can look a player up by
    /// rank.
    /// </summary>
    public static Dictionary<int, LeagueUser> fromArray(ISFSArray from)
    {
        Dictionary<int, LeagueUser> result = new Dictionary<int, LeagueUser>();
        for (int i = 0; i < from.Count; i++)
        {
            LeagueUser user = new LeagueUser(from.GetSFSObject(i));
            // Duplicate places do not throw: a later row replaces the earlier one, so for two rows
            // both with curPlace 3, only the second remains.
            if (!result.ContainsKey(user.place))
            {
                result.Add(user.place, user);
            }
            else
            {
                result[user.place] = user;
            }
        }
        return result;
    }
}

public class PvPData
{
    public LeagueUser user;
    public int honor;
    public string res;
    public PvPData(LeagueUser u, int h, string r)
    {
        user = u;
        honor = h;
        res = r;
    }
}
