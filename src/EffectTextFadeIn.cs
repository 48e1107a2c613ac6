/*
 * Plays a UILabel's text one line at a time. Start splits the text on CRLF, and Update shows each
 * line until curTime passes that line's interval; a repeating 0.1 s timer advances curTime. After
 * the last line it wraps to the first if loop is set, and otherwise stops on the last line shown.
 */
using System;
using BrileVel.Utility;
using UnityEngine;

public class EffectTextFadeIn : MonoBehaviour {
    public bool loop;
    public float defaultInterval = 1f;
    private string[] effectTexts;
    private float curTime;
    private int nowLine;
    private bool stop;
    private void Awake() {
        InvokeRepeating("TimeIncrease", 0, 0.1f);
    }
    private void TimeIncrease() {
        curTime += 0.1f;
    }
    private void Start() {
        effectTexts = GetComponent<UILabel>().text.Split(new string[]{"\r\n"}, StringSplitOptions.None);
    }
    private void Update() {
        if (nowLine >= effectTexts.Length) {
            stop = !loop;
            nowLine = 0;
        }
        if (effectTexts.Length == 0 || stop) {
            return;
        }
        var effectPars = effectTexts[nowLine].Split('#');
        GetComponent<UILabel>().text = effectPars[0];
        GetComponent<UILabel>().enabled = true;
        // A line 'Go#2.5' shows 'Go' for about 2.5 s, and a line with no '#' part uses
        // defaultInterval.
        var interval = effectPars.Length <= 1 ? defaultInterval : TypeParse.StrToFloat(effectPars[1], defaultInterval);
        if (curTime <= interval) {
            return;
        }
        curTime = 0;
        nowLine++;
    }
}
