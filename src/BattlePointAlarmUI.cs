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
	hideTime = Time.realtimeSinceStartup + 2.0f;

	long prev = (long)_prev;
	long cur = (long)_cur;

	long disalce = cur - prev;
	currentPoint.text = cur.ToString("N0");
	if(disalce > 0)
	    {
		changePoint.text = "( +" + disalce.ToString("N0") + ")";
		changePoint.color = SingletonLocal<ColorPrefab>.Instance.itemComparePlus;
	    }
	else if(disalce < 0)
	    {
		changePoint.text = "( " + disalce.ToString("N0") + ")";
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
