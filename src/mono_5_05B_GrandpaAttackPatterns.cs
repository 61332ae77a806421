/*
 * Holds the boss's attack patterns and a table from animation names to numbered areas, shared
 * through static fields that Awake clears and rebuilds. Awake fills both tables and sets the index
 * to zero, so callers must not read them before it runs. Each Pattern is an ordered list of Attack
 * steps, and each step holds one or more strings. These are plain animation names, names prefixed
 * with "*", a lone "-", or numeric strings such as "3.0"; the code that reads a Pattern decides
 * what each form means. GetActualPattern returns the pattern at patternIdx, and PatternLevelUp
 * moves to the next pattern and wraps back to the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class mono_5_05B_GrandpaAttackPatterns : MonoBehaviour {

    /// <summary>
    /// Static, so every instance in the scene shares one table. Dictionary.Add throws
    /// ArgumentException on a duplicate key, so the table must be cleared before it is filled
    /// again.
    /// </summary>
    static Dictionary<string, List<int>> animsToAreas = new Dictionary<string, List<int>>();

    [SerializeThis]
    int patternIdx;

    /// <summary>
    /// Static and shared like animsToAreas, and filled in a fixed order. A pattern's position in
    /// this list is the value that patternIdx refers to.
    /// </summary>
    static List<Pattern> patterns = new List<Pattern>();

    /// <summary>
    /// Returns the raw index, 0 to 3 with the four patterns built here, not the Pattern itself.
    /// </summary>
    public int GetCurrentPatternIndex() {
        return patternIdx;
    }

    void Awake() {
        //reset static vars on scene start
        animsToAreas.Clear();
        // Without this, each new scene load would append four more patterns to the old list. The
        // map would throw on its first repeated key.
        patterns.Clear();
        //reset non static vars
        patternIdx = 0;
        GenerateAnimsToTrackMapping();
        GeneratePatterns();
    }

    /// <summary>
    /// Builds four patterns in a fixed order. Patterns 2 to 4 begin with the "tired_reverse" pair,
    /// which pattern 1 lacks. Every pattern ends with the "tired" pair.
    /// </summary>
    void GeneratePatterns() {
        //1
        Pattern pattern1 = new Pattern();
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "*evil_moustache1_idle", "*evil_moustache2_idle" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "-" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "3.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball2" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "2.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball1", "evil_fireball3" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "2.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_moustache1_tired", "evil_moustache2_tired" })));
        patterns.Add(pattern1);
        //2
        pattern1 = new Pattern();
        // Each later pattern starts with this reverse step, which pattern 1 does not have.
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_moustache1_tired_reverse", "evil_moustache2_tired_reverse" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "*evil_moustache1_idle", "*evil_moustache2_idle" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "-" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "3.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball2" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "2.0" })));
        // Pattern 2 is the first to contain "evil_spawn_evil". It is followed by "20.0", the
        // largest numeric entry in any pattern.
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_spawn_evil" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "20.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_moustache1_tired", "evil_moustache2_tired" })));
        patterns.Add(pattern1);
        //3
        pattern1 = new Pattern();
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_moustache1_tired_reverse", "evil_moustache2_tired_reverse" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "*evil_moustache1_idle", "*evil_moustache2_idle" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "-" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "3.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball2" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "2.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball1", "evil_fireball3" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "2.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_spawn_evil" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "2.0" })));
        // From here, single fireballs alternate with "1.0" entries in the order 1, 2, 3, 2, 1.
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball1" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "1.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball2" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "1.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball3" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "1.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball2" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "1.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball1" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "1.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_moustache1_tired", "evil_moustache2_tired" })));
        patterns.Add(pattern1);
        //4
        pattern1 = new Pattern();
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_moustache1_tired_reverse", "evil_moustache2_tired_reverse" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "*evil_moustache1_idle", "*evil_moustache2_idle" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "-" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "3.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_spawn_evil" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "2.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball1" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "2.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball2" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "2.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball3" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "2.0" })));
        // Pattern 4 repeats a three-step cycle of fireball pairs, 1+3, 2+3 and 1+2, with "1.0"
        // between them. The cycle runs twice and ends with a third 1+3 pair and a single fireball
        // 2.
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball1", "evil_fireball3" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "1.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball2", "evil_fireball3" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "1.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball1", "evil_fireball2" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "1.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball1", "evil_fireball3" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "1.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball2" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "1.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball1", "evil_fireball3" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "1.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball2", "evil_fireball3" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "1.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball1", "evil_fireball2" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "1.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball1", "evil_fireball3" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "1.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_fireball2" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "1.0" })));
        pattern1.subAttacksList.Add(new Attack(new List<string>(new string[] { "evil_moustache1_tired", "evil_moustache2_tired" })));
        patterns.Add(pattern1);
    }

    /// <summary>
    /// Each name maps to a one-element list, and GetAnimToTrackMapping reads only element 0.
    /// Several names can share an area: the moustache1 variants all map to 4, and the moustache2
    /// variants all map to 6.
    /// </summary>
    void GenerateAnimsToTrackMapping() {

        animsToAreas.Add("evil_fireball1", new List<int>(new int[] { 1 }));
        animsToAreas.Add("evil_fireball2", new List<int>(new int[] { 2 }));
        animsToAreas.Add("evil_fireball3", new List<int>(new int[] { 3 }));

        animsToAreas.Add("evil_fire_idle", new List<int>(new int[] { 2 }));
        animsToAreas.Add("evil_moustache1_idle", new List<int>(new int[] { 4 }));
        animsToAreas.Add("evil_moustache2_idle", new List<int>(new int[] { 6 }));

        animsToAreas.Add("evil_moustache1_tired", new List<int>(new int[] { 4 }));
        animsToAreas.Add("evil_moustache2_tired", new List<int>(new int[] { 6 }));

        animsToAreas.Add("evil_moustache1_tired_reverse", new List<int>(new int[] { 4 }));
        animsToAreas.Add("evil_moustache2_tired_reverse", new List<int>(new int[] { 6 }));

        animsToAreas.Add("evil_spawn_evil", new List<int>(new int[] { 5 }));

    }

    /// <summary>
    /// Reads the static list with no bounds check. It works only after Awake has filled the list,
    /// and relies on PatternLevelUp having kept patternIdx in range.
    /// </summary>
    public Pattern GetActualPattern() {
        return patterns[patternIdx];
    }

    /// <summary>
    /// The key must match exactly. A name missing from the map makes the indexer throw
    /// KeyNotFoundException. The "*" forms used in the patterns are not keys themselves. For
    /// example, "evil_fireball2" returns 2, while "*evil_moustache1_idle" throws.
    /// </summary>
    public int GetAnimToTrackMapping(string animName) {

        return animsToAreas[animName][0];

    }

    /// <summary>
    /// Example with four patterns: an index of 1 becomes 2 and the method returns false. An index
    /// of 3 becomes 4, which is not below Count, so it resets to 0 and returns true.
    /// </summary>
    public bool PatternLevelUp() {
        //returns true on pattern loop completed
        patternIdx++;

        if (patternIdx >= patterns.Count) {
            patternIdx = 0;
            return true;
        }

        return false;
    }

    /// <summary>
    /// A single step in a pattern.
    /// </summary>
    public class Attack {

        public List<string> subAttack = new List<string>();

        public Attack(List<string> equalAttacks) {
            // Keeps a reference to the caller's list and discards the empty list created by the
            // field initializer.
            this.subAttack = equalAttacks;
        }
    }

    /// <summary>
    /// Steps are meant to be read in list order, from index 0 to the end.
    /// </summary>
    public class Pattern {
        public List<Attack> subAttacksList = new List<Attack>();
    }
}
