/*
 * Drives the scene objects of the waterfall boss cutscene on top of the shared CutsceneHelper
 * flow. Start records the local positions of the hands, head, chained figure and main body so that
 * Reset can restore them for a replay. StartCutscene pushes the head sprite behind other art,
 * stops level music, plays the corruptor sound and swaps the chain for the hiding platforms.
 * ChangeSpriteLayer later brings the head to the foreground. ActivateGameplayBoss hides the
 * cutscene boss, shows the sleeping boss, and starts a coroutine that resumes music and then
 * starts the fight after a fixed delay.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class BossWaterfallsCutSceneHelper : CutsceneHelper
{
    [SerializeField] SpriteRenderer _bossHeadSprite;

    public GameObject HaroInChains;
    public GameObject Chain;
    
    public GameObject BossHead;
    public GameObject BossHeadGfx;
    public GameObject BossHeadParticles;
    public GameObject BossLeftHand;
    public GameObject BossRightHand;
    public GameObject CrystalParticle;
    public GameObject CrystalLight;
    public GameObject LevitatingStonesLeft;
    public GameObject LevitatingStonesRight;
    public GameObject HidingPlatforms;

    public GameObject ThisBoss;
    public GameObject ThisBossMainBody;
    public GameObject SleepingBoss;
    public BossWaterfall SleepingBossAI;
    public GameObject HaroInSleepingBoss;
    public GameObject ChainsInfection;
    
    public string CorruptorStartSfxName;

    [Space]
    [SerializeField] private float _fadeTime = 1f;

    private Vector3 _handLeftOrigPos;
    private Vector3 _handRightOrigPos;
    private Vector3 _headOrigPos;
    private Vector3 _haroInChainsOrigPos;
    private Vector3 _mainBodyOrigPos;

    /// <summary>
    /// Positions are captured once here, so Reset relies on Start having run while these objects
    /// were still in their starting pose.
    /// </summary>
    private void Start()
    {
        _handLeftOrigPos = BossLeftHand.transform.localPosition;
        _handRightOrigPos = BossRightHand.transform.localPosition;
        _headOrigPos = BossHead.transform.localPosition;
        _haroInChainsOrigPos = HaroInChains.transform.localPosition;
        _mainBodyOrigPos = ThisBossMainBody.transform.localPosition;
    }

    public override void PlayCutscene()
    {
        base.PlayCutscene();
    }

    public override void StartCutscene()
    {
        base.StartCutscene();

        // The Background layer with order 98 draws the head behind foreground art during the
        // opening; ChangeSpriteLayer reverses this with Foreground and order 10.
        _bossHeadSprite.sortingLayerName = "Background";
        _bossHeadSprite.sortingOrder = 98;


        PersistentSingleton<SoundManager>.Instance.StopIngameMusic();
        PersistentSingleton<SoundManager>.Instance.PlaySound(CorruptorStartSfxName, this.gameObject);

        Chain.SetActive(false);
        HidingPlatforms.SetActive(true);
    }

    public override void EndCutscene()
    {
        base.EndCutscene();
    }
    
    /// <summary>
    /// Returns the boss to its pre-cutscene state: the cutscene boss is shown, the main body,
    /// sleeping boss and HaroInSleepingBoss are hidden, the chains and HaroInChains are shown, the
    /// platforms are hidden, and every saved local position is restored.
    /// </summary>
    public void Reset()
    {
        ThisBoss.SetActive(true);

        ThisBossMainBody.SetActive(false);
        ThisBossMainBody.transform.localPosition = _mainBodyOrigPos;
        SleepingBoss.SetActive(false);
        HaroInSleepingBoss.SetActive(false);

        BossHeadParticles.SetActive(false);
        
        ChainsInfection.SetActive(true);

        HaroInChains.SetActive(true);
        HaroInChains.transform.localPosition = _haroInChainsOrigPos;

        HidingPlatforms.SetActive(false);

        BossLeftHand.transform.localPosition = _handLeftOrigPos;
        BossRightHand.transform.localPosition = _handRightOrigPos;
        BossHead.transform.localPosition = _headOrigPos;
    }

    public void ChangeSpriteLayer()
    {
        _bossHeadSprite.sortingLayerName = "Foreground";
        _bossHeadSprite.sortingOrder = 10;

    }

    public void ActivateGameplayBoss()
    {
        ThisBoss.SetActive(false);

        SleepingBoss.SetActive(true);
        HaroInSleepingBoss.SetActive(true);
        
        
        //This Super Delay is necessary to start the boss fight after the cutscene is over. Without it, the boss creates confusion because the cutscene is at the same time not done, but the boss fight has started
        StartCoroutine(StartBossFight_Coroutine());
    }

    /// <summary>
    /// Waits 2.9 s, resumes in-game music, then waits another 0.1 s before calling StartBossFight.
    /// Music is therefore already playing when the fight starts, 3 s after ActivateGameplayBoss.
    /// </summary>
    public IEnumerator StartBossFight_Coroutine()
    {
        yield return new WaitForSeconds(2.9f);
        PersistentSingleton<SoundManager>.Instance.PlayIngameMusic();
        yield return new WaitForSeconds(0.1f);
        SleepingBossAI.StartBossFight();
    }
}
