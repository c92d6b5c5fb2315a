/*
 * Campaign event that shows the scenario's objectives prompt one second after it starts, with the
 * play button hidden. When the prompt hides, a second coroutine waits one more second. It then
 * polls each frame until no modal prompt is open and at most one panel is on the stack, and only
 * then marks the event complete. Both coroutines run on CoroutineKeeper, so the event itself does
 * no work in Update.
 */
using System.Collections;
using UnityEngine;

public class CampaignShowObjectiveEvent : CampaignEvent
{
	private const float m_delaySeconds = 1f;

	public override string Description
	{
		get
		{
			return GetDescription();
		}
	}

	public static string GetDescription()
	{
		return "Show Objective";
	}

	public override void Start()
	{
		CoroutineKeeper.Instance().StartCoroutine(ShowObjective());
	}

	public override void Update()
	{
	}

	private IEnumerator ShowObjective()
	{
		yield return new WaitForSeconds(1f);
		// Assumes the active game mode is a CampaignMatch, since the cast result is used without a
		// check.
		CampaignMatch campaignMatch = Singleton<GameManager>.Instance.Mode as CampaignMatch;
		CampaignObjectivesPrompt objectivesPrompt = campaignMatch.CreateObjectivesPrompt();
		objectivesPrompt.PlayButton.gameObject.SetActive(false);
		objectivesPrompt.AddHideAction(delegate
		{
			CoroutineKeeper.Instance().StartCoroutine(WaitForCompletion());
		});
	}

	private IEnumerator WaitForCompletion()
	{
		yield return new WaitForSeconds(1f);
		while (ModalPrompt.AreThereCurrentlyOpenModalPrompts() || Singleton<AobPanelManager>.Instance.NumPanelsOnStack > 1)
		{
			yield return new WaitForEndOfFrame();
		}
		Complete = true;
	}

	/// <summary>
	/// Only the skip flag is persisted, under the key "Skippable".
	/// </summary>
	public override void Encode(NetworkEncoder encoder)
	{
		encoder.Write("Skippable", base.Skip);
	}

	public override void Decode(NetworkDecoder decoder)
	{
		base.Skip = SetBoolPropertyValue("Skippable", decoder, true);
	}
}
