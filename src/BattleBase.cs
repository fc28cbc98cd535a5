/*
 * Holds the shared battle plumbing: the drag threshold set at startup and a list of running skill
 * cooldowns. Cooldowns enter the list through InitSkillCoolTime or InvokeSkill, and
 * UpdateSkillCoolTime runs every frame from Update. It refreshes the button of the local player's
 * entries and removes an entry once its end time passes, after notifying the owning character.
 * IsPossibleSkill checks whether a skill may be cast, and InvokeSkill applies heals and restarts
 * its cooldown. The lifecycle methods are empty hooks for subclasses to fill.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ClientStructure;
using DbStructure;
using DG.Tweening;
using ClientEnum;
using UnityEngine.SceneManagement;
using Client;

public class BattleBase : MonoBehaviour {

	public Transform			playerRootTrans;
	public Transform			targetRootTrans;

	public Transform			uiAttachRoot;
	public Transform			uiInstanceRoot;

	[HideInInspector]
	public CharacterBase		player;
	[HideInInspector]
	public CharacterBase		target;
	[HideInInspector]
	public List< CharacterBase >	characterList;

	public List< SkillCoolTimeInfo >	skillCoolTimeList;

	public BattleState			state; 
	
	public virtual void Start () {
		
		EventSystem esys =  FindObjectOfType<EventSystem>();
		if ( esys != null ) {
			// Screen.dpi / 2.54 gives pixels per centimetre, so the threshold is half a
			// centimetre: at 326 dpi it is 0.5 * 326 / 2.54 = 64.17, truncated to 64 pixels.
			esys.pixelDragThreshold = ( int ) ( 0.5f * Screen.dpi / 2.54f ); 
		}
		
		// The list only exists after Start; InitSkillCoolTime and InvokeSkill use it without a
		// null check.
		skillCoolTimeList		= new List< SkillCoolTimeInfo >();
	}

	public virtual void Init () {

	}

	public virtual void CharactersInit () {
		
	}

	public virtual void CharacterDie ( CharacterBase _dieCharacter ) {
		
	}

	public void InitSkillCoolTime ( SkillInfo _info ) {

		
	
		// A negative or zero remainder means the cooldown already ended.
		TimeSpan remainTime = _info.CoolTimeEnd - DateTime.Now;

		SkillCoolTimeInfo newSkillCoolTimeInfo = new SkillCoolTimeInfo();

		newSkillCoolTimeInfo.SlotType = _info.SlotType;

		if ( remainTime.TotalMilliseconds <= 0  ) {

			// This early path enables the button from an object that only has SlotType set, and
			// adds nothing to the list.
			SingletonLocal< StageUIManger >.Instance.SetSkillBtnEnabled( newSkillCoolTimeInfo, true );
			
			return;
		}

	
		newSkillCoolTimeInfo.Id			= _info.Id;
		newSkillCoolTimeInfo.EndTime	= _info.CoolTimeEnd;
		newSkillCoolTimeInfo.Player		= this.player;
		newSkillCoolTimeInfo.SlotType	= _info.SlotType;
		newSkillCoolTimeInfo.CoolTime	= ( int ) _info.Tbl.coolTime;

		skillCoolTimeList.Add( newSkillCoolTimeInfo );

		
		SingletonLocal< StageUIManger >.Instance.SetSkillBtnEnabled( newSkillCoolTimeInfo, false );
	}

	public virtual void EndBattle () {

	}

	public virtual void Update () {

		UpdateSkillCoolTime();
	}
	
	/// <summary>
	/// Each frame, at most one expired entry is handled, because the loop breaks after a RemoveAt;
	/// further expired entries are handled on later frames. The break also avoids the index shift
	/// that RemoveAt causes.
	/// </summary>
	public void UpdateSkillCoolTime () {
		
		if ( skillCoolTimeList != null ) {
			
			for ( int idx = 0;  idx< skillCoolTimeList.Count; ++idx ) {
				
				TimeSpan remainTime = (  skillCoolTimeList[idx].EndTime - DateTime.Now );

				// Fraction of cooldown still left: with CoolTime 10 and 4 s left, 4000 / 10000 =
				// 0.4; expired times clamp to 0.
				skillCoolTimeList[idx].fillAmount = Mathf.Clamp01( (float)remainTime.TotalMilliseconds / ( skillCoolTimeList[idx].CoolTime * 1000.0f ) );
				
				if ( skillCoolTimeList[idx].Player == this.player) { //현재 유저

					// The cast truncates toward zero, so 4.7 s left shows as 4.
					skillCoolTimeList[idx].remainSec  = ( int ) remainTime.TotalSeconds;
					SingletonLocal< StageUIManger >.Instance.UpdateSkillBtn( skillCoolTimeList[idx] );

				}

				if ( remainTime.TotalMilliseconds <= 0  ) {

					if ( skillCoolTimeList[idx].Player == this.player)  {

						SingletonLocal< StageUIManger >.Instance.SetSkillBtnEnabled( skillCoolTimeList[idx], true );

					}

					// The owner is notified for every entry, but only the local player's button is
					// re-enabled.
					skillCoolTimeList[idx].Player.FinishCoolTime( skillCoolTimeList[idx].SlotType);
					
					skillCoolTimeList.RemoveAt(idx);


					break;
				}
			}	
		}
	}

	public bool IsPossibleSkill (CharacterBase _character, SkillInfo _info) {

		#region 타겟설정
		// This local shadows the target field. SkillTargetType values other than Other and Self
		// skip the death check.
		CharacterBase target;
		
		switch( _info.TargetType ) {
			case SkillTargetType.Other:

				target = _character.target;			

				if ( target.state == CharacterState.Die) {
					return false;
				}

			break;
			case SkillTargetType.Self:

				target = _character;							

				if ( target.state == CharacterState.Die) {
					return false;
				}

			break;
			default:
				break;
		}
		#endregion

		// AtkSpeed and HpPotion can be used in any character state; every other slot needs Attack
		// or Idle.
		if ( _info.SlotType == SkillSlotType.AtkSpeed || _info.SlotType == SkillSlotType.HpPotion) {

		} else {
			if ( _character.state != CharacterState.Attack && _character.state != CharacterState.Idle) {
				return false;
			}
		}

		return true;
	}

	public void InvokeSkill ( CharacterBase _character, SkillInfo _info ) {

		#region 타겟설정
		CharacterBase target = null;
		
		switch( _info.TargetType ) {
			case SkillTargetType.Other:

				target = _character.target;			

			break;
			case SkillTargetType.Self:

				target = _character;							

			break;
			default:
				break;
		}
		#endregion
	

		switch( _info.BuffType ) {

			case SkillBuffType.Buff:

				break;
			case SkillBuffType.Heal:
				
				// Adds a flat amount plus a per-level amount and truncates: health 100,
				// optionValue1 50, level 3, optionValue2 10 gives 180. The shown code applies no
				// upper cap.
				float healVal = target.stat.Health +  _info.TblBuff.optionValue1 + ( _info.Level * _info.TblBuff.optionValue2 );
				
				target.stat.Health = ( int ) healVal;
				
				SingletonLocal< StageUIManger >.Instance.UpdateInfo();
				
				break;
			case SkillBuffType.Passive:
				
				break;
			default:
			break;
		}
		
		SkillCoolTimeInfo coolTimeInfo = new SkillCoolTimeInfo();

	
		// Drops the first entry whose Id matches and whose owner is the resolved target, before
		// the new entry is appended.
		for ( int idx = 0;  idx< skillCoolTimeList.Count; ++idx ) {

			if( skillCoolTimeList[idx].Id == _info.Id && skillCoolTimeList[idx].Player == target) {
			
				skillCoolTimeList.RemoveAt(idx);

				break;
			}
		}
		

		coolTimeInfo.Id			= _info.Id;
		coolTimeInfo.EndTime	= _info.CoolTimeEnd;
		// The new entry belongs to the caster, not the target.
		coolTimeInfo.Player		= _character;
		coolTimeInfo.SlotType	= _info.SlotType;
		coolTimeInfo.CoolTime	= ( int ) _info.Tbl.coolTime;

		if ( _character == this.player ) {
				
			SingletonLocal< StageUIManger >.Instance.SetSkillBtnEnabled( coolTimeInfo, false );
		}
	
		skillCoolTimeList.Add( coolTimeInfo );
	}

	public virtual void UseSkill ( SkillSlotType _type ) {
		
		// Skill input is ignored outside BattleState.Battle.
		if ( state != BattleState.Battle) {
			return;
		}
		
		if ( player != null ) {
			player.UseSkill( _type );
		}
	}

	public virtual void FinishState(BattleState _state) {
		
	}

}
