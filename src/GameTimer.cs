using UnityEngine;

/// <summary>
/// Exposes the most recently awoken instance; a second GameTimer in the scene replaces the first.
/// </summary>
public class GameTimer : MonoBehaviour 
{
	/** singleton */
	private static GameTimer sg_instance;
	public static GameTimer instance
	{
		get { return sg_instance; }
	}

	private TextMesh displayText; // timer display
	private TimeCounter timer; // time counter to calculate time

	/** for initialization */
	private void Awake()
	{
		sg_instance = this;
		displayText = transform.Find("TimerDisplay").GetComponent<TextMesh>();
		timer = new TimeCounter();
	}

	/** for initialization */
	private void Start() 
	{
		updateDisplay(); // set display
	}
	
	/** frequency update */
	private void FixedUpdate()
	{
		// Refreshes the text only while counting, so a stopped or reset timer keeps the text
		// written by stopTimer or reset.
		if(timer.status == TimeCounter.STATUS.Counting) // if counting again
		{
			updateDisplay(); // update display
		}
	}

	/** startTimer methon */
	public void startTimer()
	{
		timer.start(); // start counting
	}

	/** stopTimer methon */
	public void stopTimer()
	{
		timer.stop(); // stop counting
		updateDisplay(); // update display
	}
	public float getTime()
	{
		return timer.getTime ();
	}
	/** resetTimer methon */
	public void reset(float p_initialTime = 0)
	{
		// Stops before resetting so the counter does not keep running from the new initial time.
		timer.stop(); // stop counting
		timer.reset(p_initialTime); // reset time
		updateDisplay(); // update display
	}

	/** set display method */
	private void updateDisplay()
	{
		float time = timer.getTime(); // get time
		// Example: 125.7 seconds shows as 02:05; fractions are truncated, not rounded.
		int minutes = (int)(time/60); int secs = (int)(time%60); // if passed one minutes
		displayText.text = string.Format("{0:00}:{1:00}", minutes, secs); // update display
	}
}
