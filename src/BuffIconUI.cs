/*
 * Shows one buff's icon, plus an overlay of the same sprite whose fill amount is set from a rate
 * passed by the caller.
 */
using UnityEngine;
using Client;

public class BuffIconUI : MonoBehaviour {
    public UISprite iconSprite;
    public UISprite timeSprite;

    public void Init(ClientStructure.BuffInfo _info)
    {
	iconSprite.spriteName = _info.skillInfo.TblBuff.buffIconName;
	timeSprite.spriteName = _info.skillInfo.TblBuff.buffIconName;
    }

    public void UpdateRate(float _rate)
    {
	timeSprite.fillAmount = _rate;
    }
}
