/*
 * Runs a timed PvP match between two auto-skilling characters, both built from the same prefab
 * with stats from PvpDataManager. NextState drives the match by finding a non-public method named
 * after the state plus "State" and running it as a coroutine. Ready waits three seconds before
 * starting Battle, which also starts the countdown that Update decreases. When time runs out the
 * flow goes TimeOver, then Lose. The target's death gives Win and the player's death gives Lose.
 * Win and Lose request the battle result from DBManager, and its callback shows the result screen.
 * The pause, resume and give-up handlers control the timer, buff timers and Time.timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ClientStructure;
using DbStructure;
using DG.Tweening;
using ClientEnum;
using UnityEngine.SceneManagement;
using Client;

public class BattlePvpManager : BattleBase {

    /// <summary>
    /// Remaining match time, counted down from g_Arg.battleLimitTime.
    /// </summary>
    DateTime startTime;
	TimeSpan elapsedTime;
	/// <summary>
	/// Gates UpdateTimer; every end, pause or give-up path clears it.
	/// </summary>
	public bool	isUpdateTimer;
	 
	public  BattlePvpManager () {
        
    }
	
	public override void Start () {
  
		// Registers with GameManager before base.Start and Init run.
		SingletonLocal< GameManager >.Instance.battlePvp	= this;

		base.Start();
		
		Init();
	}

	public override void Init () {
		
		#region 초기화 
		isUpdateTimer					= false;
		SingletonLocal< StageUIManger >.Instance.Init( this );
		
		// Created here because CharactersInit iterates it.
		characterList	= new List< CharacterBase >();


		base.Init();
		
		#endregion
		
		AudioController.PlayMusic( "PvpBattleBGM", 1.0f, 0.0f, 0.0f); //게임 음악 설정 
	
		
		CharactersInit();

		SingletonLocal< StageUIManger >.Instance.GetUI<PvpBattleUI>( UIType.PvpBattle  ).Init();

		player.quickInfoUi.pvpUi	= SingletonLocal< StageUIManger >.Instance.GetUI<PvpBattleUI>( UIType.PvpBattle  ).playerUI;

		target.quickInfoUi.pvpUi	= SingletonLocal< StageUIManger >.Instance.GetUI<PvpBattleUI>( UIType.PvpBattle  ).targetUI;

		
		elapsedTime = TimeSpan.FromSeconds( g_Arg.battleLimitTime );

		string timeText  = "00:00:00";
		// Format is minutes:seconds:centiseconds; a 90 s limit shows "01:30:00", and 1234 ms gives
		// 23 in the last field.
		timeText = string.Format( "{0:00}:{1:00}:{2:00}", elapsedTime.Minutes, elapsedTime.Seconds, elapsedTime.Milliseconds / 10 );

		SingletonLocal< StageUIManger >.Instance.GetUI<PvpBattleUI>( UIType.PvpBattle  ).UpdateTimeLabel (timeText);
	
		// The match does not begin here; ReadyState waits three seconds, then moves to Battle.
		NextState( ClientEnum.BattleState.Ready );
	}

	public override void Update () {

		base.Update();
		
		UpdateTimer();
	}

	public override void EndBattle () {

		base.EndBattle();
		
		isUpdateTimer = false;

		player.PauseRestoreBuff(true);
		target.PauseRestoreBuff(true);
	}

	public void PauseGame () {

		
		// Freezes scaled time only. UpdateTimer uses unscaled time, so the flag must also be
		// cleared or the countdown would keep running.
		Time.timeScale = 0.0f;
		
		isUpdateTimer = false;

		player.PauseRestoreBuff(true);
		target.PauseRestoreBuff(true);
		
	}

	void UpdateTimer () {

		if ( isUpdateTimer == false ) {
			return;
		}
		

		// Unscaled delta keeps the countdown in real time regardless of Time.timeScale.
		elapsedTime -= TimeSpan.FromSeconds( Time.unscaledDeltaTime );

		string timeText  = "00:00:00";

		// At or below zero the label falls back to "00:00:00". TimeOver is only entered from
		// Battle, so a timeout in another state just stops the timer.
		if ( elapsedTime.TotalSeconds <= 0 ) {
			
			isUpdateTimer = false;

			if ( state == ClientEnum.BattleState.Battle) {
				NextState( ClientEnum.BattleState.TimeOver );
			}
		}  else {
			timeText = string.Format( "{0:00}:{1:00}:{2:00}", elapsedTime.Minutes, elapsedTime.Seconds, elapsedTime.Milliseconds / 10 );
		}

		SingletonLocal< StageUIManger >.Instance.GetUI<PvpBattleUI>( UIType.PvpBattle  ).UpdateTimeLabel (timeText);
		
	}

	public override void CharactersInit () {
		
		// Each old character is reset and destroyed before the list is cleared; Unity's Destroy
		// takes effect at the end of the frame.
		for ( int idx = 0; idx < characterList.Count; ++idx ) {
			characterList[idx].ReSet();
			Destroy( characterList[idx].gameObject );
		}
		
		characterList.Clear();
		
     	player          = CreateCharacter( "PlayerMagicSword", playerRootTrans, SingletonLocal<PvpDataManager>.Instance.playerStat );
     	target          = CreateCharacter( "PlayerMagicSword", targetRootTrans, SingletonLocal<PvpDataManager>.Instance.targetStat );

		 
		player.isAutoSkill  =  true;
		target.isAutoSkill  =  true;

    	player.SetTarget( target );
        target.SetTarget( player );

		// Skill buttons are set up for the local player only.
		SingletonLocal< StageUIManger >.Instance.InitPlayerSkill( player );
	}

	public CharacterBase CreateCharacter ( string _prefabName, Transform _parent, StatBase _stat ) {
		
		// The prefab is loaded from a Resources folder path built as "Prefabs/" plus the name.
		GameObject obj  = Instantiate( Resources.Load("Prefabs/" + _prefabName ) as GameObject);
		
		Util.ChangeParent( _parent, obj.transform ); 

		CharacterBase character = obj.GetComponent<CharacterBase>();
	
		// Stat must be assigned before Init and InitStat, which run right after.
		character.stat = _stat;

		character.Init( this );

		character.InitStat(true);

		character.AttachQuickInfoUI( null );

		character.NextState( CharacterState.Idle );

		character.OnTakeDamage = SingletonLocal<HitFxManager>.Instance.OnTakeDamage ;	

		characterList.Add( character );	

		return character;
	}


	public override void CharacterDie ( CharacterBase _dieCharacter ) {
		
		// Deaths outside Battle are ignored, so a second death after the result has started does
		// not trigger it again.
		if ( state != ClientEnum.BattleState.Battle ) {
			return;
		}

		isUpdateTimer = false;
	
		// A death that is neither the target nor the player only stops the timer.
		if ( _dieCharacter == target) {

			NextState( ClientEnum.BattleState.Win);

		} else if (_dieCharacter == player ){

			GameOver();
		}
	}

	public void NextState ( BattleState _next ) {
		
		// For example, BattleState.Win resolves to WinState. The state field is only updated
		// inside that coroutine, not at this call.
		string stateName = _next.ToString() + "State";	

		// NonPublic with Instance finds the protected state coroutines. A value with no matching
		// method silently does nothing.
		BindingFlags binding = BindingFlags.Instance | BindingFlags.NonPublic;

    	MethodInfo method = this.GetType().GetMethod( stateName, binding );

		if ( method != null ) {
			StartCoroutine( (IEnumerator) method.Invoke( this, null));
		}
		
	
	}

	

	//stateMachine
	
	//Ready
	protected IEnumerator ReadyState () {

		// Skips entering Ready twice, which would show the UI again and queue a second Battle
		// transition.
		if ( state == ClientEnum.BattleState.Ready ) {
			yield break;
		}
		
		state = ClientEnum.BattleState.Ready;	

		SingletonLocal< StageUIManger >.Instance.ShowUI( UIType.PvpBattle );

		SingletonLocal< StageUIManger >.Instance.UpdateInfo();
	
		// WaitForSeconds uses scaled time, so a timeScale of 0 holds the countdown to Battle.
		yield return new WaitForSeconds(3);

	
		NextState( ClientEnum.BattleState.Battle);
		
	}
	
	
	//Restart
	protected IEnumerator RestartState () {
		
        CharactersInit();
		// Waits one frame between rebuilding the characters and entering Ready.
		yield return 0;
		
		NextState( ClientEnum.BattleState.Ready );
		yield return 0;
	}
	

	//Battle 
	protected IEnumerator BattleState () {
		
		#region 시간 체크
		startTime			= DateTime.Now.AddSeconds( g_Arg.battleLimitTime );
		// Resets the countdown to the full limit each time Battle is entered.
		elapsedTime		    = TimeSpan.FromSeconds( g_Arg.battleLimitTime );
		isUpdateTimer		= true;
		#endregion
		
		
		SingletonLocal< StageUIManger >.Instance.GetUI<FuncButtonsUI>( UIType.FuncButtons ).pvpBtns.SetActive( true );
		state 				= ClientEnum.BattleState.Battle;
	
		player.NextState( CharacterState.Attack );
		target.NextState( CharacterState.Attack );
		
		
		yield return 0;
	}
	
	
	//TimeOver
	protected IEnumerator TimeOverState () {

		// Leaving Battle here makes CharacterDie ignore deaths during the timeout sequence.
		state = ClientEnum.BattleState.TimeOver;

		player.NextState( CharacterState.Idle );
		target.NextState( CharacterState.Idle );

		yield return new WaitForSeconds(1);
		//TimeOverToast
		SingletonLocal< PopupManager >.Instance.ShowToastMsg( SingletonLocal<LanguageManager>.Instance.GetStr( 1009 ) );
		
		yield return new WaitForSeconds(1);

		// A timeout counts as a loss.
		NextState( ClientEnum.BattleState.Lose );
	}
	
	
	//Win
	protected IEnumerator WinState () {
		
		state = ClientEnum.BattleState.Win;

		isUpdateTimer = false;
		// The loading overlay stays until ShowWinResult hides it.
		SingletonLocal< PopupManager >.Instance.ShowLoading(true);

		SingletonLocal< DBManager >.Instance.ReqBattleResult( true,  ShowWinResult );

		player.PauseRestoreBuff(true);
		target.PauseRestoreBuff(true);
		
		yield return 0;
	}
	
	
	//Lose
	protected IEnumerator LoseState () {
		
		// Guards against entering Lose twice, for example from give-up and timeout together.
		if ( state == ClientEnum.BattleState.Lose ) {
			yield break;
		}
		
		state = ClientEnum.BattleState.Lose;

		isUpdateTimer = false;

		SingletonLocal< PopupManager >.Instance.ShowLoading(true);

		SingletonLocal< DBManager >.Instance.ReqBattleResult( false,  ShowLoseResult );

		player.PauseRestoreBuff(true);
		target.PauseRestoreBuff(true);
		yield return 0;
	}
	
	public void ShowWinResult (ErrorMessage _msg, DbPvpUserInfo _info) {
	
			// Loading is hidden before branching, so it closes on both error and success.
			SingletonLocal< PopupManager >.Instance.ShowLoading(false);
		if ( _msg != ErrorMessage.None ) { 
			SingletonLocal< PopupManager >.Instance.ShowToastMsg( _msg );
		} else {
		

			SingletonLocal< StageUIManger >.Instance.ShowUI( UIType.PvpResult);
			// The result screen compares PvpDataManager's previous and current player info.
			SingletonLocal<StageUIManger>.Instance.GetUI<PvpResultUI>( UIType.PvpResult ).Init( true, SingletonLocal< PvpDataManager >.Instance.prevPlayerInfo,SingletonLocal< PvpDataManager >.Instance.PlayerInfo ); 
			
		}
		
	}	
	public void ShowLoseResult (ErrorMessage _msg, DbPvpUserInfo _info) {
		
			// As in ShowWinResult, the loading overlay is closed first either way.
			SingletonLocal< PopupManager >.Instance.ShowLoading(false);
		if ( _msg != ErrorMessage.None ) { 
			SingletonLocal< PopupManager >.Instance.ShowToastMsg( _msg );
		} else  {
		
			SingletonLocal< StageUIManger >.Instance.ShowUI( UIType.PvpResult);
			SingletonLocal<StageUIManger>.Instance.GetUI<PvpResultUI>( UIType.PvpResult ).Init( false, SingletonLocal< PvpDataManager >.Instance.prevPlayerInfo , SingletonLocal< PvpDataManager >.Instance.PlayerInfo); 

		}
	}	
	public void OnClickGiveUp () {


		// Restores normal time first, since PauseGame set it to 0.
		Time.timeScale = 1.0f;
	

		// Give-up only acts during Battle and while the player is alive.
		if ( player.state != CharacterState.Die && state == ClientEnum.BattleState.Battle) {
			
			
			player.NextState( CharacterState.Die );
			isUpdateTimer = false;
		}
		
	}	
	public void OnClickResume () {

		Time.timeScale = 1.0f;

		
		// Restarts the countdown and buff timers that PauseGame stopped.
		isUpdateTimer = true;
		player.PauseRestoreBuff(false);
		target.PauseRestoreBuff(false);
	}	

	void GameOver () {

		// A player death ends as a loss through the same path as a timeout.
		NextState( ClientEnum.BattleState.Lose );
	}
}
