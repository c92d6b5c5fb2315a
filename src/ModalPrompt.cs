using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ModalPrompt : Prompt
{
    /// <summary>
    /// Gap in world units left between one stacked prompt and the next one behind it.
    /// </summary>
    private const float PromptSpacing = 10f;
    /// <summary>
    /// Tried in this order; the first layer that has a camera sets the depth origin for stacking.
    /// </summary>
    private static readonly string[] ModalPromptLayerNames = new[] { "NGUITopmost", "GUI" };

    /// <summary>
    /// Keeps track of all the currently open modal prompts so we can line them up AND handle backbutton presses
    /// </summary>
    private static readonly List<ModalPrompt> OpenModalPrompts = new List<ModalPrompt>();

    [SerializeField]
    private bool m_darkenBackground = true;

    [SerializeField]
    private bool m_tapOutsideToDismiss = true;

    private static int s_ordinalAllocator = 0;
    private readonly int m_creationOrdinal;

    private Bounds m_bounds;
    private GameObject m_modalBackground;
    private readonly List<Panel> m_ChildPanels = new List<Panel>();

    protected ModalPrompt()
    {
        // Pre-increment means the first prompt gets ordinal 1.
        m_creationOrdinal = ++ModalPrompt.s_ordinalAllocator;
    }

    // Returns true iff at least one modal prompt is open
    public static bool AreThereCurrentlyOpenModalPrompts()
    {
        return OpenModalPrompts.Any();
    }

    public static string GetOpenModalPromptNames()
    {
        var names = string.Empty;
        foreach (var prompt in OpenModalPrompts)
        {
            // Each name is prepended, so the result lists the newest prompt first.
            names = string.Format("{0}{1}{2}", prompt.gameObject.name, Environment.NewLine, names);
        }

        return names;
    }

    public void Awake()
    {
        // Child panels are collected before base.Awake, because base.Awake hides the whole object.
        m_ChildPanels.AddRange(GetComponentsInChildren<Panel>());
        base.Awake();
    }

    protected virtual void Start()
    {
        var modalBackgroundPrefab = Resources.Load("UI/ModalBackground") as GameObject;
        // The background is added as a sibling under the parent, not as a child, so the prompt's
        // scale transition does not resize it.
        m_modalBackground = NGUITools.AddChild(transform.parent.gameObject, modalBackgroundPrefab.gameObject);
        var backgroundCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        m_bounds = NGUIMath.CalculateRelativeWidgetBounds(backgroundCamera.transform, transform);

        // set up z ordering
        m_modalBackground.transform.localPosition = transform.localPosition + Vector3.forward * (m_bounds.size.z + 5);

        // only turn on dark background if this prompt specifies it and 
        //  if there isn't a splashscreen loaded
        var splashScreenLoaded = UI.GetSplashScreen() != null;
        foreach (var sprite in m_modalBackground.GetComponentsInChildren<UISprite>())
        {
            // The background stays and still takes taps even when its sprites are hidden.
            sprite.enabled = m_darkenBackground && splashScreenLoaded == false;
        }

        // associate modal background click with closing it if specifed
        if (m_tapOutsideToDismiss)
        {
            // hook up modal background to closing the prompt
            var evt = m_modalBackground.GetComponentInChildren<UIButtonMessage>();
            // Taps on the background send "Close" to this prompt, and the prompt runs its full
            // close path.
            evt.functionName = "Close";
            evt.target = gameObject;
        }

        OrganizeModalStackPanels();
    }

    public override void Show()
    {
        // Remove then Add moves a prompt that is shown again to the top, and it never gets listed
        // twice.
        ModalPrompt.OpenModalPrompts.Remove(this);
        ModalPrompt.OpenModalPrompts.Add(this);

        OrganizeModalStackPanels();        

        base.Show();
    }

    protected override void HideInternal(bool destroyWhenDone)
    {
        // The result is discarded, so this has no effect on the order.
        VerifyZOrder(this, true);

        // The prompt leaves the stack before its fade-out, so the prompts that remain are laid out
        // again at once.
        ModalPrompt.OpenModalPrompts.Remove(this);
        OrganizeModalStackPanels();

        base.HideInternal(destroyWhenDone);
    }

    public override void OnDestroy()
    {
        // destroy the modal background
        if (m_modalBackground != null)
        {
            // The background is a sibling and would outlive the prompt unless it is destroyed
            // here.
            UnityEngine.Object.Destroy(m_modalBackground);
            m_modalBackground = null;
        }

        // verify the z ordering is correct
        VerifyZOrder(this, false);

        // remove myself from the list of currently open prompt
        ModalPrompt.OpenModalPrompts.Remove(this);

        base.OnDestroy();
    }

    private bool VerifyZOrder(ModalPrompt expectedTopmost, bool assert)
    {
        var topmostPrompt = OpenModalPrompts.LastOrDefault();

        var responseGood = expectedTopmost == topmostPrompt;

        return responseGood;

    }

    private string DescribeModalPrompt(ModalPrompt prompt)
    {
        var name = "null";
        if (prompt != null)
        {
            name = string.Format("Ordinal #{0} [{1}]", prompt.m_creationOrdinal, prompt.name);
        }

        return name;
    }

    public static void CloseAll()
    {
        // Get a list of all open prompts, reversed in order (start with the most recently opened)
        var openPrompts = Enumerable.Reverse(OpenModalPrompts).ToArray();

        // Say Goodbye and move on to the next one
        foreach (var prompt in openPrompts)
        {
            prompt.Close();
        }
    }

    private static void OrganizeModalStackPanels()
    {
        // find which layer we're going to use and then the camera that corresponds to it
        string layerStr = ModalPrompt.ModalPromptLayerNames.FirstOrDefault(name => (NGUITools.FindCameraForLayer(LayerMask.NameToLayer(name)) != null));
        // If neither layer has a camera, layerStr is null and cam is null, and the next line
        // throws.
        Camera cam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer(layerStr));
        float maxDepth = cam.transform.position.z;

        // Start from the oldest prompt, work our way up
        foreach (var prompt in OpenModalPrompts)
        {
            // lay this prompt out
            var promptPosition = prompt.transform.localPosition;
            // The oldest prompt sits at the camera's z, and each newer prompt is placed nearer the
            // camera.
            prompt.transform.localPosition = new Vector3(promptPosition.x, promptPosition.y, maxDepth);

            // alter max depth for the next one
            maxDepth -= prompt.m_bounds.extents.z + PromptSpacing;
        }
    }

    public override void OnBackPressed()
    {
        this.Close();
    }

    public static void OnBackButtonPressed()
    {
        // The back button does nothing when no modal prompt is open.
        if (ModalPrompt.OpenModalPrompts.Count > 0)
        {
            ModalPrompt.OpenModalPrompts[ModalPrompt.OpenModalPrompts.Count - 1].OnBackPressed();
        }
    }
}
