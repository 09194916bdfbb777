/*
 * Toggles the settings button between its open and closed animations on each click, with isUnfold
 * holding the state. Opening first hides the rank, share and vote buttons; closing leaves them as
 * they are. ShowBtn re-shows them and is public, as nothing in this class calls it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StartScene
{
    public class StartPageSetting : MonoBehaviour
    {
        public Animator btnAnimator;
        public GameObject rankBtn;
        public GameObject shareBtn;
        public GameObject voteBtn;
        /// <summary>
        /// False means closed; every click flips it after choosing the animation.
        /// </summary>
        bool isUnfold = false;
        AnimatorStateInfo info;
        // Use this for initialization
        void Start()
        {
            isUnfold = false;
        }

        public void OnSettingBtnClick()
        {
            AudioManager.Instance.PlayAudioEffect("button", 1f);
            if (!isUnfold)
            {
                // The buttons are hidden before the open animation starts.
                DisableBtn();
                btnAnimator.Play("Ai_SettingBtn_Open");
                isUnfold = true;
            }
            else
            {
                // Closing neither hides nor shows the three buttons.
                btnAnimator.Play("Ai_SettingBtn_Close");
                isUnfold = false;
            }
        }

        private void DisableBtn()
        {
            rankBtn.SetActive(false);
            shareBtn.SetActive(false);
            voteBtn.SetActive(false);
        }

        public void ShowBtn()
        {
            rankBtn.SetActive(true);
            shareBtn.SetActive(true);
            voteBtn.SetActive(true);
        }
    }
}
