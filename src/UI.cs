using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wrapper class for managing prompts and panels.
/// </summary>
public static class UI
{
  //===================================================================================================================
  private const float k_UIPanelOffset = 10.0f;
  /// <summary>
  /// Prompts start this far in front of ordinary panels in depth, so a prompt stack never
  /// interleaves with the panel stack.
  /// </summary>
  private const float k_PromptOffset = 200.0f;

  //===================================================================================================================
  private static readonly List<Panel> s_panels = new List<Panel>();
  /// <summary>
  /// Registered by prompt anchors. The order of registration matters: the first anchor is the
  /// fallback when no anchor shares the prefab's layer.
  /// </summary>
  private static List<PromptAnchor> m_PromptAnchors = new List<PromptAnchor>();

  //===================================================================================================================
  public static Panel CreatePanel(GameObject parent, Panel panelPrefab)
  {
    // NGUITools.AddChild parents the instance under parent. Every object in the new hierarchy is
    // then moved onto the parent's layer so the parent's camera renders it.
    GameObject panelObject = NGUITools.AddChild(parent, panelPrefab.gameObject);

    Util.ApplyToHierarchy(panelObject, (element) =>
      {
        element.layer = parent.layer;
      });

    Panel panel = panelObject.GetComponent<Panel>();
    // Runs after the layer fix-up, so the panel initialises with its final layer already set.
    panel.OnPanelCreated();

    return panel;
  }

  //===================================================================================================================
  public static Prompt CreatePrompt(Prompt promptPrefab)
  {
    // The first anchor is taken as a fallback. A later anchor wins only if its layer matches the
    // prefab. With an empty anchor list nothing is created and null is returned.
    PromptAnchor anchor = null;
    foreach (PromptAnchor element in m_PromptAnchors)
    {
      // If no anchor is available at all, use first available one, regardless of layer mismatching.
      if (anchor == null)
      {
        anchor = element;
      }
      // If anchor with same layer is available, break the loop and use it instead, else continue.
      else if (element.gameObject.layer == promptPrefab.gameObject.layer)
      {
        anchor = element;
        break;
      }
    }

    Prompt prompt = null;
    if (anchor == null)
    {
      Debug.LogError(string.Format("A PromptAnchor does not exist for the specified Prompt: {0}", promptPrefab.name));
    }
    else
    {
      // The cast yields null if the prefab's Panel component is not a Prompt.
      prompt = CreatePanel(anchor.gameObject, promptPrefab) as Prompt;
    }

    return prompt;
  }

  //===================================================================================================================
  public static void DestroyPanel(Panel panel)
  {
    if (panel != null)
    {
      GameObject panelObject = panel.gameObject;

      Util.ApplyToHierarchy(panelObject, (element) =>
        {
          // Call OnMarkedForDestroy() for every panel in the object hierarchy being destroyed.
          Panel pnl = element.GetComponent<Panel>();
          if (pnl != null)
          {
            pnl.OnMarkedForDestroy();
          }
        });

      // Unity will destroy the piece of panel chain by calling OnDestroy.
      Object.Destroy(panelObject);
    }
  }

  //===================================================================================================================
  public static Vector3 WorldToScreen(Camera camera, Vector3 worldPos)
  {
    UIRoot root = GetRoot();
    Vector3 screenPos = camera.WorldToScreenPoint(worldPos);
    // In manual sizing, screen pixels are scaled into NGUI's virtual resolution. For example, a
    // 2048x1536 screen with manualHeight 768 gives factors of 0.5 on both axes.
    if (!root.automatic)
    {
      float factorX = GetScreenWidth() / (float)Screen.width;
      float factorY = GetScreenHeight() / (float)Screen.height;
      screenPos.x *= factorX;
      screenPos.y *= factorY;
      return screenPos;
    }
    // In auto-sizing mode, NGUI will be already scaled to the size of the screen.
    // Therefore we don't need to perform any additional scaling.
    return screenPos;
  }
  //===================================================================================================================
  public static int GetScreenWidth()
  {
    UIRoot root = GetRoot();
    if (!root.automatic)
    {
      // The width is derived from the real aspect and the fixed virtual height, so it keeps the
      // screen's proportions. For example, 1.333 * 768 = 1024.
      return (int)(GetScreenAspect() * root.manualHeight);
    }
    return Screen.width;
  }
  //===================================================================================================================
  public static int GetScreenHeight()
  {
    UIRoot root = GetRoot();
    if (!root.automatic)
    {
      return root.manualHeight;
    }
    return Screen.height;
  }
  public static float GetScreenAspect()
  {
    return (float)Screen.width / (float)Screen.height;
  }
  public static Vector3 GetRootScale()
  {
      return GetRoot().transform.localScale;
  }
  //===================================================================================================================
  public static Prompt CreatePromptAndShow(Prompt promptPrefab)
  {
    // CreatePrompt returns null when no anchor exists, so Show would then throw.
    Prompt prompt = CreatePrompt(promptPrefab);
    prompt.Show();
    return prompt;
  }

