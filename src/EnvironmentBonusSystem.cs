/*
 * Shows a gift object that pays out premium coins once it is activated. Start hides the gift if it
 * has already been claimed numOfGetBonus times. clickedActive plays a sound, pays out through
 * createBonusIcon, increments and saves the claim count, removes the gift, and then removes the
 * spawned particle after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnvironmentBonusSystem : MonoBehaviour 
{
    public float giftAfterActiveStayTime = 2f;
    public GameObject giftObj;
    public GameObject particleObj;
    public int bonusGift = 30;
    /// <summary>
    /// The gift is shown only while the saved claim count is below this value; with the default of
    /// 1 it can be claimed only once.
    /// </summary>
    public int underNumToGetBonus = 1;

    public string effect = "particle/event/particle_gift";

    public void Start()
    {
        checkDisplayBonus();
    }

    public void checkDisplayBonus()
    {
        if (GameData.GameStatisticsDatas.numOfGetBonus >= underNumToGetBonus)
        {
            destoryBonusGiftObj();
        }
    }
    public void clickedActive()
    {
        AudioController.PlayOneShot(AudioResourceList.PositiveUISnd);
        // Reads giftObj's position, so it runs before the gift is destroyed.
        createBonusIcon();
        GameData.GameStatisticsDatas.numOfGetBonus++;
        // Saved right away so the gift stays hidden the next time Start runs.
        GameData.SaveGameStatisticsData();
        destoryBonusGiftObj();
        // Removes the particle giftAfterActiveStayTime seconds later.
        StartCoroutine(destoryParticle());
    }

    public IEnumerator destoryParticle()
    {
        yield return new WaitForSeconds(giftAfterActiveStayTime);
        destoryParticleObj();
    }

    public void destoryBonusGiftObj()
    {
        if (giftObj != null)
        {
            Destroy(giftObj);
        }
    }

    public void destoryParticleObj()
    {
        if (particleObj != null)
        {
            Destroy(particleObj);
        }
    }

    public void createBonusIcon()
    {
        // With no gift object, no coins are given and no particle is created.
        if (giftObj != null)
        {
            RecieveAndSpendCoinEffController.CreateGainPremiumCoinsEff(giftObj.transform.position, bonusGift);
            GameController.AddCoins(CurrencyType.PremiumCoin, bonusGift);

            particleObj = (GameObject)Instantiate(Resources.Load(effect));
            particleObj.transform.position = giftObj.gameObject.transform.position;
        }
    }
}
