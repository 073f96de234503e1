namespace Entities.LevelDesign
{
    /// <summary>
    /// A pattern's difficulty, which a level's composition lists; Finish marks the patterns that
    /// end a track.
    /// </summary>
    public enum Difficulty
    {
        Easy,
        Medium,
        Hard,
        Finish
    }
}
