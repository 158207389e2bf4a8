/*
 * Holds the match state and whose turn it is, cast from server integers or passed in; neither
 * constructor sets curStep.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
public class battleScene {

    public MatchState state;
	public int curStep;
	public targetEnum curTurn;

    public battleScene(MatchState _s, targetEnum _t)
    {
        state = _s;
        curTurn = _t;
    }

	public battleScene (ISFSObject data)
	{
		state = (MatchState)data.GetInt ("matchstate");
		curTurn = (targetEnum)data.GetInt("curturn");
	}
}
