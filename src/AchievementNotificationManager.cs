/*
 * Queues achievement notifications and shows them one at a time as sliding windows under a
 * persistent singleton. A coroutine polls roughly every five seconds, and QueueNotification only
 * appends, so a queued item waits for the next check. DoInstaCheck shows the oldest queued item
 * and can also be called directly. The shared timing fields throttle the notification sound so
 * that a burst of achievements does not replay it on every window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementNotificationData {
	public string name = string.Empty;
	public string goldNumber = string.Empty;
	public AchievementNotificationData (string theName, string theGold) {
		name = theName;
		goldNumber = theGold;
	}
	
}
public class AchievementNotificationManager : Singleton<AchievementNotificationManager> {
	
	[SerializeField]
	private AchievementNotificationWindow AchievementNotificationWindowPrefab;
	
	public float TweenTime = 1f;
	public float StaticTime = 4f;
	
	[SerializeField] private AudioClip m_achievementSound;

	[SerializeField]
	private GameObject m_achievementAnchor;
	
	/// <summary>
	/// First in, first out: each check removes and shows only index 0.
	/// </summary>
	private List<AchievementNotificationData> notificationQueue;
	
	private float lastCheckTime;
	
	private float lastNotificationTime;
	private int lastNotificationCount;
	
	// Use this for initialization
	void Awake () {
		// A second instance destroys its own object, so only the first instance survives scene
		// loads and owns the queue.
		if (Singleton<AchievementNotificationManager>.Initialized())
		{
			GameObject.Destroy(gameObject);
		}
		else
		{
			GameObject.DontDestroyOnLoad(gameObject);
			this.InitializeSingletonInstance(this);
			notificationQueue = new List<AchievementNotificationData>();
		}
		
		KickOffAchievementLoop();
	}
	
	public void QueueNotification (string name, string gold) {
		notificationQueue.Add(new AchievementNotificationData(name,gold));
	}
	
	public void DoInstaCheck () {
		// Stamping the check time makes the loop wait out a full window after a direct call.
		lastCheckTime = Time.time;
		if (notificationQueue.Count > 0) {
			// The sound plays for the first notification of a burst. After that it plays again
			// only once 5 seconds per item counted at the last sound have passed. For example, 3
			// queued at t=10 means no sound before t=25.
			if (lastNotificationTime == 0 || lastNotificationCount * 5f + lastNotificationTime < Time.time) {
				lastNotificationCount = notificationQueue.Count;
				lastNotificationTime = Time.time;
				
				NGUITools.PlaySound(m_achievementSound, PlayerGameSettingsManager.Instance.Settings.GameVolume);
			}
			
			AchievementNotificationData data = notificationQueue[0];
			notificationQueue.RemoveAt(0);
			
			AchievementNotificationWindow notification = (AchievementNotificationWindow)NGUITools.AddChild(m_achievementAnchor, AchievementNotificationWindowPrefab.gameObject).GetComponent<AchievementNotificationWindow>();
			notification.InitializeAndShow(data.name,data.goldNumber);
		}
		else
		{
			// An empty queue resets the throttle, so the next arrival plays the sound again.
			lastNotificationTime = 0;
			lastNotificationCount = 0;
		}

	}
	
	private IEnumerator AchievementCheckLoop () {
		yield return new WaitForSeconds(1f);
		while (true) {
			// If the last check was more than 4 seconds ago, the loop checks now. Otherwise it
			// sleeps the remainder of a 5-second window. For example, a check at t=12 seen at t=14
			// sleeps 3 seconds.
			if (lastCheckTime < Time.time - 4f) {
				DoInstaCheck();
				yield return new WaitForSeconds(5f);
			}
			else {
				yield return new WaitForSeconds(5f - (Time.time - lastCheckTime));
			}
		}
	}
	
	public void KickOffAchievementLoop () {
		// Stopping by name before starting keeps a single loop running.
		StopCoroutine("AchievementCheckLoop");
		StartCoroutine("AchievementCheckLoop");
	}
}
