/*
 * Base for hub pages: HubPageController calls Init with itself, which stores the controller and
 * then runs the AfterInit hook, and it calls OnDisplay and OnClose when the page is shown or
 * hidden.
 */
using UnityEngine;

namespace AlreNor.Hub
{
    public abstract class AbstractPage : MonoBehaviour
    {
        public abstract string Name { get; }

        protected HubPageController pageController;

        [SerializeField]
        protected GameObject Loader;

        public void Init(HubPageController controller)
        {
            pageController = controller;
            AfterInit();
        }


        protected virtual void AfterInit() {}

        public virtual void OnDisplay() {}

        public virtual void OnClose() {}
    }
}