  /// <summary>
  /// Creates an alert prompt containing <c>title</c> and <c>body</c>
  /// as well as an 'OK' button.
  /// <param><c>dismissCallback</c> defines the callback to be called
  /// after the prompt has been dismissed.</param>
  /// </summary>
  public static System.Collections.IEnumerator BlockingAlert(string title, string body, System.Action dismissCallback = null)
  {
    // The alert's own dismiss callback calls dismissCallback and sets closed. The coroutine only
    // ends once closed is set.
    bool closed = false;
    Alert(title, body, () => { closed = true; if (dismissCallback != null) dismissCallback(); });
    while (!closed)
    {
      yield return null;
    }
  }

  /// <summary>
  /// Creates an alert prompt containing <c>title</c> and <c>body</c>
  /// as well as an 'OK' button.
  /// <param><c>dismissCallback</c> defines the callback to be called
  /// after the prompt has been dismissed.</param>
  /// </summary>
  public static AlertPrompt Alert(string title, string body, System.Action dismissCallback = null)
  {
    Debug.LogWarning(string.Format("UI Alert: {0} {1}", title, body));
    GameObject alertPromptPrefabObj = Resources.Load("UI/AlertPrompt") as GameObject;
    Prompt alertPromptPrefab = alertPromptPrefabObj.GetComponent<Prompt>();
    AlertPrompt alertPrompt = CreatePrompt(alertPromptPrefab) as AlertPrompt;
    alertPrompt.SetupAndShow(title, body, dismissCallback);
    return alertPrompt;
  }

  /// <summary>
  /// Creates a alert prompt containing <c>title</c> and <c>body</c>
  /// as well as two buttons with titles determined by <c>confirmButtonTitle</c>
  /// and <c>cancelButtonTitle</c>. <param><c>dismissCallback</c>
  /// determines what will happen when the confirm button is pressed, when the
  /// cancel button is pressed, or when the prompt otherwise goes away (e.g.
  /// by auto timer) - i.e. what the player's choice was</param>
  /// </summary>
  public static Alert2ButtonPrompt AlertConfirmCancel(string title, string body, string confirmButtonTitle,
                                                            string cancelButtonTitle, System.Action<bool> dismissCallback = null)
  {
    Debug.LogWarning(string.Format("UI Alert: {0} {1}", title, body));
    GameObject alertPromptPrefabObj = Resources.Load("UI/Alert2ButtonPrompt") as GameObject;
    Prompt alertPromptPrefab = alertPromptPrefabObj.GetComponent<Prompt>();
    Alert2ButtonPrompt alertPrompt = CreatePrompt( alertPromptPrefab ) as Alert2ButtonPrompt;
    alertPrompt.SetupAndShow(title, body, confirmButtonTitle, cancelButtonTitle, dismissCallback);
    return alertPrompt;
  }

  /// <summary>
  /// Creates a GenericDialog containing <c>title</c> and <c>body</c>
  /// <param><c>choiceCallback</c> determines what will happen when the dialog
  /// buttons are pressed, when the cancel button is pressed, or when the prompt otherwise goes away (e.g.
  /// by auto timer) - i.e. what the player's choice was</param>
  /// </summary>
  public static GenericDialogPrompt ShowGenericDialogPrompt(string title, string body, System.Action<bool> choiceCallback, float interactivityDelay = 0.0f, bool isDeselectable = false)
  {
    GameObject alertPromptPrefabObj = Resources.Load("UI/GenericDialogPrompt") as GameObject;
    Prompt prompt = alertPromptPrefabObj.GetComponent<Prompt>();
    GenericDialogPrompt genericDialog = CreatePrompt( prompt ) as GenericDialogPrompt;

    if (isDeselectable)
    {
      genericDialog.MakeDeselectable();
    }

    genericDialog.m_header.text = LocalizationManager.Instance.GetString(title);
    genericDialog.m_body.text = LocalizationManager.Instance.GetString(body);
    genericDialog.Show();
    genericDialog.Initialize(choiceCallback, interactivityDelay);

    return genericDialog;
  }

