using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One state of a match (a turn, a replay, a waiting or end screen). The mode initializes it when
/// it becomes current and ends it when another takes its place.
/// </summary>
public abstract class GameState
{
    public delegate void HandleTapDelegate(BaseTile tappedTile, ISelectable tappedSelectable);
    public delegate void HandleDoubleTapDelegate(BaseTile tappedTile, ISelectable tappedSelectable);
    public delegate void HandleAvatarDoubletapDelegate(BackendPlayer player);

    /// <summary>
    /// Widgets shown through ActivateUI; they are hidden again when the state ends.
    /// </summary>
    private readonly List<Component> m_activatedUI = new List<Component>();

    protected GameMode Mode
    {
        get { return Singleton<GameManager>.Instance.Mode; }
    }

    /// <summary>
    /// Drops the UI callbacks of the previous state; taps are ignored unless a state registers for
    /// them, while double taps go to this state's handlers.
    /// </summary>
    public virtual void Initialize()
    {
        InGameUIWidget.DeregisterUICallbacks();

        Singleton<InputHandler>.Instance.RegisterTapHandler(null);
        Singleton<InputHandler>.Instance.RegisterDoubleTapHandler(HandleDoubleTap);
        Singleton<InputHandler>.Instance.RegisterAvatarDoubleTapHandler(HandleAvatarDoubleTap);
    }

    public virtual void Update()
    {
    }

    public virtual bool PerformingActions()
    {
        return false;
    }

    public virtual void OnStateEnded()
    {
        foreach (Component widget in m_activatedUI)
        {
            if (widget != null)
            {
                widget.gameObject.SetActive(false);
            }
        }
        m_activatedUI.Clear();
    }

    protected void ActivateUI<T>(T widget) where T : Component
    {
        widget.gameObject.SetActive(true);
        m_activatedUI.Add(widget);
    }

    protected virtual void HandleTap(BaseTile tappedTile, ISelectable tappedSelectable)
    {
    }

    protected virtual void HandleDoubleTap(BaseTile tappedTile, ISelectable tappedSelectable)
    {
    }

    protected virtual void HandleAvatarDoubleTap(BackendPlayer player)
    {
    }
}
