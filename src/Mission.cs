/*
 * Describes a goal on one statistic of the current run. GetProgress reads that statistic live from
 * GameManager.Instance and its player on every call, so it works only while a game is running, and
 * IsAccomplished compares it with goal. isComplete is not derived from progress, since other code
 * sets it.
 */
using UnityEngine;

// A mission of one run: reach the goal in one of the player's statistics
[System.Serializable]
public class Mission {

	public enum EMISSION_TYPE { DISTANCE, MUGS, JUMPS, DOUBLE_JUMPS, DASHES, HEARTS, DESTROY }

	public EMISSION_TYPE type;
	public int goal;
	public int reward;			// mugs
	public string description;	// {0} is the goal

	public bool isComplete { get; set; }

	public string GetDescription(){
		return string.Format(description, goal);
	}

	public int GetProgress(){
		Player player = GameManager.Instance.player;
		switch(type){
			// The cast truncates, so 499.9 meters gives 499 and a goal of 500 is not yet reached.
			case EMISSION_TYPE.DISTANCE:		return (int)GameManager.Instance.Distance;
			case EMISSION_TYPE.MUGS:			return player.NumMugs;
			case EMISSION_TYPE.JUMPS:			return player.numJump;
			case EMISSION_TYPE.DOUBLE_JUMPS:	return player.numDoubleJump;
			case EMISSION_TYPE.DASHES:			return player.numDash;
			case EMISSION_TYPE.HEARTS:			return player.NumHearts;
			// DESTROY, like any type without a case of its own, reads numDestroy.
			default:							return player.numDestroy;
		}
	}

	public bool IsAccomplished(){
		return GetProgress() >= goal;
	}
}
