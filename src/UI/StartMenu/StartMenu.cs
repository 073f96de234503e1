/*
 * Switches from the start menu to the in-game canvas. Awake hides the in-game canvas, and
 * StartGame raises gamestart, swaps the two and listens for victory to hide the InGameGui. Update
 * quits through a static Java Exit call when Escape, the Android back key, is pressed.
 */
using AlreNor.Services.DevTools.EventListener;
using UnityEngine;
using UnityEngine.UI;

namespace UI.StartMenu
{
    public class StartMenu : MonoBehaviour
    {
        [SerializeField]
        private GameObject inGameCanvas;

        void Awake()
        {
            inGameCanvas.gameObject.SetActive(false);
        }

        public void StartGame()
        {
            Debug.LogError("StartMenu StartGame");
            EventListenerCenter.Default.Trigger("gamestart",true);
            gameObject.SetActive(false);
            inGameCanvas.SetActive(true);
            
            EventListenerCenter.Default.SubscribeUntilDestroy<bool>("victory", gameObject, 
                OnGameOver);
        }

        private void OnGameOver(bool obj)
        {
            // Passing true finds the InGameGui even if it is inactive.
            inGameCanvas.GetComponentInChildren<InGame.InGameGui>(true).gameObject.SetActive(false);
        }
		
		public void Update()
		{
			Debug.LogError("Android Back key");
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				// AndroidJavaClass only works in an Android player.
				AndroidJavaClass shadowManager = new AndroidJavaClass("com.shadow.ShadowManager");
				shadowManager.CallStatic("Exit");
			}
		}
    }
}
