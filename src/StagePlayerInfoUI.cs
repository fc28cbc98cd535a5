/*
 * Refreshes the player panel from a StatBase: the level and name, an EXP bar, the total fight
 * power, and a face picture taken from the equipped helmet, or a default head when none is
 * equipped.
 */
using UnityEngine;
using ClientStructure;
using ClientEnum;
using DG.Tweening;

public class StagePlayerInfoUI: BaseUI, ClientInterface.UIInterface
{
	public UITexture faceIconTexture;
	public UILabel levelNameLabel;
	public UISlider expSlider;
	public UILabel battlePointLabel;

	public DOTweenAnimation tweenAni;

	public void UpdateInfo(StatBase _stat){
		levelNameLabel.text = "Lv." + _stat.Level + " " + _stat.Name;
		// EXP is clamped to the 0..1 range, so 30 of 120 gives 0.25; the tween restarts only when
		// the bar value changes.
		float value = Mathf.Clamp01((float)_stat.Exp / (float)_stat.RequireExp);
	
		if(expSlider.value != value) {
			tweenAni.DORestart(false);
		}
		expSlider.value = value;

		// The cast to long drops the fraction before the N0 grouping.
		long allPower = (long)(_stat.FightPowerAll);
		battlePointLabel.text = allPower.ToString("N0");

		EquipmentItem equip = SingletonLocal<GameDataManager>.Instance.GetEquippedItemOfType(EquipmentType.Helmet);
		if(equip == null){
			faceIconTexture.mainTexture = Resources.Load<Texture>("HeadSprites/head1");
		}  else {
			faceIconTexture.mainTexture = Resources.Load<Texture>(equip.ImagePath);
		}
	}
}