  //===================================================================================================================
  /// <summary>
  /// Creates a prompt indicating something is loading
  /// </summary>
  public static LoadingPrompt Loading(string title, string body)
  {
    GameObject loadingPromptPrefabObj = Resources.Load("UI/LoadingPrompt") as GameObject;
    Prompt loadingPromptPrefab = loadingPromptPrefabObj.GetComponent<Prompt>();
    LoadingPrompt loadingPrompt = UI.CreatePrompt(loadingPromptPrefab) as LoadingPrompt;
    loadingPrompt.SetupAndShow(title, body);
    return loadingPrompt;
  }
  //===================================================================================================================
  /// <summary>
  /// Automatically link the modal prompt back button to a UICloseButton.
  /// This allows the prompt to hook into the UI.GoBack() system.
  /// </summary>
  public static ModalPrompt EmptyModalPrompt()
  {
    GameObject empty = Resources.Load("UI/EmptyPrompt") as GameObject;
    ModalPrompt result = UI.CreatePrompt(empty.GetComponent<Prompt>()) as ModalPrompt;
    result.Show();
    return result;
  }

  /// <summary>
  /// Waits for a prompt to be closed, indicating that the player has
  /// made a choice. For instance, it's common to want to wait for a
  /// dialog box-style prompt to be dismissed before doing something
  /// else.
  /// While this method uses a WaitForEndOfFrame instance, make sure
  /// that you're OK with potentially waiting indefinitely to leave
  /// this coroutine. You may opt to use something like WaitForCondition,
  /// which ends after a specified amount of time.
  /// In Javascript, this functionality is provided by the 'await' keyword.
  /// </summary>
  /// <param name="prompt">The prompt to wait for.</param>
  public static IEnumerator WaitForPromptToGoAway(Prompt prompt)
  {
    WaitForEndOfFrame wait = new WaitForEndOfFrame();
    // Unity's overloaded null check makes a destroyed prompt compare equal to null, which ends the
    // wait.
    while (prompt != null)
    {
      yield return wait;
    }
  }

  /// <summary>
  /// Waits until a predicate function returns true. This is provided to be
  /// akin to the 'await' feature of Javascript or similar async programming
  /// models.
  /// </summary>
  /// <param name="maxSecondsToWait">Maximum seconds to wait before giving up</param>
  /// <param name="predicate">The predicate to check</param>
  public static IEnumerator WaitForCondition(float maxSecondsToWait, System.Func<bool> predicate)
  {
    WaitForEndOfFrame wait = new WaitForEndOfFrame();
    // The timeout uses wall-clock time, not Time.time, so it keeps running while the game is
    // paused or time-scaled.
    System.DateTimeOffset timeout = System.DateTimeOffset.Now.AddSeconds(maxSecondsToWait);

    // The predicate is not evaluated once the timeout passes. The coroutine gives no sign of
    // whether it ended by timeout or by success.
    while (System.DateTimeOffset.Now < timeout && !predicate())
    {
      yield return wait;
    }
  }

  //===================================================================================================================
  public static bool AddPanel(Panel panel)
  {
    bool result = false;
    if (panel != null)
    {
      lock (s_panels)
      {
        s_panels.Add(panel);
      }

      if (panel.LogPanelViews)
      {
        MetricsManager.Log(new DataMetricNavigation(DataMetric.UIEventType.ScreenLoad, panel.NormalizedName));      
      }
      result = true;
    }
    return result;
  }

  //===================================================================================================================
  public static bool RemovePanel(Panel panel)
  {
    bool result = false;
    Panel topPanel = null;
    lock(s_panels)
    {
      // Determine element to be removed.
      int index = s_panels.LastIndexOf(panel);
      if (index >= 0)
      {
        // Determine which panel to see next when this panel is closed.
        if (index > 0)
        {
          // The panel below the removed one becomes the visible one, and its view is logged as a
          // new screen load.
          topPanel = s_panels[index - 1];
        }

        // Actually remove the panel.
        s_panels.RemoveAt(index);
        result = true;
      }
    }

    // Log new top screen - there may not necessarily be one
    if (topPanel != null && topPanel.LogPanelViews)
    {
      MetricsManager.Log(new DataMetricNavigation(DataMetric.UIEventType.ScreenLoad, topPanel.NormalizedName));
    }

    return result;
  }

  //===================================================================================================================
  public static void AddPromptAnchor(PromptAnchor anchor)
  {
    m_PromptAnchors.Add(anchor);
  }

