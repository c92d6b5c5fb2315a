/*
 * Step completed by tapping one UI widget. It activates that widget for player 0 with a callback
 * that completes the step. Every board tap is rejected and shows a hint instead.
 */
using UnityEngine;

public class TutorialWidgetTap : TutorialTap
{
    [SerializeField] private UIManager.WidgetType m_widgetType;

    public override void OnInitializationComplete()
    {
        base.OnInitializationComplete();

        // Only widget types 0 to 3 are checked, so m_widgetType must be in that range to get a
        // callback.
        for (int i = 0; i < 4; i++)
        {
            if ((UIManager.WidgetType)i == m_widgetType)
            {
                Singleton<UIManager>.Instance.GetWidget((UIManager.WidgetType)i, 0).RegisterCallbackAndActivate(() => Complete = true);
            }
        }

        m_tutorialState.RegisterTapValidator((tile, tappedSelectable) =>
        {
            ShowTalkBubble();
            return false;
        });
    }
}
