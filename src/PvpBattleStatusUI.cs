/*
 * One fighter's panel in a PvP battle. Init sets the face texture from the equipped helmet's
 * image, a colored level prefix with the name, and the grade icon. UpdateInfo and UpdateHpBar set
 * the HP bar's fill amount.
 */
using UnityEngine;

public class PvpBattleStatusUI : MonoBehaviour
{    
  public UITexture faceIconTexture;
  public PvpGradeIconUI gradeIconUI;
  public UISprite hpBarSprite;

  public UILabel  nameLabel;

  public void Init(ClientStructure.PvpUserInfo _info)
  {
    if(_info.EquippedItemDict != null && _info.EquippedItemDict.ContainsKey(ClientEnum.EquipmentType.Helmet))
    {
      // Loaded from Resources by the helmet's image path. The as cast yields null when the asset
      // is not a Texture2D.
      faceIconTexture.mainTexture = Resources.Load(_info.EquippedItemDict[ClientEnum.EquipmentType.Helmet].ImagePath) as Texture2D;     
    }

    string levelStr = "Lv." + _info.Level;

    nameLabel.text = Client.Util.ColorString(levelStr, "4B3D8FFF") + " " + _info.Name;   
  
    gradeIconUI.Init(_info.Ranking, _info.BattlePoint);
  }

  public void UpdateInfo(CharacterBase _target)
  {   
    // For example, Health 30 and MaxHealth 120 give a fill of 0.25.
    hpBarSprite.fillAmount = Mathf.Clamp01((float)_target.stat.Health / (float)_target.stat.MaxHealth);
  }

  public void UpdateHpBar(float _ratio)
  {
    hpBarSprite.fillAmount = _ratio;
  } 
}
