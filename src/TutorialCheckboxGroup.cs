/*
 * Ticks child toggles one at a time, in hierarchy order.
 */
using UnityEngine;

public class TutorialCheckboxGroup : MonoBehaviour
{
    private UnityEngine.UI.Toggle[] checkboxes;
    private int tickCount = 0;

    public int TickCount
    {
        get { return tickCount; }
        // Ignores the assigned value: each set ticks the next toggle, and does nothing once every
        // toggle is on.
        set
        {
            if (tickCount < checkboxes.Length)
            {
                checkboxes[tickCount].isOn = true;
                tickCount++;
            }            
        }
    }

    void Awake()
    {
        checkboxes = GetComponentsInChildren<UnityEngine.UI.Toggle>();
    }
}
