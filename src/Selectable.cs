/*
 * Base for selectable objects that gathers the IUserAbility components on its own GameObject, asks
 * each for its target tiles and puts a pooled indicator on every target tile. CreateActionOverlay
 * fills two maps keyed by tile, one with the overlays and one with the ability behind each. Click
 * and CanPerformAbilityOnTile look the tile up in the ability map, so they find an ability only
 * after an overlay was built and before Deselect clears both maps. ActionUseInstance pairs one
 * ability with a copy of its targets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


[AddComponentMenu("AgeOfBooty/Selectable")]
public abstract class Selectable<T> : BaseBehaviour<T>,  ISelectable where T : BaseObject
{
	#region Data Members
    /// <summary>
    /// Serialized so it is set in the inspector; it is read only through AIValue.
    /// </summary>
    [SerializeField]
    private int m_aiValue; 

	protected Dictionary<BaseTile, PooledGameObject> m_overlay = new Dictionary<BaseTile, PooledGameObject>();
	protected Dictionary<BaseTile, ActionUseInstance> m_actions = new Dictionary<BaseTile, ActionUseInstance>();
    /// <summary>
    /// Built on the first GetAbilities call and reused after that, so abilities added to the
    /// GameObject later are not picked up.
    /// </summary>
    private List<IUserAbility> m_cachedAbilities = null;
	#endregion

	#region Constructors
    protected Selectable()
	{

	}
	#endregion

    #region Public Properties
    public int AIValue
    {
        get { return m_aiValue; }
    }
    #endregion
    
	#region ISelectable implementation
    public virtual bool CanPerformAbilities()
    {
        return false;
    }

	public abstract void Select();
    
	protected void CreateActionOverlay(Func<IUserAbility, bool> actionValidator)
	{
		foreach (var action in GetActions(actionValidator))
		{
			foreach (var tile in action.m_tiles)
			{
				// If two abilities target the same tile, the later one in the list replaces the
				// earlier one in both maps.
				var overlay = ObjectPool.Instantiate(action.m_action.GetIndicator(), tile.transform.position, tile.transform.rotation);
				// The rotation copied from the tile is replaced by one that HexWorld derives from
				// the overlay's position.
				overlay.transform.rotation = HexWorld.Instance.RotationFromSpherePos(overlay.transform.position, 0);
				m_overlay[tile] = overlay;
				m_actions[tile] = action;
			}
		}

        //Foreach tile get the indicator to display and then create the indicator prefab on that tile (overlay is the indicator created)
	}

	public virtual void Deselect()
	{
        foreach (var overlayObject in m_overlay.Values)
		{
            ObjectPool.Destroy(overlayObject);
		}

		m_overlay.Clear();
		m_actions.Clear();
	}

    public List<ActionUseInstance> GetActions(Func<IUserAbility, bool> validator)
	{
        List<ActionUseInstance> actions = new List<ActionUseInstance>();
		foreach (IUserAbility ability in GetAbilities(validator))
		{
            // Targets are requested with a null argument, and ActionUseInstance copies them into a
            // list straight away.
            actions.Add(new ActionUseInstance(ability, ability.GetTargets(null)));
		}

        return actions;

	}

    public IEnumerable<IUserAbility> GetAbilities(Func<IUserAbility, bool> validator)
    {
        if (validator == null)
        {
            // A null validator accepts every cached ability.
            validator = act => true;
        }

        if (m_cachedAbilities == null) //if null, call monobehaviour get components, cast to iuserability, add to m_cache abilities
        {
            m_cachedAbilities = new List<IUserAbility>();
            MonoBehaviour[] components = GetComponents<MonoBehaviour>();
            for (int i = 0; i < components.Length; i++)
            {
                IUserAbility ability = components[i] as IUserAbility;
                if (ability != null)
                {
                    m_cachedAbilities.Add(ability);
                }
            }
        }
		
		// Where is lazy, so the validator runs each time the result is enumerated and not when
		// this method returns.
		return m_cachedAbilities.Where(validator);
    }

	public bool CanPerformAbilityOnTile(BaseTile tile)
	{
		IUserAbility ability = FindAction(tile);
		return ability != null && ability.CanPerformAbility();
	}

	/// <returns>The game actions that will happen as a result of this selectable being clicked on the given tile.</returns>
	public virtual GameActionBundle Click(BaseTile tile)
	{
		IUserAbility ability = FindAction(tile);
		if (ability != null && ability.CanPerformAbility())
        {
			var actionBundle = ability.PerformAction(tile);

            // When the player team has a perk, it processes the bundle's actions before the bundle
            // is returned.
            if (GameManager.Instance.PlayerTeam.Perk != null)
            {
                GameManager.Instance.PlayerTeam.Perk.ProcessActions(actionBundle.GetActions());
            }

			return actionBundle;
		}

		// Null means no ability is mapped to this tile or the mapped ability cannot be performed
		// now.
		return null;
	}

    private IUserAbility FindAction(BaseTile tile) 
    {
        IUserAbility theAction = null;
        if (tile != null)
        {
            ActionUseInstance instance = null;
            if (m_actions.TryGetValue(tile, out instance))
            {
                theAction = instance.m_action;
            }
		}

		return theAction;
	}

	private void CacheAbilities()
	{
		if (m_cachedAbilities.Any())
		{
			return; 
		}

	
	}
	#endregion
}

public class ActionUseInstance  
{
    public readonly IUserAbility m_action;
    public readonly IEnumerable<BaseTile> m_tiles;

    public ActionUseInstance(IUserAbility action, IEnumerable<BaseTile> tiles)
    {
        m_action = action;
        // The targets are enumerated once here into a new List, so later changes to the source
        // sequence are not seen.
        m_tiles = new List<BaseTile>(tiles);
    }
}
