/*
 * Declares an empty singleton manager with no fields or methods.
 */
using UnityEngine;

public class BlockSkillManager : Singleton<BlockSkillManager>
{
}
