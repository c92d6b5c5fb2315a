/*
 * Gathers a game object's inspector-set display data and shows it to the UI. Text fields hold keys
 * that are localized through LocalizationManager; the unlocalized name is also what Matches
 * compares. Stat fields hold components found by interface through the PullData context menu, and
 * GetStatInfo reads them only where the interface is present. GetInfoForCardDef walks from a card
 * definition to the provider on its Card component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;

public class ObjectInfoProvider : MonoBehaviour
{
	[SerializeField] string m_displayName;
	[SerializeField] string m_description;
    [SerializeField] string m_shortDescription;
    [SerializeField] string m_earnDescription;
	
	[SerializeField] string m_spriteName;
	[SerializeField] UIAtlas m_spiriteAtlas;
	[SerializeField] string m_backgroundSpriteName;
	[SerializeField] UIAtlas m_backgroundSpriteAtlas;
	
	[SerializeField] Texture m_curseExplanationTexture;
	
	[SerializeField] string m_keywords;
	[SerializeField] MonoBehaviour m_healthInfo;
	[SerializeField] MonoBehaviour m_moveInfo;
	[SerializeField] MonoBehaviour m_damageInfo;
	[SerializeField] MonoBehaviour m_rangeInfo;
	[SerializeField] Card m_defaultCard;
	
	[SerializeField] MonoBehaviour[] m_attributeInfoProviders = new MonoBehaviour[0];
	
	public Card DefaultCard
	{
		get
		{
			return m_defaultCard;
		}
	}

	/// <summary>
	/// Two providers match if they are the same instance or share a non-empty unlocalized display
	/// name; null never matches, and an empty name matches only the same instance.
	/// </summary>
	public bool Matches(ObjectInfoProvider info)
	{
		if (info != null)
		{
			if (info == this)
			{
				return true;
			}




			if (!string.IsNullOrEmpty (m_displayName))
			{
				return m_displayName == info.m_displayName;
			}
		}
		
		return false;
	}


    /// <summary>
    /// Adds an entry only for each stat field whose component implements the matching interface, in
    /// the order health, damage, movement, range. With getInstanceStatus false, current health is
    /// shown as the full total.
    /// </summary>
    public IEnumerable<StatInfo> GetStatInfo(bool getInstanceStatus)
    {
        List<StatInfo> stats = new List<StatInfo>();

        PerformActionIfInterfaceExists<IHealthInfo>(m_healthInfo, (IHealthInfo healthInfo) =>
        {
            int targetFull = healthInfo.GetHealthTotal();
            stats.Add(new StatInfo(BaseObject.Category.Health, healthInfo.GetHealthBase(), targetFull, getInstanceStatus ? healthInfo.GetHealthCurrent() : targetFull ));    
        });

        PerformActionIfInterfaceExists<IDamageInfo>(m_damageInfo, (IDamageInfo damageInfo) =>
            {
                stats.Add(new StatInfo(BaseObject.Category.Damage, damageInfo.GetDamageBase(), damageInfo.GetDamageTotal() ));
            });

        PerformActionIfInterfaceExists<IMoveInfo>(m_moveInfo, (IMoveInfo moveInfo) =>
            {
                stats.Add(new StatInfo(BaseObject.Category.Movement, moveInfo.GetMoveBase(), moveInfo.GetMoveTotal()));
            });

        PerformActionIfInterfaceExists<IRangeInfo>(m_rangeInfo, (IRangeInfo rangeInfo) =>
            {
                stats.Add(new StatInfo(BaseObject.Category.Range, rangeInfo.GetRangeBase(), rangeInfo.GetRangeTotal()));
            });

        return stats;
    }
	public string GetDisplayName()
	{
		return LocalizationManager.Instance.GetString(m_displayName);
	}
	public string GetDisplayNameUnlocalized()
	{
		return m_displayName;
	}
	public string GetDescription()
	{
		return LocalizationManager.Instance.GetString(m_description);
	}
    public string GetShortDescription()
    {
        return LocalizationManager.Instance.GetString(m_shortDescription);
    }
    public string GetEarnDescription()
    {
        return LocalizationManager.Instance.GetString(m_earnDescription);
    }
	public string GetSpriteName()
	{
		return m_spriteName;
	}
	public UIAtlas GetImageAtlas()
	{
		return m_spiriteAtlas;
	}
	public string GetBackgroundSpriteName()
	{
		return m_backgroundSpriteName;
	}
	public UIAtlas GetBackgroundSpriteAtlas()
	{
		return m_backgroundSpriteAtlas;
	}
	
	/// <summary>
	/// Returns one line for each non-empty attribute. Every array entry must implement
	/// IAttributeInfo, because the cast result is used without a null check; PullData fills the
	/// array only with such components.
	/// </summary>
	public string GetKeywords()
	{
		var builder = new StringBuilder();
		foreach(var interf in m_attributeInfoProviders)
		{
			var attribInfo = interf as IAttributeInfo;
			var attrib = attribInfo.GetAttribute();
			if(!string.IsNullOrEmpty(attrib))
				builder.AppendLine(attrib);
		}
		
		return builder.ToString();
	}
	
	/// <summary>
	/// An ExpireComponent count of 0 or 1 gets a fixed sentence and larger counts get the number;
	/// with no ExpireComponent the result is an empty string.
	/// </summary>
	public string GetTurnsLeft()
	{
		var expireComponent = GetComponent<ExpireComponent>();
		if (expireComponent != null)
		{
			if (expireComponent.m_numTurns == 0)
			{
				return "Expires at the end of this turn.";
			}
			else if (expireComponent.m_numTurns == 1)
			{
				return "Expires at the end of your opponent's turn.";
			}
			else
			{
				return string.Format("Expires in {0} turns", expireComponent.m_numTurns);
			}
		}
		return string.Empty;
	}
	
    	/// <summary>
    	/// Runs the action only when the component is present and implements T; otherwise the stat
    	/// is skipped without error.
    	/// </summary>
    	private void PerformActionIfInterfaceExists<T>(MonoBehaviour monoBehavior, Action<T> action) where T : class
        {
            if (monoBehavior != null)
            {
                var interfaceAsT = monoBehavior as T;
                if (interfaceAsT != null)
                {
                    action(interfaceAsT);
                }
            }
        }
		
	/// <summary>
	/// Inspector context-menu action. Attribute providers whose attribute is empty when it runs are
	/// left out of the stored array.
	/// </summary>
	[ContextMenu("Find Stat Components")]
	private void PullData()
	{
		m_healthInfo = FindStatMonoBehavior<IHealthInfo>();
		m_moveInfo = FindStatMonoBehavior<IMoveInfo>();
		m_damageInfo = FindStatMonoBehavior<IDamageInfo>();
		m_rangeInfo = FindStatMonoBehavior<IRangeInfo>();
		m_attributeInfoProviders = Util.GetComponentsWithInterface<IAttributeInfo>(gameObject)
											 .Where(obj => !string.IsNullOrEmpty(obj.GetAttribute()))
											 .Select( obj=> obj as MonoBehaviour).ToArray();
	}
	
	/// <summary>
	/// Looks on the default card's object when one is set, otherwise on this object. It returns the
	/// cost of the first component implementing IPrimaryAbility, or 0 if none does.
	/// </summary>
	public int FindActionPoints()
	{
		var actionPointsObject = m_defaultCard != null ? m_defaultCard.gameObject : gameObject;
		var components = actionPointsObject.GetComponents(typeof(MonoBehaviour));
		foreach(var component in components)
		{
			var primaryAbility = component as IPrimaryAbility;
			if(primaryAbility != null)
				return primaryAbility.ActionPointCost;
		}
		
		return 0;
	}
	
	private MonoBehaviour FindStatMonoBehavior<T>() where T : class
	{	
		return Util.GetInterfaceAsComponent<T>(gameObject) as MonoBehaviour;
	}
	
	public Texture GetCurseExplanationTexture()
	{
		return m_curseExplanationTexture;
	}
	
	/// <summary>
	/// Returns null when the definition is not a CardDefinition, has no Card object, or that object
	/// has no Card component.
	/// </summary>
	public static ObjectInfoProvider GetInfoForCardDef(InventoryItemDefinition def)
	{
		var or = def as CardDefinition;
		if(or != null)
		{
			var card = or.Card;
			if(card != null)
			{
				var cardScript = card.GetComponent<Card>();
				if(cardScript != null)
					return cardScript.Info;
			}
		}
		
		return null;
	}
}
