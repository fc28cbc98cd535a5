/*
 * Monster variant of the base character: before the base stat setup, it rolls a random level
 * within the current stage's monster level range, both ends included, and applies the stage's
 * element.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using ClientStructure;


public class CharacterMonster : CharacterBase
{
    public override void InitStat(bool isUpdateHp = true)
    {
        stat.Level = UnityEngine.Random.Range(SingletonLocal<BattleDataManager>.Instance.curStageTbl.monsterLvMin, SingletonLocal<BattleDataManager>.Instance.curStageTbl.monsterLvMax+1);
        stat.ElementType = (ClientEnum.ElementType)SingletonLocal<BattleDataManager>.Instance.curStageTbl.monsterElement;
        base.InitStat(isUpdateHp);
    }
}
