/*
 * Button handler that loads either the landscape or the portrait hub scene, chosen by a serialized
 * field.
 */
using AlreNor.Tools.Unity;
using UnityEngine;

namespace AlreNor.Hub
{
    public class HubAccessBehaviour : MonoBehaviour
    {
        [SerializeField]
        private SceneField Landscape;

        [SerializeField]
        private SceneField Portrait;

        [SerializeField]
        private HUB_CHOOSED _choosenHub;

        public void ClickOnButton()
        {
            // Portrait is the default, so any choice other than Landscape loads it.
            string scene = Portrait;
            if (_choosenHub == HUB_CHOOSED.Landscape)
                scene = Landscape;
            ASceneController.LoadSceneAsync(scene);
        }
    }
}
