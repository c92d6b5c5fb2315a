//============================================
// Class to display Frame Rate on screen.
// Attach to a UILabel, and click on text for a bit to hide.
//============================================
using UnityEngine;

public class FPS : MonoBehaviour
{
	public	float	updateInterval = 0.5f;

	private	UILabel	label;
	private	float	accum = 0;
	private	int		frames = 0;
	private	float	timeleft = 0;
	private	int		clickNumber = 0;

	void Start()
	{
		label = GetComponent<UILabel>();
		if( null == label )
		{
			enabled = false;
			return;
		}

		timeleft = updateInterval;
	}

	void Update()
	{
		timeleft -= Time.deltaTime;
		// fps is the mean of per-frame rates scaled by timeScale. Example: frames of 0.02s and
		// 0.04s give (50+25)/2 = 37.5, and a paused game reads 0.
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if (timeleft <= 0.0)
		{
			float	fps			= accum / frames;
			double	megabytes 	= 1024.0 * 1024.0;
			double	usedMemory	= (double) Util.mono_gc_get_used_size() / megabytes;
			double	heapSize	= (double) Util.mono_gc_get_heap_size() / megabytes;
			
			string	format		= System.String.Format ( "{0:F2} FPS\nHeap: {1:F2}Mb/{2:F2}Mb", fps, usedMemory, heapSize );
			label.text = format;
			// Below 15 shows red, 15 to just under 27 shows yellow, and 27 or more shows green.
			if (fps < 15)
				label.color = Color.red;
			else if(fps < 27)
				   label.color = Color.yellow;
			else
		   		label.color = Color.green;

			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
	}
	
	public void OnPress( bool isPressed )
	{
		if( !isPressed )
		{
			++clickNumber;
			// The third release hides the label for good, since clickNumber never resets. Update
			// keeps refreshing its text.
			if( clickNumber > 2 )
				label.enabled = false;
		}
	}
}
