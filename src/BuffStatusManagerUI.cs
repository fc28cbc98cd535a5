/*
 * Spawns a buff icon for the active battle, which is the PvP battle or the stage battle depending
 * on the current scene. Each icon is parented under one of two grids, and that grid is then
 * re-enabled. UpdateGrid re-enables both grids.
 */
using UnityEngine;
using Client;
using ClientEnum;

public class BuffStatusManagerUI : MonoBehaviour {
    public UIGrid playerGrid;
    public UIGrid targetGrid;
    public BuffIconUI iconRsc;

    public BuffIconUI ShowInfo(ClientStructure.BuffInfo _info)
    {
	BuffIconUI buffIcon = null;

	BattleBase battle = null;
	if(SingletonLocal<SceneLoadManager>.Instance.curScene == Scene.PvpBattle)
	    {
		battle = SingletonLocal<GameManager>.Instance.battlePvp;
	    }
	else
	    {
		battle = SingletonLocal<GameManager>.Instance.battleStage;
	    }

	// Both branches of this check put Caster buffs in playerGrid and all other buffs in
	// targetGrid, so the grid depends only on BuffTarget.
	if(battle.player == _info.character)
	    {
		if (_info.BuffTarget == BuffTarget.Caster)
		    {
			buffIcon = GameObject.Instantiate<BuffIconUI>(iconRsc);
			buffIcon.gameObject.SetActive(true);
			Client.Util.ChangeParent(playerGrid.transform, buffIcon.transform, false);
			playerGrid.enabled = true;
		    }
		else
		    {
			buffIcon = GameObject.Instantiate<BuffIconUI>(iconRsc);
			buffIcon.gameObject.SetActive(true);
			Client.Util.ChangeParent(targetGrid.transform, buffIcon.transform, false);
			targetGrid.enabled = true;
		    }
	    }
	else
	    {
		if (_info.BuffTarget == BuffTarget.Caster)
		    {
			buffIcon = GameObject.Instantiate<BuffIconUI>(iconRsc);
			buffIcon.gameObject.SetActive(true);
			Client.Util.ChangeParent(playerGrid.transform, buffIcon.transform, false);
			playerGrid.enabled = true;
		    }
		else
		    {
			buffIcon = GameObject.Instantiate<BuffIconUI>(iconRsc);
			buffIcon.gameObject.SetActive(true);
			Client.Util.ChangeParent(targetGrid.transform, buffIcon.transform, false);
			targetGrid.enabled = true;
		    }
	    }

	buffIcon.Init(_info);

	// The icon is returned so the caller can keep it and update it later.
	return buffIcon;
    }

    public void UpdateGrid()
    {
	playerGrid.enabled = true;
	targetGrid.enabled = true;
    }
}
