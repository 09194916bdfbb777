/*
 * Runs the start scene's top-level navigation. Awake initialises the Facebook SDK, or only reports
 * app activation when it is already initialised. Start chooses the visible page from a saved mode,
 * the Show methods swap the start and selection pages while toggling the ad banner, and rating
 * clicks open the rating panel and route its result to onRate. The saved mode is reset to 0 on
 * quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;

namespace StartScene
{
    public class UICanvasManager : Singleton<UICanvasManager>
    {
        GameObject startPageGO;
        GameObject selectedPageGO;
        GameObject chapterPageGO;
        GameObject levelPageGO;

        void Awake()
        {
            Debug.Log("Initialize the Facebook SDK");
            // FB.Init is needed only once per process; on later loads of this scene the SDK is
            // already up, so only ActivateApp runs.
            if (!FB.IsInitialized)
            {
                FB.Init(InitCallback, OnHideUnity);
            }
            else
            {
                FB.ActivateApp();
            }
        }

        /// <summary>
        /// Called when FB.Init finishes; activation is reported only if initialisation succeeded.
        /// </summary>
        private void InitCallback()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                Debug.Log("Failed to Initialize the Facebook SDK");
            }
        }

        private void OnHideUnity(bool isGameShown)
        {

        }
        void Start()
        {
            // Pages are found by child order; the chapter and level pages are the selection page's
            // children 1 and 2, as in SelectedPageController.
            startPageGO = transform.GetChild(1).gameObject;
            selectedPageGO = transform.GetChild(2).gameObject;
            chapterPageGO = selectedPageGO.transform.GetChild(1).gameObject;
            levelPageGO = selectedPageGO.transform.GetChild(2).gameObject;
            // Mode 0 shows the start page, 1 the selection page with chapters, 2 the selection
            // page with levels; any other value shows the start page and leaves the chapter and
            // level pages as the scene has them.
            switch (CustomPlayerPrefs.GetInt(UIConst.LOAD_STARTSCENE_MODE,0))
            {
                case 0:
                    startPageGO.SetActive (true);
                    selectedPageGO.SetActive (false);
                    chapterPageGO.SetActive (true);
                    levelPageGO.SetActive (false);
                    break;
                case 1:
                    startPageGO.SetActive (false);
                    selectedPageGO.SetActive (true);
                    chapterPageGO.SetActive (true);
                    levelPageGO.SetActive (false);
                break;
                case 2:
                    startPageGO.SetActive (false);
                    selectedPageGO.SetActive (true);
                    chapterPageGO.SetActive (false);
                    levelPageGO.SetActive (true);
                break;
                default:
                    startPageGO.SetActive (true);
                    selectedPageGO.SetActive (false);
                break;

            }
        }

        private void OnApplicationQuit()
        {
            // Resetting the mode makes the next launch open on the start page, whatever mode was
            // saved during play.
            CustomPlayerPrefs.SetInt(UIConst.LOAD_STARTSCENE_MODE, 0);
        }

        public void ShowStartPage()
        {
            // The banner is hidden on the start page and shown on the selection page.
            AdsManager.instance.setBannerVisiable(false);
            selectedPageGO.SetActive(false);
            startPageGO.SetActive(true);
            AudioManager.Instance.PlayAudioEffect("button", 1f);
        }

        public void ShowSelectedPage()
        {
            AdsManager.instance.setBannerVisiable(true);
            startPageGO.SetActive(false);
            selectedPageGO.SetActive(true);
            AudioManager.Instance.PlayAudioEffect("button", 1f);
        }

        public void OnRatingClick()
        {
            AudioManager.Instance.PlayAudioEffect("button", 1f);
            // The handlers are plain field assignments, so each click replaces the ones set
            // before.
            RatingPlugins.Instance.ShowRating();
            initRating();
        }

        void initRating()
        {
            RatingPanelManager.Instance.ratingBtnClick = onRate;
            RatingPanelManager.Instance.ratingClose = onRatingClose;
        }

        public void onRatingClose()
        {
        }

        public void onRate(int starCount)
        {
            Log.i("onRate " + starCount);
            RatingPlugins.Instance.DisableRating();
            // One or two stars stop further rating prompts, three or four change nothing so the
            // prompt can return, and five opens the store page and stops prompts; zero or fewer
            // also fall in the first branch, above five does nothing.
            if (starCount <= 2)
            {
                GameDataManager.instance.setNeedRate(false);
            }
            else if (starCount <= 4)
            {
            }
            else if (starCount == 5)
            {
                Application.OpenURL(GameConfig.GAME_APPSTORE_URL);
                GameDataManager.instance.setNeedRate(false);
            }
        }

        public void EnterGameScene()
        {
            SceneManager.LoadScene("game");
        }
    }
}
