/*
 * Shows or hides the pause panel and its white backdrop through HUD and fills the mission texts on
 * showing; the restart and main menu buttons forward to GameManager.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class PauseMenu : MonoBehaviour
{
    public MissionText[] missionText;
    
    private void Start()
    {
    }

    private void Update()
    {
    }

    public void Show(bool show)
    {
        // Toggles the panel that HUD references rather than this object's own gameObject.
        HUD.Instance.white_background.SetActive( show );
        HUD.Instance.pauseMenu.gameObject.SetActive(show);
        if ( show )
            MissionManager.instance.FetchMissionText(missionText);
    }

    public void Restart()
    {
        GameManager.Instance.RestartLevel();
    }

    public void GoToMainMenu()
    {
        GameManager.Instance.RestartApp();
    }
}
