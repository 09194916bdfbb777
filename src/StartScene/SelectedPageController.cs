/*
 * Switches the selection screen between its chapter and level panels and enlarges the top bar by
 * 1.2 when GlobalConfig marks an iPhone X layout. Other scripts reach it through the Singleton
 * Instance.
 */
using UnityEngine;

namespace StartScene
{
    public class SelectedPageController : Singleton<SelectedPageController>
    {
        public GameObject ChaptersGO;
        public GameObject LevelsGO;
        public GameObject topBarBg;

        void Start()
        {
            // The panels are found by child order, children 1 and 2; child 0 is not used here.
            ChaptersGO = transform.GetChild(1).gameObject;
            LevelsGO = transform.GetChild(2).gameObject;
            if (GlobalConfig.IS_IPHONEX)
            {
                topBarBg.transform.localScale = Vector3.one * 1.2f;
            }
        }

        /// <summary>
        /// Each switch shows one panel, hides the other and plays the button sound.
        /// </summary>
        public void EnterLevelPanel()
        {
            ChaptersGO.SetActive(false);
            LevelsGO.SetActive(true);
            AudioManager.Instance.PlayAudioEffect("button", 1f);
        }

        public void EnterChapterPanel()
        {
            ChaptersGO.SetActive(true);
            LevelsGO.SetActive(false);
            AudioManager.Instance.PlayAudioEffect("button", 1f);
        }
    }
}
