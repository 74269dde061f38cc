/*
 * Pairs a skill with an integer ready-time value; it has no behavior of its own.
 */
using UnityEngine;

public class SortSkill {
    public Skill skill;
    public int elapseReadyTime;
}
