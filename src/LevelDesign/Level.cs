/*
 * Asset, creatable from the editor's Create menu, that describes a level either as fixed patterns
 * or as difficulties filled with random patterns, depending on HasFixedComposition.
 */
using System.Collections.Generic;
using Entities.LevelDesign;
using UnityEngine;


namespace LevelDesign
{
    [CreateAssetMenu]
    public class Level : ScriptableObject
    {
        public bool HasFixedComposition;
        public List<Entities.LevelDesign.Difficulty> DifficultyComposition;
        public List<Pattern> FixedComposition;
    }
}
