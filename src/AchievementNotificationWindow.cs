/*
 * Displays one achievement's name and gold text, slides the window right by its own width, holds
 * it, slides it back and destroys it. It uses the manager singleton's TweenTime and StaticTime.
 */
using UnityEngine;
using System.Collections;

public class AchievementNotificationWindow : MonoBehaviour {
	
	[SerializeField]
	private UILabel m_nameLbl;
	[SerializeField]
	private UILabel m_goldLbl;
	
	
	public void Start () {
		if (!Singleton<Frontend>.Initialized())
		{
			// Without the Frontend singleton, the window adopts its parent's layer so the parent's
			// camera renders it.
			NGUITools.SetLayer(gameObject, transform.parent.gameObject.layer );
		}
	}
	
	public void InitializeAndShow (string name, string gold) {
		m_nameLbl.text = name;
		m_goldLbl.text = gold;
		
		StartCoroutine(TweenUpDownAndDestroy());
	}
	
	private IEnumerator TweenUpDownAndDestroy () {
		Vector3 newPosition = transform.localPosition;
		Vector3 oldPosition = newPosition;
		// The slide distance is the window's widget-bounds width. The final wait of TweenTime lets
		// the return tween finish before Destroy.
		newPosition.x += NGUIMath.CalculateRelativeWidgetBounds(transform).size.x;
		
		TweenPosition.Begin(gameObject,AchievementNotificationManager.Instance.TweenTime,newPosition);
		yield return new WaitForSeconds(AchievementNotificationManager.Instance.StaticTime);
		TweenPosition.Begin(gameObject,AchievementNotificationManager.Instance.TweenTime,oldPosition);
		yield return new WaitForSeconds(AchievementNotificationManager.Instance.TweenTime);
		Destroy(gameObject);
	}
	
}
