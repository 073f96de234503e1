/*
 * Fills one daily reward row from a DailyRewardProduct. Init sets the day label, name, icon and
 * colours from the product's state. For an AVAILABLE product it also wires a click that claims the
 * reward through DailyRewardController and then marks the product CLAIMED. The name and icon
 * arrive through promises, so they may appear after Init returns.
 */
using AlreNor.Services.DevTools;
using AlreNor.Services.MetaGame.DailyReward;
using AlreNor.Services.MetaGame.DailyRewards.Model;
using AlreNor.Services.MetaGame.DailyReward.Unity;
using AlreNor.Services.MetaGame.Shop;
using UnityEngine;
using UnityEngine.UI;

namespace AlreNor.Template.DailyReward
{
    public class CustomDailyRewardComponent : DailyRewardComponent
    {
        public CustomDailyRewardComponent(DailyRewardProduct dailyRewardProduct, int index) : base(
            dailyRewardProduct, index)
        {
        }

        public Text Day;
        public Text Name;
        public Image RewardIcon;
        public Button ClaimButton;

        public GameObject DailyRewardRow;
        

        public override void Init(DailyRewardProduct dailyRewardProduct, int index)
        {
            base.Init(dailyRewardProduct, index);

            // Uses the index as given, so an index of 0 shows "Day 0".
            Day.text = "Day " + index;
            
            if (dailyRewardProduct.State == DailyRewardProduct.STATE.UNAVAILABLE)
            {
                Name.gameObject.SetActive(false);
            }
            else
            {
                dailyRewardProduct.Product.GetName().Then(productName =>
                {
                    Name.text = productName;
                });    
            }
            

            // The product icon is fetched for every state. An UNAVAILABLE row then replaces it
            // with a sprite from Media, which arrives through a second promise.
            dailyRewardProduct.Product.GetIcon().Then(sprite =>
            {
                // The state is read when the icon promise resolves, not when Init started.
                if (dailyRewardProduct.State == DailyRewardProduct.STATE.UNAVAILABLE)
                {
                    Media.GetSprite("https://cdn.example/wp-content/uploads/2018/07/%EF%BC%9F.png").Then(spriteUnavailable =>
                    {
                        RewardIcon.sprite = spriteUnavailable;
                    });
                }
                else
                {
                    RewardIcon.sprite = sprite;
                }
            });

            if (dailyRewardProduct.State == DailyRewardProduct.STATE.AVAILABLE)
            {   
                Color greenColor;
                // The hex string parses to the green used for a claimable button.
                ColorUtility.TryParseHtmlString("#20bf6b", out greenColor);
                ClaimButton.GetComponent<Image>().color = greenColor;   
                
                ClaimButton.onClick.AddListener(() =>
                {
                    Debug.LogError("CustomDailyRewardComponent AddListener ");
                    DailyRewardController.Claim(dailyRewardProduct).Then(data =>
                    {
                        ClaimButton.GetComponent<Image>().color = Color.grey;
                        // A claimed row, like one claimed before, has no working click.
                        ClaimButton.onClick.RemoveAllListeners();
                        // Sets the product's state only after Claim resolves, so the model changes
                        // together with the grey button.
                        dailyRewardProduct.SetState(DailyRewardProduct.STATE.CLAIMED);
                    }).Catch(error =>
                    {
                        Debug.LogError(error);
                    });
                });
            }

            // These checks are separate ifs rather than else-ifs, so each state applies its own
            // look. CLAIMED keeps the button visible but grey, while UNAVAILABLE and MISSED hide
            // it.
            if (dailyRewardProduct.State == DailyRewardProduct.STATE.CLAIMED)
            {
                ClaimButton.GetComponent<Image>().color = Color.gray;
            }
            if (dailyRewardProduct.State == DailyRewardProduct.STATE.UNAVAILABLE)
            {
                ClaimButton.gameObject.SetActive(false);
            }

            if (dailyRewardProduct.State == DailyRewardProduct.STATE.MISSED)
            {
                Color darkRedColor;
                ColorUtility.TryParseHtmlString("#b33939", out darkRedColor);
                // A MISSED row tints the whole row, not just the button.
                DailyRewardRow.GetComponent<Image>().color = darkRedColor;
                ClaimButton.gameObject.SetActive(false);
            }
        }
        
    }
}
