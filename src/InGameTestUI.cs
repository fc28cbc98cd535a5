/*
 * Debug slider that sets the player's AtkSpeed; it needs Init and InitPlayer first.
 */
using UnityEngine;

public class InGameTestUI : MonoBehaviour {
    private BattleBase mgr;

    public UISlider playerSpeedSlider;          // 플레이어 속도 조절바

    public UILabel speedValueLabel;

    private float playerSpdDefault;
    private float playerSpdMax = 2.5f;

    public bool isInit = false;

    public void Init(BattleBase _mgr)
    {
        mgr = _mgr;
    }

    public void InitPlayer()
    {
        playerSpdDefault = 2.0f;

        isInit = true;
    }

    public void PlayerSpeed(float _value)
    {
        if (!isInit)
            return;

        // From 2.0 - value*2.5, clamped to 0.1..2.5: 0 gives 2.0, 0.4 gives 1.0, and 1 gives 0.1.
        float spd = _value * playerSpdMax;

        float value =  Mathf.Clamp(playerSpdDefault - spd, 0.1f, playerSpdMax);
        mgr.player.stat.AtkSpeed = value;
    }
}
