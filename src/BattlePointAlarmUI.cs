/*
 * Shows a battle-point popup with the new total and the signed change, then hides itself from
 * Update two seconds later.
 */
using UnityEngine;

public class BattlePointAlarmUI : MonoBehaviour {
    public UILabel currentPoint;
    public UILabel changePoint;

    float hideTime;
    bool isShow;

    public void UpdateInfo(double _prev, double _cur)
    {
	gameObject.SetActive(true);
	isShow = true;
	// Each call restarts the two-second window, measured in real time rather than scaled game
	// time.
	hideTime = Time.realtimeSinceStartup + 2.0f;

	// Both values are truncated before the difference is taken. For example, 10.9 to 12.2 shows 12
	// and (+2).
	long prev = (long)_prev;
	long cur = (long)_cur;

	long pointDiff = cur - prev;
	currentPoint.text = cur.ToString("N0");
	if(pointDiff > 0)
	    {
		changePoint.text = "( +" + pointDiff.ToString("N0") + ")";
		changePoint.color = SingletonLocal<ColorPrefab>.Instance.itemComparePlus;
	    }
	else if(pointDiff < 0)
	    {
		changePoint.text = "( " + pointDiff.ToString("N0") + ")";
		changePoint.color = SingletonLocal<ColorPrefab>.Instance.itemCompareMinus;
	    }
	else
	    {
		changePoint.text = string.Empty;
	    }
    }

    public void Update()
    {
	if(isShow && Time.realtimeSinceStartup > hideTime)
	    {
		isShow = false;
		gameObject.SetActive(false);
	    }
    }
}
