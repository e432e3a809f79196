using UnityEngine;
using System.Collections.Generic;

// In the game scene: the first missions of the list not yet completed, each to be done in one run
public class MissionManager : MonoBehaviour {

	public static MissionManager instance = null;

	public int activeCount = 3;
	public Mission[] missions = {
		new Mission { type = Mission.EMISSION_TYPE.DISTANCE,		goal = 500,		reward = 50,	description = "Run {0} meters" },
		new Mission { type = Mission.EMISSION_TYPE.MUGS,			goal = 50,		reward = 50,	description = "Collect {0} beers" },
		new Mission { type = Mission.EMISSION_TYPE.JUMPS,			goal = 20,		reward = 30,	description = "Jump {0} times" },
		new Mission { type = Mission.EMISSION_TYPE.DASHES,			goal = 3,		reward = 50,	description = "Dash {0} times" },
		new Mission { type = Mission.EMISSION_TYPE.HEARTS,			goal = 10,		reward = 50,	description = "Collect {0} hearts" },
		new Mission { type = Mission.EMISSION_TYPE.DOUBLE_JUMPS,	goal = 10,		reward = 50,	description = "Double jump {0} times" },
		new Mission { type = Mission.EMISSION_TYPE.DISTANCE,		goal = 1000,	reward = 100,	description = "Run {0} meters" },
		new Mission { type = Mission.EMISSION_TYPE.MUGS,			goal = 150,		reward = 100,	description = "Collect {0} beers" },
		new Mission { type = Mission.EMISSION_TYPE.DESTROY,			goal = 5,		reward = 100,	description = "Smash {0} obstacles" }
	};

	List<Mission> activeMissions = new List<Mission>();
	float messageFreeTime;		// when the banner is free for the next mission's message

	void Awake(){
		instance = this;

		for(int i = 0; i < missions.Length && activeMissions.Count < activeCount; i++){
			if(PlayerPrefs.GetInt("MISSION_" + i + "_COMPLETE", 0) == 0){
				activeMissions.Add(missions[i]);
			}
		}
	}

	// Called by GameManager when the run starts
	public void StartMissions(){
		GameManager.Instance.updateMission += CheckMissions;
	}

	void CheckMissions(){
		foreach(Mission m in activeMissions){
			if(m.isComplete || !m.IsAccomplished()) continue;

			m.isComplete = true;

			// one message after the other
			float delay = Mathf.Max(0, messageFreeTime - Time.time);
			messageFreeTime = Time.time + delay + MissionComplete.instance.showTime;

			MissionComplete.instance.ShowMessage(m.GetDescription() + "\n+" + m.reward + " beers", true, delay);
			HUD.Instance.MissionComplete(delay);
			GameManager.Instance.OnMissionComplete(m.reward, delay);
		}
	}

	// Called by GameManager when the player dies: the completed missions make room for the next ones
	public void SaveProgress(){
		foreach(Mission m in activeMissions){
			if(m.isComplete){
				PlayerPrefs.SetInt("MISSION_" + System.Array.IndexOf(missions, m) + "_COMPLETE", 1);
			}
		}
		PlayerPrefs.Save();
	}

	public void FetchMissionText(MissionText[] missionText){
		for(int i = 0; i < missionText.Length; i++){
			if(i < activeMissions.Count){
				Mission m = activeMissions[i];
				missionText[i].description.text = m.GetDescription();
				missionText[i].progress.text = m.isComplete ? "Completed!" : Mathf.Min(m.GetProgress(), m.goal) + "/" + m.goal;
			}else{
				missionText[i].description.text = string.Empty;
				missionText[i].progress.text = string.Empty;
			}
		}
	}
}
