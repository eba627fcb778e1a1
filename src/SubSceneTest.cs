/*
 * Test component that drives a SubView from the keyboard. At start it loads a game config and
 * places the first round's sprites on the X axis. Afterwards W and S move the Z track forward or
 * back by 0.5, D destroys the components, X moves them and H hides the view.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class SubSceneTest : MonoBehaviour
{
    public SubView subview;
    private GameConfig config;

    private SingleQuestion question;

    void Start()
    {
        testXAxis();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.W))
        {
            subview.forwardZTrack(0.5f);

        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            subview.backwardZTrack(0.5f);
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            subview.destoryComponents();
        }

        if (Input.GetKeyDown(KeyCode.X))
        {
            subview.moveXComponents();
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            subview.hide();
        }
    }

    /// <summary>
    /// Start calls this without awaiting it, so Start may return before the config has loaded, and
    /// the remaining steps run once loading completes; only round 0's sprites are placed.
    /// </summary>
    private async Task testXAxis()
    {
        // initialize
        SubView.onSwitchSprite.Invoke(EView.XAxis, "on");
        this.config = await GameConfig.load("G2S1C0_KudouShinichi1");
        Utils.log($"shuffle: {this.config.shuffle}");

        this.question = new SingleQuestion(config.sprite_keys, config.values, config.single_scale, config.shuffle);
        int totalRound = question.getTotalRound();
        int round = 0;

        Utils.log($"ROUND: {totalRound}, NUMBERS: {Utils.listToString<int>(question.getTotalNumber())}");
        List<Sprite> roundSprites = question.getRoundSprites(round);
        Utils.log($"#round_sprites: {roundSprites.Count}");
        this.subview.addAndLocateXComponents(roundSprites, 0);
    }
}
