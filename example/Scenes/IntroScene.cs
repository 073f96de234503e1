using UnityEngine;
using static Example.Build;

namespace Example
{
    /// <summary>The Intro scene (InitVideoPlayer and its button) and the scene it opens.</summary>
    public static class IntroScene
    {
        public static void Build()
        {
            var player = Add<InitVideoPlayer>(Obj("VideoPlayer"));
            var canvas = CanvasRoot();
            Label("Title", canvas, "Intro video");
            ButtonObj("Next", canvas, player.NextScene, "Next");
        }

        public static void BuildCrossPromo()
        {
            Label("Title", CanvasRoot(), "CrossPromoMediasPrefabScene loaded");
        }
    }
}
