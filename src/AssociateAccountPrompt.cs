/*
 * A modal prompt that lets the player pick a social network to link to their account. Each
 * platform button closes the prompt and then reports its brand through Callback. Back closes the
 * prompt without reporting, so a listener hears nothing when the player backs out. Start hides the
 * GC container, so that button is never visible.
 */
using System;
using UnityEngine;

public class AssociateAccountPrompt : ModalPrompt
{
	[SerializeField]
	private UILabel m_title;

	[SerializeField]
	private GameObject m_gcContainer;

	[SerializeField]
	private GameObject m_gpContainer;

	public Action<SocialNetwork.Brand> Callback;

	protected override void Start()
	{
		base.Start();
		m_gcContainer.SetActive(false);
	}

	private void SetResult(SocialNetwork.Brand result)
	{
		// Callback is optional, so a prompt with no listener closes quietly.
		if (Callback != null)
		{
			Callback(result);
		}
	}

	public void FBTapped()
	{
		Close();
		SetResult(SocialNetwork.Brand.Facebook);
	}

	public void GCTapped()
	{
		Close();
		SetResult(SocialNetwork.Brand.GameCenter);
	}

	public void GPTapped()
	{
		Close();
		SetResult(SocialNetwork.Brand.GooglePlay);
	}

	public void OnBackTapped()
	{
		Close();
	}
}