  //===================================================================================================================
  public static void RemovePromptAnchor(PromptAnchor anchor)
  {
    m_PromptAnchors.Remove(anchor);
  }

  //===================================================================================================================
  private static UIRoot GetRoot()
  {
    // Assumes at least one UIRoot exists. With none, this throws.
    return UIRoot.list[0];
  }

  /// <summary>
  /// All panels are given a position from given offset. We avoid collision by considering depth of other panels in stack.
  /// </summary>
  /// <returns>The next panel depth.</returns>
  /// <param name="panelObject">Panel object.</param>
  /// <param name="considerPrompts"> This method is used by both Panel and Prompt creation methods. If true, it begins
  /// with the lowest depth for prompts, which prompts considers one that are previously put into stack and vice-versa.
  /// </param>
  private static float GetNextPanelDepth(GameObject panelObject, bool considerPrompts)
  {
    // Naturally, prompts come in from a more negative position, so we need to determine presence of prompts as well.
    float nextDepth = (considerPrompts)? -k_PromptOffset: 0.0f;

    // To avoid exceptions while enumerating (i.e. modifying), we make and iterate over an immutable copy.
    foreach (Panel panel in s_panels.ToArray())
    {
      // Exclude kind of a depth we don't want in this method.
      if (considerPrompts && !(panel is Prompt))
      {
        continue;
      }

      if (!considerPrompts && (panel is Prompt))
      {
        continue;
      }

      // If this panel is being deleted, skip it.
      if (panel.IsBeingDeleted)
      {
        continue;
      }

      // If a panel being destroyed OR a newly created panel is in the queue, skip it.
      if (panel.gameObject == panelObject)
      {
        continue;
      }

      // If a panel is a child, traverse all the way to the root, to check whether one's parent is panelObject.
      bool isPrefab = false;
      Transform parent = panel.gameObject.transform.parent;
      // This skips any panel nested under panelObject, so a panel's own sub-panels don't push it
      // further back.
      while (parent != null && !isPrefab)
      {
        isPrefab = (parent.gameObject == panelObject);
        parent = parent.parent;
      }

      // If it was one of panelObject's children, skip it.
      if (isPrefab)
      {
        continue;
      }

      // A panel's z should be equal to the root plus all parents up the chain
      float depth = panel.gameObject.transform.localPosition.z;
      parent = panel.gameObject.transform.parent;
      while(parent != null)
      {
        depth += parent.localPosition.z;
        parent = parent.parent;
      }

      // The frontmost value is the most negative one. Because of <=, the result never exceeds the
      // start value of 0 or -200.
      if (depth <= nextDepth)
      {
        // Find actual next depth.
        nextDepth = depth;
      }
    }

    // Actual depth should be a little further back so that colliders don't fight.
    nextDepth -= k_UIPanelOffset;

    return nextDepth;
  }

  //===================================================================================================================
  public static SplashScreen CreateSplashScreen(float initialAlpha, SplashScreen.SplashScreenType screenType)
  {
    // Interstitials are downgraded to the logo screen when the player has turned them off. The
    // later tip check then sees the downgraded type.
    if (screenType == SplashScreen.SplashScreenType.Interstitial
        && !PlayerGameSettingsManager.Instance.Settings.IsFlagSet(PlayerGameSettings.SettingFlags.ShowInterstitials))
    {
      screenType = SplashScreen.SplashScreenType.GameLogoStartScreen;
    }

    GameObject prefab = Resources.Load("UI/SplashScreen") as GameObject;
    GameObject splashScreenObject = Object.Instantiate(prefab, new Vector3(100.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
    // The splash screen survives scene loads and must be destroyed explicitly. Later code finds it
    // through its tag.
    Object.DontDestroyOnLoad(splashScreenObject);

    SplashScreen splashScreen = splashScreenObject.GetComponent<SplashScreen>();
    splashScreen.SetScreenType(screenType);
    splashScreen.SetText(AssetBundleManager.GetAssetBundleLoadingString());
    splashScreen.SetAlpha(initialAlpha);

    if (screenType == SplashScreen.SplashScreenType.Interstitial)
    {
      splashScreen.GetNextTip();
    }

    return splashScreen;
  }

  public static SplashScreen GetSplashScreen()
  {
    // Returns null when no object tagged SplashScreen exists.
    GameObject splashScreenObject = GameObject.FindGameObjectWithTag("SplashScreen");
    if (splashScreenObject != null)
    {
      SplashScreen splashScreen = splashScreenObject.GetComponent<SplashScreen>();
      return splashScreen;
    }
    else
    {
      return null;
    }
  }
}
