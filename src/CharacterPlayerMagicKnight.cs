/*
 * Player character class that adds nothing to the shared player behaviour.
 */
using UnityEngine;

public class CharacterPlayerMagicKnight : CharacterPlayerBase
{
}
