using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialStep : MonoBehaviour
{
    [HideInInspector]
    public string m_name = string.Empty;

    public IEnumerable<TutorialStep> GetChildSteps()
    {
        //unity returns children from the transform in the order they appear in the hierarchy,
        //but there may be other types of components (eg messages).
        List<TutorialStep> steps = new List<TutorialStep>();
        foreach (Transform child in transform)
        {
            TutorialStep step = child.GetComponent<TutorialStep>();
            if (step != null)
            {
                steps.Add(step);
            }
        }

        //for steps, we want them to be in alphabetical order
        steps.Sort((a, b) => a.gameObject.name.CompareTo(b.gameObject.name));

        return steps;
    }

    /// <summary>
    /// Depth first: each child is followed by all of its own descendants before its next sibling.
    /// </summary>
    protected IEnumerable<TutorialStep> GetChildStepsRecursively()
    {
        List<TutorialStep> children = new List<TutorialStep>();
        foreach (var child in GetChildSteps())
        {
            children.Add(child);
            children.AddRange(child.GetChildStepsRecursively());
        }

        return children;
    }
}
