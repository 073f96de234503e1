/*
 * Reloads the active scene by its build index when the button on this object is clicked, which
 * starts that scene over.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UI.GameOver
{
    public class RestartButton : MonoBehaviour
    {
        private void Awake()
        {
            this.GetComponent<Button>().onClick.AddListener(OnClicked);
        }

        private static void OnClicked()
        {
            Debug.LogError("PrivacySettingsButton OnClicked");
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
