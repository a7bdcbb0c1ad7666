/*
 * When checked, hides its own object and switches a guide hint to the right or left, on the game
 * panel if isGamePanelGuide is set and otherwise on the assigned guidePanel.
 */
using UnityEngine;

public class GuideTrigger : MonoBehaviour
{
    public GuidePanel guidePanel;
    public bool ChangeRight;
    public bool isGamePanelGuide;

    public void CheckGuide()
    {
        // Deactivating first makes the trigger act only once until it is reactivated.
        gameObject.SetActive(false);
        if (isGamePanelGuide)
        {
            if (ChangeRight)
            {
                ((GamePanel)UIManager.Instance.GetPanel(PanelType.GamePanel)).ChangeGuideToRight();
            }
            else
            {
                ((GamePanel)UIManager.Instance.GetPanel(PanelType.GamePanel)).ChangeGuideToLeft();
            }
        }
        else
        {
            if (ChangeRight)
            {
                guidePanel.ChangeGuideToRight();
            }
            else
            {
                guidePanel.ChangeGuideToLeft();
            }
        }

    }
}
