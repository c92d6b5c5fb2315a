using UnityEngine;
using Xunit;

/// <summary>The NGUI stand-in rules the game's own tweens and buttons ride on.</summary>
public class NguiTests
{
	[Fact]
	public void TweenNumberValueCountsUpToItsValueAndTicks()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("score");
		go.AddComponent<UILabel>().text = "0";
		int ticks = 0;
		TweenNumberValue tween = TweenNumberValue.Begin(go, 0.5f, 12f);
		tween.NumberTickCallback = () => ticks++;
		Assert.True(EngineHost.RunUntil(() => !tween.enabled, 100));
		Assert.Equal("+12", go.GetComponent<UILabel>().text);
		Assert.True(ticks > 1);
	}

	[Fact]
	public void TweenTransformSpinLandsOnItsTargetAndParentsToIt()
	{
		EngineHost.Reset();
		Transform target = new GameObject("deck").transform;
		target.position = new Vector3(100f, 50f, 0f);
		GameObject card = new GameObject("card");
		bool finished = false;
		TweenTransformSpin tween = TweenTransformSpin.Begin(card, 0.3f, target);
		tween.parentWhenFinished = true;
		tween.onFinished = t => finished = true;
		Assert.True(EngineHost.RunUntil(() => finished, 100));
		Assert.Equal(target, card.transform.parent);
		Assert.True((card.transform.position - target.position).magnitude < 0.01f);
	}

	[Fact]
	public void CampaignMapClickReachesItsDeselectHandler()
	{
		EngineHost.Reset();
		CampaignMap map = new GameObject("map").AddComponent<CampaignMap>();
		int calls = 0;
		map.Initialize(scenario => calls++);
		map.gameObject.SendMessage("OnClick");
		Assert.Equal(1, calls);
	}

	[Fact]
	public void DeactivatedBootyButtonIgnoresClicks()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("button");
		go.AddComponent<BoxCollider>();
		BootyButton button = go.AddComponent<BootyButton>();
		int clicks = 0;
		button.RegisterCallback(() => clicks++);
		go.SendMessage("OnClick");
		button.Activated = false;
		go.SendMessage("OnClick");
		Assert.Equal(1, clicks);
	}
}
