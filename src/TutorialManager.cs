using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Root of the tutorial's step hierarchy in the tutorial scene; its descendant actions, depth first,
/// are the steps the tutorial runs.
/// </summary>
public class TutorialManager : TutorialStep
{
    [SerializeField] private string[] m_cardItemIds = new string[0];
    [SerializeField] private Camera m_pointerCamera;
    /// <summary>
    /// When set, every step before this one is skipped to its end as the tutorial starts.
    /// </summary>
    [SerializeField] private TutorialAction m_skipToAction;

    public string[] CardItemIds
    {
        get { return m_cardItemIds; }
    }

    public Camera PointerCamera
    {
        get { return m_pointerCamera; }
    }

    public TutorialAction SkipToAction()
    {
        return m_skipToAction;
    }

    public List<TutorialAction> GetAllSteps()
    {
        return GetChildStepsRecursively().OfType<TutorialAction>().ToList();
    }
}
