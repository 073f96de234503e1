using static Example.Build;

namespace Example
{
    /// <summary>The DataCache scene: datacacheTest saves, pushes, clears and pulls; its results go to the log.</summary>
    public static class DataCacheScene
    {
        public static void Build()
        {
            Add<datacacheTest>(Obj("DataCacheTest"));
            Label("Title", CanvasRoot(), "DataCache test: results in the log");
        }
    }
}
