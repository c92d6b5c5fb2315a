/*
 * The base flow for setting up a match, starting at captain (avatar) selection. Initialize pushes
 * the avatar-selection panel and hands it this class's callbacks for populating the carousel,
 * highlighting, descriptions, difficulty and moving on. Subclasses supply the next step through
 * AvatarSelectionScreen_OnNext. The carousel order comes from GetOrderedAvatars. It gathers
 * unlocked avatars, avatars sold in products, then all remaining avatars, and sorts the result by
 * AvatarIndex and then by name. m_currentAvatar decides which entry is centered, and it is set to
 * the first entry if it is still null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class MatchBuilder
{
	protected AvatarDefinition m_currentAvatar;

	protected DeckConfig m_currentDeckConfig;

	/// <summary>
	/// Defaults to false. Subclasses can override it.
	/// </summary>
	protected virtual bool ShowSinglePlayerStars
	{
		get
		{
			return false;
		}
	}

	public virtual void Initialize()
	{
		Singleton<AobPanelManager>.Instance.CreateAndPushFlow<AvatarSelectionPanel>(Singleton<AobPanelManager>.Instance.PanelPrefabs.Avatars_Select, delegate(AvatarSelectionPanel avatarSelectionPanel)
		{
			avatarSelectionPanel.Initialize(AvatarSelectionScreen_OnNext, InitializeAvatarSelectionCarousel, AvatarSelectionScreen_HighlightCenteredAvatar, AvatarSelectionScreen_AvatarSelectionDescription, AvatarSelectionScreen_GetDifficulty);
		});
	}

	protected abstract void AvatarSelectionScreen_OnNext(AvatarDefinition avatarDefinition);

	protected void ReturnToGamesList()
	{
		// Panels are popped until a GameListPanel is on top or only one panel is left. If none was
		// reached, a games list is pushed, so the flow always ends on a refreshed games list.
		while (!(Singleton<AobPanelManager>.Instance.CurrentPanel is GameListPanel) && Singleton<AobPanelManager>.Instance.NumPanelsOnStack > 1)
		{
			Singleton<AobPanelManager>.Instance.PopFlow();
		}
		if (!(Singleton<AobPanelManager>.Instance.CurrentPanel is GameListPanel))
		{
			Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Games_List);
		}
		Singleton<AobPanelManager>.Instance.RefreshGamesList();
	}

	public static string GetMutiplayerLocked(AvatarDefinition avatarDefinition)
	{
		bool unowned;
		bool locked;
		GameSession.Products.GetAvatarUsageStatus(avatarDefinition, out unowned, out locked);
		// The unlock text is built only for a locked captain (unowned and not for sale); otherwise
		// the result is empty.
		if (locked)
		{
			string unlockFormat = LocalizationManager.Instance.GetString(avatarDefinition.UnlockCaptainDescription);
			string captainName = LocalizationManager.Instance.GetString(avatarDefinition.DisplayName);
			return string.Format(unlockFormat, captainName);
		}
		return string.Empty;
	}

	protected virtual IEnumerable<AvatarDefinition> GetOrderedAvatars()
	{
		List<AvatarDefinition> list = new List<AvatarDefinition>();
		list.AddRange(GameSession.Products.UnlockedAvatars);
		List<BackendProduct> avatarProducts = GameSession.Products.GetAvatarProducts();
		// A product is skipped only when one of its failed restrictions is a TodayRestriction.
		// Products that fail other restrictions are still listed.
		foreach (BackendProduct product in avatarProducts)
		{
			IEnumerable<IProductRestriction> failedRestrictions = null;
			if (!product.Restrictions.MeetsRestrictions(out failedRestrictions) && Enumerable.Any(failedRestrictions, (IProductRestriction restriction) => restriction is TodayRestriction))
			{
				continue;
			}
			if (product.Items == null || product.Items.Length == 0)
			{
				Debug.LogError("Product " + product.Name + " has no items?");
				continue;
			}
			// Only the product's first item is used. Its avatar is added only if it is not already
			// in the list, which keeps each avatar once.
			ItemId itemId = product.Items[0].ItemId;
			AvatarDefinition avatarDefinition = GameSession.Products.FindItemDefinition(itemId) as AvatarDefinition;
			if (avatarDefinition != null && !Enumerable.Any(list, (AvatarDefinition entry) => entry == avatarDefinition))
			{
				list.Add(avatarDefinition);
			}
		}
		// Except returns distinct elements not already in the list, so this adds every remaining
		// avatar once.
		IEnumerable<AvatarDefinition> second = Enumerable.Except(GameSession.Products.Avatars, list);
		list.AddRange(second);
		// The sort replaces the insertion order. The steps above only decide which avatars appear.
		list.Sort(SortByFaction);
		return list;
	}

	private static int SortByFaction(AvatarDefinition a, AvatarDefinition b)
	{
		// AvatarIndex is compared first, and display names only break ties. For example, index 1
		// sorts before index 2 whatever the names, and two index-3 avatars sort by string.Compare
		// of their names.
		if (a.AvatarIndex > b.AvatarIndex)
		{
			return 1;
		}
		if (a.AvatarIndex < b.AvatarIndex)
		{
			return -1;
		}
		return string.Compare(a.DisplayName, b.DisplayName);
	}

	protected virtual void InitializeAvatarSelectionCarousel(Carousel carousel, AvatarListVisual avatarListVisualPrefab)
	{
		GameObject objectToCenterOn = null;
		foreach (AvatarDefinition item in GetOrderedAvatars())
		{
			AvatarListVisual avatarListVisual = carousel.AddChild(avatarListVisualPrefab, false);
			InitializeAvatarListVisual(item, avatarListVisual);
			// The first avatar in the sorted order becomes the current one when none is set, so
			// the carousel always centers on some entry if the list is not empty.
			if (m_currentAvatar == null)
			{
				m_currentAvatar = item;
			}
			if (item == m_currentAvatar)
			{
				objectToCenterOn = avatarListVisual.gameObject;
			}
		}
		if (objectToCenterOn != null)
		{
			carousel.CenterOnChild(objectToCenterOn);
		}
	}

	protected virtual void InitializeAvatarListVisual(AvatarDefinition avatarDefinition, AvatarListVisual avatarListVisual)
	{
		bool unowned;
		bool locked;
		GameSession.Products.GetAvatarUsageStatus(avatarDefinition, out unowned, out locked);
		avatarListVisual.Initialize(avatarDefinition, locked, unowned, AvatarSelectionScreen_OnNext);
		// Visuals are shown as locked for a locked captain (unowned and not for sale).
		if (locked)
		{
			avatarListVisual.ShowAsLocked();
		}
	}

	protected virtual bool AvatarSelectionScreen_HighlightCenteredAvatar(AvatarDefinition avatarDefinition)
	{
		if (avatarDefinition != null)
		{
			// Only unlocked avatars are highlighted, and null returns false.
			return GameSession.Products.UnlockedAvatars.Contains(avatarDefinition);
		}
		return false;
	}

	protected virtual string AvatarSelectionScreen_AvatarSelectionDescription(AvatarDefinition avatarDefinition)
	{
		string mutiplayerLocked = GetMutiplayerLocked(avatarDefinition);
		return mutiplayerLocked;
	}

	protected virtual int AvatarSelectionScreen_GetDifficulty(AvatarDefinition avatarDefinition)
	{
		// The default difficulty is 0. Subclasses can override this method.
		return 0;
	}
}
