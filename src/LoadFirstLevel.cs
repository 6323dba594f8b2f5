/*
 * When triggered, hands level loading to LevelProgression.load.
 */
using UnityEngine;

public class LoadFirstLevel : Effect {
    public override string Type() {
        return "LoadFirstLevel";
    }

    public override void happen() {
        LevelProgression.Instance.load();
    }
}
