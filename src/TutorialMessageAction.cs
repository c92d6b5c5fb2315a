using UnityEngine;

/// <summary>
/// Step that shows a localized message, named by its code.
/// </summary>
public abstract class TutorialMessageAction : TutorialAction
{
    [SerializeField] protected string m_messageCode = string.Empty;
}
