/// <summary>
/// Shows a title and body through the inherited prompt; while enabled, Update turns LoadingObject
/// around its z axis by LoadingRotationRate degrees per second, and PerformWhenDone closes the
/// prompt before it runs the callback.
/// </summary>
public class LoadingPrompt : GenericPrompt
{
	public void SetupAndShow(string title, string body)
	{
		SetTitle(title);
		SetBody(body);
		Show();
	}

	public void PerformWhenDone(System.Action doneCallback)
	{
		Close();

		//execute
		doneCallback();
	}

	public UnityEngine.GameObject LoadingObject;
	public float LoadingRotationRate = 200.0f;
	public void Update()
	{
		if (LoadingObject != null)
			LoadingObject.transform.localEulerAngles += UnityEngine.Vector3.back * (LoadingRotationRate * UnityEngine.Time.deltaTime);
	}
}
